using Engine;

/// <summary>
/// A mission to break the chains laid over the reels; ChainLayoutIndex picks the machine's chain
/// layout. It is met once no chain is left.
/// </summary>
public class BreakChainsMission : Assets.SlotMachineLogic.Mission
{
    public int ChainLayoutIndex { get; set; }

    public override bool IsGoalMet(MissionData data)
    {
        return data.ChainLayout != null && data.ChainLayout.CurrentChainCount == 0;
    }
}
