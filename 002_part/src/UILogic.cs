using UnityEngine;

/// <summary>
/// Takes the machine screen's button presses: spin, bet up and down, and auto-spin.
/// </summary>
public class UILogic : MonoBehaviour
{
    public SimpleMachineRoot Root;

    private bool m_spinDown;

    public BaseMachineSpecificUI CurrentSlotMachineUI { get; set; }

    public DialogManager DialogManager { get; private set; } = new DialogManager();

    public bool IsAutoSpinning { get; private set; }

    public void UISpin_Down()
    {
        m_spinDown = true;
    }

    /// <summary>
    /// Releasing a pressed spin button spins, or skips what the spin is showing.
    /// </summary>
    public void UISpin_Up()
    {
        if (m_spinDown)
        {
            m_spinDown = false;
            Root.OnSpinPressed();
        }
    }

    public void UIAddBet()
    {
        ChangeBet(1);
    }

    public void UISubBet()
    {
        ChangeBet(-1);
    }

    public void SetAutoSpin()
    {
        IsAutoSpinning = true;
        CurrentSlotMachineUI.BottomUI.SetSpinButtonState("autospin");
    }

    public void StopAutoSpin()
    {
        IsAutoSpinning = false;
        if (!Root.Logic.IsInFreeSpin())
        {
            CurrentSlotMachineUI.BottomUI.SetSpinButtonState("default");
        }
    }

    /// <summary>
    /// Opens the help dialog with the paytable of the machine up now.
    /// </summary>
    public void ShowHelpDialog()
    {
        HelpDialog help = DialogManager.CreateDialog<HelpDialog>("HelpDialog");
        help.Init(Root.CurrentView.Machine.Config, Root.ArtSet);
        DialogManager.Queue(help);
    }

    /// <summary>
    /// The bet changes only on the player's own machine, not while the reels are stopping, and not
    /// while a free max bet mission plays the highest bet.
    /// </summary>
    private void ChangeBet(int direction)
    {
        if (Root.Queue.BlocksUIActions || Root.Logic.ShouldAutoSpin() || MissionManager.Instance.ActiveMission is FreeMaxBetMission)
        {
            return;
        }
        Root.Logic.AdjustBet(direction);
    }
}
