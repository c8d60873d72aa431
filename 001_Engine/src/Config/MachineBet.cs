using System.Collections.Generic;

namespace Engine.Config
{
    public class MachineBet
    {
        public MachineBet() { }

        public List<string> Names { get; set; }

        public List<Bet> Bets { get; set; }

        /// <summary>
        /// Gets or sets the name of the experiment.
        /// </summary>
        /// <value>The name of the experiment.</value>
        public string ExperimentName { get; set; }

        /// <summary>
        /// Gets or sets the experiment variant.
        /// </summary> 
        /// <value>The experiment variant.</value>
        public int ExperimentVariant { get; set; }
    }
}
