using Engine;

/// <summary>
/// A mission of spins at the highest bet, whatever the player's balance: it is met once its spins
/// are played.
/// </summary>
public class FreeMaxBetMission : Assets.SlotMachineLogic.Mission
{
    public override bool IsGoalMet(MissionData data)
    {
        return data.SpinsCompleted >= SpinLimit;
    }
}
