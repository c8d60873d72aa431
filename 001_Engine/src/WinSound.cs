using System;

namespace Engine
{
    /// <summary>
    /// The stings for wins from MinWin up to MaxWin times the bet.
    /// </summary>
    public class WinSound
    {
        private static readonly Random Picker = new Random();

        public double MinWin { get; set; }
        public double MaxWin { get; set; }
        public string[] SoundNames { get; set; }

        /// <summary>
        /// One of SoundNames, picked at random on each read; null when there are none.
        /// </summary>
        public string SoundName
        {
            get
            {
                if (SoundNames == null || SoundNames.Length == 0)
                {
                    return null;
                }
                return SoundNames[Picker.Next(SoundNames.Length)];
            }
        }
    }
}
