namespace Engine
{
    /// <summary>
    /// One carousel entry in the lobby; Experiment and Variant pick which test group sees it.
    /// </summary>
    public class LobbyCarouselItem
    {
        public CarouselType CarouselType { get; set; }
        public string Experiment { get; set; }
        public int Variant { get; set; }
        public string CarouselPrefab { get; set; } // Deprecated; Keep around to support clients for players that may not have switched
        public string CarouselImage { get; set; }
        public string ItemName { get; set; }
        public string FriendlyName { get; set; }
    }
}
