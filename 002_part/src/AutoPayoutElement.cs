/*
 * Builds one paytable entry: copies of a symbol template are created under a new container and
 * placed in a row or a count-based pattern. An optional label is added, and the group is centred.
 * Payout text rows are stacked in a second container, then both containers and the backing are
 * sized for a vertical or horizontal layout. Init creates the containers, so SymbolPos, TextPos
 * and TweakLayout are only usable after it. When no label is needed the label object is destroyed,
 * and later steps test it against null.
 */
using System.Collections.Generic;
using Engine;
using UnityEngine;

public class AutoPayoutElement : MonoBehaviour
{
    /// <summary>
    /// Vertical puts the text block below the symbols, Horizontal puts it to their right.
    /// </summary>
    public enum Layout
    {
        Vertical, Horizontal
    }

    public tk2dSlicedSprite Backing;
    public SimpleSymbol SymbolView;
    public PayoutText[] PayoutStyles;
    public PayoutText SinglePay;
    public tk2dTextMesh AdditionalInfoText;
    /// <summary>
    /// TextPadding spaces symbols, text rows and the label; SymbolPadding is the margin between the
    /// two blocks and the backing's edges.
    /// </summary>
    public float TextPadding;
    public float SymbolPadding;

    protected GameObject m_symbolContainer;
    protected GameObject m_textContainer;

    public Vector3 SymbolPos { get { return m_symbolContainer.transform.localPosition; } }
    public Vector3 TextPos { get { return m_textContainer.transform.localPosition; } }

    /// <summary>
    /// True when there is exactly one payout, which then uses the SinglePay template and shows only
    /// the value.
    /// </summary>
    public bool IsSinglePay { get; protected set; }

    public void Init(IList<WeightedSymbol> symbols, tk2dSpriteCollectionData artSet, List<KeyValuePair<int, int>> payouts, Layout layout = Layout.Vertical, bool orderedLine = false, string labels = null)
    {
        m_symbolContainer = new GameObject("PayoutSymbolRoot");
        m_symbolContainer.transform.parent = transform;
        IsSinglePay = payouts.Count == 1;

        List<SimpleSymbol> symbolList = new List<SimpleSymbol>();
        // In a row, pos grows before each placement, so with widths 1 and padding 0.1 symbols land
        // at 1.1, 2.2, 3.3; the later recentring removes the offset.
        if (orderedLine)
        {
            float pos = 0;
            foreach (WeightedSymbol symbol in symbols)
            {
                GameObject symbolObj = Util.InstantiateOnParent(SymbolView.gameObject, m_symbolContainer.transform);
                SimpleSymbol simpleSymbol = symbolObj.GetComponent<SimpleSymbol>();
                simpleSymbol.ArtSet = artSet;
                simpleSymbol.WeightedSymbol = symbol;
                Bounds bounds = Util.CalculateBounds(symbolObj);
                pos += bounds.size.x + TextPadding;
                Vector3 localPos = new Vector3(pos, 0, 0);
                symbolObj.transform.localPosition = localPos;
                symbolList.Add(simpleSymbol);
            }
            if (labels != null)
            {
                SetAdditionalInfoText(labels);
            }
            else
            {
                // Unity's overloaded equality makes the destroyed label compare equal to null in
                // the checks below.
                DestroyImmediate(AdditionalInfoText.gameObject);
            }
        }
        else
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                WeightedSymbol symbol = symbols[i];
                GameObject symbolObj = Util.InstantiateOnParent(SymbolView.gameObject, m_symbolContainer.transform);
                SimpleSymbol simpleSymbol = symbolObj.GetComponent<SimpleSymbol>();
                simpleSymbol.ArtSet = artSet;
                simpleSymbol.WeightedSymbol = symbol;
                if (symbols.Count > 1)
                {
                    // Multi-symbol patterns are shrunk to three quarters so they fit beside one
                    // another.
                    symbolObj.transform.localScale = new Vector3(.75f, .75f, .75f);
                }
                Bounds bounds = Util.CalculateBounds(symbolObj);
                Vector3 localPos;
                // Two symbols sit side by side; three form a triangle with the middle one on top,
                // e.g. width 1 and padding 0.1 give (0,-1.1), (0.55,0), (1.1,-1.1); more than four
                // all stack at the origin.
                switch (symbols.Count)
                {
                    case 1:
                        localPos = Vector3.zero;
                        break;
                    case 2:
                        float xPos = i * (bounds.size.x + TextPadding);
                        localPos = new Vector3(xPos, 0, 0);
                        break;
                    case 3:
                        float col, row;
                        switch (i)
                        {
                            case 0:
                                col = 0;
                                row = -(bounds.size.y + TextPadding);
                                break;
                            case 1:
                                col = (bounds.size.x + TextPadding) / 2;
                                row = 0;
                                break;
                            case 2:
                                col = (bounds.size.x + TextPadding);
                                row = -(bounds.size.y + TextPadding);
                                break;
                            default:
                                col = 0;
                                row = 0;
                                break;
                        }
                        localPos = new Vector3(col, row, 0);
                        break;
                    case 4:
                        col = (i % 2) * (bounds.size.x + TextPadding);
                        // Four symbols form a 2x2 grid: the first two on the top row, the last two
                        // a symbol height plus padding below.
                        row = (i / 2) * -(bounds.size.y + TextPadding);
                        localPos = new Vector3(col, row, 0);
                        break;
                    default:
                        Debug.LogError("> 4 symbols in a mixed line not handled");
                        localPos = Vector3.zero;
                        break;
                }
                symbolObj.transform.localPosition = localPos;
                symbolList.Add(simpleSymbol);
            }
            if (labels != null)
            {
                // Extra labels are appended on a new line after the caller's text.
                if (symbols.Count > 1)
                {
                    labels += "\nMixed";
                }
                else if (symbols[0].Symbol.IsWild())
                {
                    labels += "\nWild";
                }
                SetAdditionalInfoText(labels);
            }
            else if (symbols.Count > 1)
            {
                SetAdditionalInfoText("Mixed");
            }
            else if (symbols.Count == 1 && symbols[0].Symbol.IsWild())
            {
                SetAdditionalInfoText("Wild");
            }
            else
            {
                DestroyImmediate(AdditionalInfoText.gameObject);
            }
        }
        // Each symbol is shifted by the content centre so the group is centred on the container
        // origin; the label, parented to the container, is shifted the same amount.
        var symbolContentBounds = Util.CalculateBounds(m_symbolContainer);
        var symbolCenter = symbolContentBounds.center;
        foreach (var item in symbolList)
        {
            item.transform.localPosition = item.transform.localPosition - symbolCenter;
        }
        if (AdditionalInfoText != null)
        {
            AdditionalInfoText.transform.localPosition = AdditionalInfoText.transform.localPosition - symbolCenter;
        }

        m_textContainer = new GameObject("PayoutTextRoot");
        m_textContainer.transform.parent = transform;
        float rowY = 0;
        if (IsSinglePay)
        {
            PayoutText payText = Util.InstantiateOnParent(SinglePay.gameObject, m_textContainer.transform).GetComponent<PayoutText>();
            // n0 gives group separators and no decimals in the current culture, e.g. 12500 becomes
            // 12,500.
            payText.Payout.text = string.Format("{0:n0}", payouts[0].Value);
            payText.Payout.Commit();
            payText.transform.localPosition = new Vector3(0, TextPadding, 0);
        }
        else
        {
            for (int i = 0; i < payouts.Count; i++)
            {
                // Rows past the end of PayoutStyles reuse the last style, e.g. 3 styles and 5
                // payouts use indices 0,1,2,2,2.
                PayoutText style = PayoutStyles[Mathf.Min(PayoutStyles.Length - 1, i)];
                PayoutText payText = Util.InstantiateOnParent(style.gameObject, m_textContainer.transform).GetComponent<PayoutText>();
                payText.Count.text = payouts[i].Key + " =";
                payText.Count.Commit();
                payText.Payout.text = string.Format("{0:n0}", payouts[i].Value);
                payText.Payout.Commit();
                // Rows stack downward: each sits at rowY plus padding, then rowY drops by padding
                // plus the row's height.
                payText.transform.localPosition = new Vector3(0, rowY + TextPadding, 0);
                rowY -= TextPadding + payText.Bounds.size.y;
            }
        }

        // Measured again because recentring moved the symbols.
        symbolContentBounds = Util.CalculateBounds(m_symbolContainer);
        var textContentBounds = Util.CalculateBounds(m_textContainer);
        float width, height;
        switch (layout)
        {
            // Three paddings cover top, gap and bottom; e.g. symbols 2 x 1, text 1.5 x 1 and
            // padding 0.1 give width 2.2, height 2.3, symbols at (1.1,-0.6), text at (0.35,-1.2).
            case Layout.Vertical:
                width = Mathf.Max(symbolContentBounds.size.x, textContentBounds.size.x) + 2 * SymbolPadding;
                height = symbolContentBounds.size.y + textContentBounds.size.y + 3 * SymbolPadding;
                m_symbolContainer.transform.localPosition = new Vector3(width / 2, -SymbolPadding - symbolContentBounds.extents.y, -.01f);
                m_textContainer.transform.localPosition = new Vector3(width / 2 - textContentBounds.extents.x, -(symbolContentBounds.size.y + SymbolPadding * 2), -.01f);
                break;
            case Layout.Horizontal:
                // Three paddings cover left edge, gap and right edge, and the height takes the
                // taller block plus two paddings.
                width = symbolContentBounds.size.x + textContentBounds.size.x + 3 * SymbolPadding;
                height = Mathf.Max(symbolContentBounds.size.y, textContentBounds.size.y) + 2 * SymbolPadding;
                m_symbolContainer.transform.localPosition = new Vector3(SymbolPadding + symbolContentBounds.extents.x, -height / 2, -.01f);
                m_textContainer.transform.localPosition = new Vector3(symbolContentBounds.size.x + SymbolPadding * 2, -height / 2 + textContentBounds.extents.y, -.01f);
                break;
            default:
                throw new System.ArgumentOutOfRangeException("layout", layout, null);
        }
        // Containers were placed rightwards and downwards from the element origin; the size is
        // multiplied by 100, e.g. 2.2 x 2.3 becomes 220 x 230.
        Backing.transform.localPosition = new Vector3();
        Backing.dimensions = new Vector2(width, height) * 100;
    }

    /// <summary>
    /// Must run after the symbols exist because it measures them; reparenting into the symbol
    /// container makes the later recentring move the label too.
    /// </summary>
    private void SetAdditionalInfoText(string text)
    {
        Bounds symbolsBounds = Util.CalculateBounds(m_symbolContainer);
        AdditionalInfoText.transform.parent = m_symbolContainer.transform;
        AdditionalInfoText.text = text;
        AdditionalInfoText.Commit();
        Bounds additionalInfoBounds = Util.CalculateBounds(AdditionalInfoText);
        // Centred horizontally on the symbols and placed one padding below their lower edge.
        AdditionalInfoText.transform.localPosition = new Vector3(symbolsBounds.center.x - additionalInfoBounds.extents.x, symbolsBounds.center.y - (symbolsBounds.extents.y + TextPadding), -.1f);
    }

    /// <summary>
    /// Applies the given size and positions, but only moves text whose bottom edge stays within
    /// -size.y, e.g. textPos.y -1.5 with text height 1 and size.y 3 passes. Symbols move only if
    /// their lower edge stays at or above the text container's y; the backing is always resized.
    /// </summary>
    public void TweakLayout(Vector2 size, Vector3 symbolPos, Vector3 textPos)
    {
        if (textPos.y - Util.CalculateBounds(m_textContainer).size.y >= -size.y)
        {
            m_textContainer.transform.localPosition = textPos;
        }
        if (symbolPos.y - Util.CalculateBounds(m_symbolContainer).extents.y >= m_textContainer.transform.localPosition.y)
        {
            m_symbolContainer.transform.localPosition = symbolPos;
        }
        Backing.dimensions = new Vector2(size.x, size.y) * 100;
    }
}
