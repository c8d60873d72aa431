using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// One place in the game where an ad may show, and the ad networks that may fill it.
    /// </summary>
    public class AdPlacement
    {
        public string Name { get; set; }
        public bool ShowToPayers { get; set; }
        public bool UseNetworkThrottle { get; set; }
        public bool IsActive { get; set; }
        public bool IsSale { get; set; }
        public string Group { get; set; }
        public string SaleCheck { get; set; }
        public List<string> Networks { get; set; }
    }
}
