/*
 * Init builds the help dialog from a slot config. It groups the payouts into paytable elements,
 * each with its symbols and its payout rows, and then gives every element the size of the largest
 * backing. Next it adds one payline element per payline, each drawing its grid into one shared
 * FastLineRenderer. Each element adds a row of text as it goes, and Text joins the rows. The Make
 * helpers build each element's parts as new GameObjects: Child parents a part under the element,
 * and Prefab makes a free-standing template.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRuby.FastLineRenderer;
using Engine;
using UnityEngine;

/// <summary>
/// The machine's help: its paytable, one element per symbol (or set of symbols) with a
/// "count = payout" row for each of its payouts, and its paylines drawn on a grid. The dialog's
/// text lists what it laid out.
/// </summary>
public class HelpDialog : DialogView
{
    public List<AutoPayoutElement> PayoutElements = new List<AutoPayoutElement>();
    public List<AutoPaylineElement> PaylineElements = new List<AutoPaylineElement>();
    public FastLineRenderer GridRenderer;

    public void Init(SlotConfig config, tk2dSpriteCollectionData artSet)
    {
        Title = config.Name + " paytable";
        List<string> rows = new List<string>();
        // Payouts whose matching symbols have the same names in the same order share a key such as
        // "A:B", so they share one element named by that key.
        foreach (var group in config.Payouts.GroupBy(p => string.Join(":", p.GetMatchingSymbols().Select(s => s.Name))))
        {
            AutoPayoutElement element = MakePayoutElement(group.Key);
            List<WeightedSymbol> symbols = group.First().GetMatchingSymbols().Select(s => new WeightedSymbol() { Symbol = s }).ToList();
            // Amount is cut to an int, and the highest count comes first: counts 3, 4 and 5 give
            // rows for 5, 4, then 3.
            List<KeyValuePair<int, int>> payouts = group.OrderByDescending(p => p.Count).Select(p => new KeyValuePair<int, int>(p.Count, (int)p.Amount)).ToList();
            // The symbols and the SetLinePayout flag come from the group's first payout.
            element.Init(symbols, artSet, payouts, AutoPayoutElement.Layout.Vertical, group.First() is SetLinePayout);
            PayoutElements.Add(element);
            rows.Add(Describe(element));
        }

        // The size is scaled by 0.01, so backings of at most 200 by 150 give 2 by 1.5; with no
        // payouts the list is empty and Max throws.
        Vector2 size = new Vector2(PayoutElements.Max(e => e.Backing.dimensions.x), PayoutElements.Max(e => e.Backing.dimensions.y)) * 0.01f;
        foreach (AutoPayoutElement element in PayoutElements)
        {
            // Every element takes the same size so they line up, and each keeps its own symbol and
            // text positions.
            element.TweakLayout(size, element.SymbolPos, element.TextPos);
        }

        GridRenderer = new GameObject("PaylineGrid").AddComponent<FastLineRenderer>();
        GridRenderer.transform.SetParent(transform, false);
        foreach (Payline payline in config.Paylines)
        {
            AutoPaylineElement element = MakePaylineElement(payline.Index);
            element.Init(payline, Color.white);
            // All paylines draw into one renderer, so the change in its line count is what this
            // payline added.
            int before = GridRenderer.Lines.Count;
            element.AddGrid(new FastLineRendererProperties(), GridRenderer);
            PaylineElements.Add(element);
            rows.Add("Payline " + element.TextCount.text + ": " + (GridRenderer.Lines.Count - before) + " grid lines");
        }

        Text = string.Join("; ", rows);
        // Close hands the dialog to its manager and then raises OnDialogClosed.
        AddButton("close", Close);
    }

    private static string Describe(AutoPayoutElement element)
    {
        // Rows include inactive ones, and the count is left out when empty, giving e.g. "5 100" or
        // just "100".
        IEnumerable<string> lines = element.GetComponentsInChildren<PayoutText>(true).Select(t => (t.Count != null && t.Count.text.Length > 0 ? t.Count.text + " " : string.Empty) + t.Payout.text);
        // Newlines in the label become spaces so each element stays on one row of Text.
        string label = element.AdditionalInfoText != null ? " (" + element.AdditionalInfoText.text.Replace("\n", " ") + ")" : string.Empty;
        return element.name + label + ": " + string.Join(", ", lines);
    }

    /// <summary>
    /// A paytable element as its prefab holds it: a backing, a symbol, the payout row styles and
    /// the label. The prefabs' art is not shipped, so they are made plain.
    /// </summary>
    private AutoPayoutElement MakePayoutElement(string name)
    {
        AutoPayoutElement element = Child<AutoPayoutElement>(transform, name);
        element.Backing = Child<tk2dSlicedSprite>(element.transform, "Backing");
        // The symbol view and payout styles are made with Prefab rather than Child, so they are
        // not parented under the element.
        element.SymbolView = Prefab<SimpleSymbol>("Symbol");
        element.SymbolView.gameObject.AddComponent<tk2dSprite>();
        element.SinglePay = MakePayoutText("SinglePay");
        element.PayoutStyles = new[] { MakePayoutText("PayoutRow") };
        element.AdditionalInfoText = Child<tk2dTextMesh>(element.transform, "AdditionalInfo");
        element.TextPadding = 0.1f;
        element.SymbolPadding = 0.1f;
        return element;
    }

    private AutoPaylineElement MakePaylineElement(int index)
    {
        AutoPaylineElement element = Child<AutoPaylineElement>(transform, "Payline" + index);
        element.TextCount = Child<tk2dTextMesh>(element.transform, "Index");
        element.Backing = Child<tk2dSlicedSprite>(element.transform, "Backing");
        element.LayoutRoot = Child<MeshRenderer>(element.transform, "Layout").gameObject;
        element.LayoutRoot.AddComponent<MeshFilter>();
        return element;
    }

    private static PayoutText MakePayoutText(string name)
    {
        PayoutText text = Prefab<PayoutText>(name);
        text.Count = Child<tk2dTextMesh>(text.transform, "Count");
        text.Payout = Child<tk2dTextMesh>(text.transform, "Payout");
        return text;
    }

    private static T Prefab<T>(string name) where T : Component
    {
        GameObject prefab = new GameObject(name);
        T component = prefab.AddComponent<T>();
        UnityLoop.MakePrefab(prefab);
        return component;
    }

    private static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        // GetComponent comes first because a new GameObject already has some components, such as
        // its Transform.
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }
}
