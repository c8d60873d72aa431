/*
 * Holds an incentive's reward list, collected flag and three timestamps, with empty virtual
 * Refresh and Clear hooks for subclasses.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class Incentive
    {
        public bool Collected { get; set; }
        public List<Resource> Reward { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime TargetTime { get; set; }
        public DateTime ExpireTime { get; set; }

        public virtual void Refresh() { }
        public virtual void Clear() { }

        /// <summary>
        /// Deep-copies Reward through ResourceCollectionEx and keeps null as null. The result is
        /// always a base Incentive, so a subclass that does not override this method loses its own
        /// type and fields.
        /// </summary>
        public virtual Incentive DeepCopy()
        {
            return new Incentive
                {
                    Collected = this.Collected,
                    Reward = this.Reward != null ? ResourceCollectionEx.DeepCopy(this.Reward) : null,
                    CreationTime = this.CreationTime,
                    TargetTime = this.TargetTime,
                    ExpireTime  =this.ExpireTime
                };
        }
    }
}
