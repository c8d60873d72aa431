using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// The buffs a user carries. Buffs belong to the machine being played, which clears them when
    /// it is left, so every active buff is valid for it.
    /// </summary>
    public class BuffManager
    {
        public BuffManager()
        {
            ActiveBuffs = new List<Buff>();
        }

        public List<Buff> ActiveBuffs { get; set; }

        public List<Buff> GetValidActiveBuffs(string machineName, string betResource)
        {
            return new List<Buff>(ActiveBuffs);
        }

        /// <summary>
        /// Drops the buffs of the machine being left.
        /// </summary>
        public void ClearBuffs(string machineName, string betResource)
        {
            ActiveBuffs.Clear();
        }

        public LockedReelBuff[] GetLockedReels(string machineName, string machineType = null)
        {
            return ActiveBuffs.OfType<LockedReelBuff>().ToArray();
        }
    }
}
