/*
 * LobbyItem describes one lobby card by name, size, new flag, VIP tier, level and mastery setting,
 * and LobbyLayoutConfig groups such items under a page index. Its constructor leaves LobbyItems
 * null.
 */
using Definitions;
using System.Collections.Generic;

namespace Engine
{
    public class LobbyItem
    {
        public LobbyItem() {}

        public string Name {get; set;}
        public CardSize Size { get; set; }
        public bool IsNew {get; set;}
        public int VIPTier {get; set;}
        public int Level {get; set;}
        public string MasterySettingName { get; set; }
    }
    
    public class LobbyLayoutConfig
    {
        public LobbyLayoutConfig() {}

        public int PageIndex {get; set;}
        public List<LobbyItem> LobbyItems { get; set; }
    }
}
