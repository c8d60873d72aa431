/// <summary>
/// The trigger of the offers made when the player's credits run low.
/// </summary>
public class LowCreditsTrigger
{
}
