using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The symbols that the mystery symbols of a spin turn into.
    /// </summary>
    public class MysteryReveal
    {
        public List<Symbol> ActualResults { get; set; }
    }
}
