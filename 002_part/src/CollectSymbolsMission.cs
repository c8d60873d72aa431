using System.Linq;
using Engine;

/// <summary>
/// A mission to collect Goal of a symbol as it lands, or only on wins where OnlyOnWin says so.
/// </summary>
public class CollectSymbolsMission : Assets.SlotMachineLogic.Mission
{
    public string Symbol { get; set; }
    public bool OnlyOnWin { get; set; }
    public int Goal { get; set; }

    public override bool IsGoalMet(MissionData data)
    {
        return data.Collected >= Goal;
    }

    public override void RecordSpin(MissionData data, Spin spin)
    {
        if (OnlyOnWin)
        {
            data.Collected += spin.Result.Winnings.OfType<WinningLine>().SelectMany(w => w.GetWinningPaylineSymbols(true))
                .Where(s => s.Symbol.Name == Symbol).Select(s => s.x * 100 + s.y).Distinct().Count();
        }
        else
        {
            data.Collected += spin.Result.MachineSymbols.Sum(reel => reel.Count(s => s.Name == Symbol));
        }
    }
}
