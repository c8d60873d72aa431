using System.Linq;

/// <summary>
/// The UI of a classic machine.
/// </summary>
public class ClassicMachineSpecificUI : BaseMachineSpecificUI
{
    /// <summary>
    /// Opens a dialog listing the day's challenges and the player's progress on each.
    /// </summary>
    public void DailyChallengeOnClick()
    {
        UILogic ui = FindObjectOfType<UILogic>();
        Engine.User user = UserManager.Instance.User;
        DialogView dialog = ui.DialogManager.CreateDialog<DialogView>("DailyChallengesDialog");
        dialog.Title = "Daily challenges";
        dialog.Text = string.Join("; ", ChallengeManager.Instance.GetChallenges().Where(c => c.Repeatable)
            .Select(c => c.Name + " " + ChallengeManager.Instance.FetchOrCreateUserData(user, c).Progress + "/" + c.Goal));
        dialog.AddButton("ok", dialog.Close);
        ui.DialogManager.Queue(dialog);
    }
}
