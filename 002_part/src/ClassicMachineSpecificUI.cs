/// <summary>
/// The UI of a classic machine.
/// </summary>
public class ClassicMachineSpecificUI : BaseMachineSpecificUI
{
    /// <summary>
    /// The daily challenges' dialog comes with the challenges.
    /// </summary>
    public void DailyChallengeOnClick()
    {
    }
}
