using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// The buffs a user carries, each on the machine that gave it: a machine's buffs are valid for
    /// it alone, and it clears them when it is left.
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
            return ActiveBuffs.Where(b => b.MachineName == machineName).ToList();
        }

        /// <summary>
        /// Drops the buffs of the machine being left.
        /// </summary>
        public void ClearBuffs(string machineName, string betResource)
        {
            ActiveBuffs.RemoveAll(b => b.MachineName == machineName);
        }

        public LockedReelBuff[] GetLockedReels(string machineName, string machineType = null)
        {
            return ActiveBuffs.OfType<LockedReelBuff>().Where(b => b.MachineName == machineName).ToArray();
        }
    }
}
