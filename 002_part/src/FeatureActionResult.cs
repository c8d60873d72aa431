/// <summary>
/// Holds what one spin produced for its caller: the spin itself, the machine active before it, the
/// machine switched to (null when unchanged) and any mastery change.
/// </summary>
public class FeatureActionResult
{
    public FeatureActionResult()
    {
    }

    public void SetForceTransition(bool forceTransition)
    {
        ForceTransition = forceTransition;
    }

    public Engine.Spin Spin;

    public Engine.ISlotMachine ChangedMachine;

    public Engine.ISlotMachine PreviousMachine;

    public bool IsPrimaryMachine;

    public SimpleMachineFeature CurrentView;

    public Engine.ISlotMachine PrimaryMachine;

    public bool ForceTransition;

    public bool UpdatedMastery;

    public Engine.MachineMasteryLevel NewMasteryLevel;
}
