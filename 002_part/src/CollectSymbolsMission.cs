/// <summary>
/// A mission to collect a symbol as it lands, or only on wins where OnlyOnWin says so.
/// </summary>
public class CollectSymbolsMission : Assets.SlotMachineLogic.Mission
{
    public string Symbol { get; set; }
    public bool OnlyOnWin { get; set; }
}
