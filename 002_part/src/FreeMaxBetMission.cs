/// <summary>
/// A mission played at the highest bet, whatever the player's balance.
/// </summary>
public class FreeMaxBetMission : Assets.SlotMachineLogic.Mission
{
}
