/*
 * Hands control to the slot UI's progressive jackpot win display and stays open until the UI calls
 * back Complete. If any link from the view to that UI is null, it completes at once.
 */
using System.Collections;

public class ShowProgressiveJackpotWinDialogOperation : MachineViewOperation
{
    public ShowProgressiveJackpotWinDialogOperation(SimpleMachineView view)
        : base(view)
    {
        Skippable = false;
        SkipBlock = true;
        AutoComplete = false;
    }

    protected override IEnumerator Process()
    {
        if (View != null && View.Root != null && View.Root.UI != null && View.Root.UI.CurrentSlotMachineUI != null)
        {
            View.Root.UI.CurrentSlotMachineUI.ShowProgressiveJackpotWin(Complete);
        }
        else
        {
            Complete();
        }

        yield break;
    }
}
