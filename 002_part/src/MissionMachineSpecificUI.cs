using UnityEngine;

/// <summary>
/// The UI of a machine played for a mission: the mission's effects show over the info text.
/// </summary>
public class MissionMachineSpecificUI : BaseMachineSpecificUI
{
    public void ShowMissionKeepSpinningText()
    {
        BottomUI.InfoText.text = "KEEP SPINNING!";
    }

    public void FireMissionCompletionVFX()
    {
        BottomUI.InfoText.text = "MISSION COMPLETE!";
    }

    public void FireMissionFailureVFX()
    {
        BottomUI.InfoText.text = "MISSION FAILED";
    }
}
