using UnityEngine;
using Engine;

/// <summary>
/// End the win display on every win that was displayed. Can be skipped to instantly 
/// jump to full display of wins.
/// </summary>
public class CompleteWinsOperation : MachineViewOperation
{
    public CompleteWinsOperation(SimpleMachineView view)
        : base(view)
    {
        Skippable = true;
    }

    protected override void OnSkippedOrCompleted()
    {
        // Both a skip and normal completion finish the count-up at its final value.
        View.Root.UI.CurrentSlotMachineUI.CompleteUpdateWin();
    }
}
