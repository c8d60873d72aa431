namespace Engine
{
    /// <summary>
    /// How the next hi-lo card is dealt: at random, in the player's favour when the guess is
    /// sensible, from the middle cards, or against the guess.
    /// </summary>
    public enum HiLoNextFilter
    {
        Random,
        LogicalOrRandom,
        LogicalOnlyCentered,
        Fail
    }
}
