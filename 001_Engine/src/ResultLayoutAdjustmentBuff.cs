namespace Engine
{
    /// <summary>
    /// Base of the buffs that change the symbols a spin shows.
    /// </summary>
    public class ResultLayoutAdjustmentBuff : Buff
    {
    }
}
