using Engine;
using UnityEngine;

/// <summary>
/// Shows the complete win payout message when the replay win is interrupted
/// </summary>
public class CompleteReplayWinOperation : MachineViewOperation
{
    #region Constructor

    public CompleteReplayWinOperation(SimpleMachineView view)
        : base(view)
    {
        Skippable = true;
    }
    #endregion

    /// <summary>
    /// There is no Process here; the win update is finished only when the operation is skipped or
    /// completed.
    /// </summary>
    protected override void OnSkippedOrCompleted()
    {
        View.Root.UI.CurrentSlotMachineUI.CompleteUpdateWin();
    }
}
