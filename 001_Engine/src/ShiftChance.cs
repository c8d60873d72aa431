namespace Engine
{
    /// <summary>
    /// How many reels shifted onto the payline. The values double as indexes into the payout and
    /// loss ShiftBuckets arrays, so a shift count of n is the value n.
    /// </summary>
    public enum ShiftChance
    {
        No = 0,
        Shift1,
        Shift2,
        Shift3,
        DontCare
    }
}
