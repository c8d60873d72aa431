using System.Collections.Generic;
using Engine;

/// <summary>
/// The screen of a bonus game of the machine root. A bonus game has no reels: its screen shows
/// what its last spin won.
/// </summary>
public class BonusMachineView : SimpleMachineFeature
{
    public BonusMachine Machine { get; private set; }

    public FeatureActionResult LastSpinResult { get; set; }

    /// <summary>
    /// What the last spin won: the resources that a pick game lists, else the spin's winnings.
    /// </summary>
    public List<Resource> Won
    {
        get
        {
            Spin spin = LastSpinResult.Spin;
            return spin.Result.WinningResources ?? spin.AllWinnings();
        }
    }

    public void Init(SimpleMachineRoot root, BonusMachine machine)
    {
        Root = root;
        Machine = machine;
    }
}
