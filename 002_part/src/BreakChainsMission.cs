/// <summary>
/// A mission to break the chains laid over the reels; ChainLayoutIndex picks the machine's chain
/// layout.
/// </summary>
public class BreakChainsMission : Assets.SlotMachineLogic.Mission
{
    public int ChainLayoutIndex { get; set; }
}
