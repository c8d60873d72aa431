namespace Engine
{
    /// <summary>
    /// What a lobby carousel item shows.
    /// </summary>
    public enum CarouselType
    {
        Machine
    }
}
