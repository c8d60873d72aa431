using System.Collections.Generic;
using Engine;
using UnityEngine;

/// <summary>
/// Shows the wilds that stick on the reels of a free-spins round: one effect on each cell that the
/// player's sticky symbol buffs hold.
/// </summary>
public class StickyWildsFeatureView : MonoBehaviour
{
    public List<GameObject> StickyWildInstances = new List<GameObject>();

    public void Init()
    {
        ClearStickyWilds();
        SimpleMachineView view = GetComponent<SimpleMachineView>();
        foreach (Buff buff in UserManager.Instance.User.BuffManager.GetValidActiveBuffs(view.Machine.Config.Name, view.Machine.Config.BetResource))
        {
            StickySymbolBuff sticky = buff as StickySymbolBuff;
            SimpleSymbol cell = sticky == null ? null : view.Reels[sticky.X].GetSymbolAtIndex(view.Machine.Config.VisibleSymbolsPerReel - 1 - sticky.Y);
            if (cell != null)
            {
                GameObject instance = Util.InstantiateOnParent(view.LoadAsset<GameObject>(view.Machine.Config.Name + "Animations/VFX_Sticky_" + sticky.StuckSymbol.ArtAsset), cell.transform);
                StickyWildInstances.Add(instance);
            }
        }
    }

    public void ClearStickyWilds()
    {
        foreach (GameObject instance in StickyWildInstances)
        {
            Destroy(instance);
        }
        StickyWildInstances.Clear();
    }
}
