using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The flushes that a spin asks the view to show.
    /// </summary>
    public class FlushVFXResult
    {
        public FlushVFXResult()
        {
            FlushSpawnData = new List<FlushSpawnDatum>();
        }

        public List<FlushSpawnDatum> FlushSpawnData { get; set; }
    }
}
