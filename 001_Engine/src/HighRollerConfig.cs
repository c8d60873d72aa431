/*
 * Holds a high-roller entry; its unlock key is the Id with "Unlocked" appended, so "Gold" gives
 * "GoldUnlocked".
 */
using Excel;

namespace Engine
{
    public class HighRollerConfig
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public long CreditAmount { get; set; }
        public string GetUnlockKey() { return Id + "Unlocked"; }
    }
}
