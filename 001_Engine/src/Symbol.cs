/*
 * Symbol describes one reel symbol's name, type, art, sounds, animations and respin settings, and
 * hands out hit sounds one at a time when several are packed into one value. SymbolWithPosition
 * pairs a symbol with grid coordinates.
 */
using System;

namespace Engine
{
    public class Symbol
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string ArtAsset { get; set; }
        public string MatchSound { get; set; }
        public string MatchAnimation { get; set; }
        public string MatchAnimationType { get; set; }
        public string AnticipationSound { get; set; }
        public string AnticipationAnimation { get; set; }
        public double Multiplier { get; set; }
        public int RespinCount { get; set; }
        public string RespinAnimation { get; set; }
        public int RespinCurve { get; set; }
        public double SyncHiddenWeight { get; set; }
        public bool ConnectedSymbol { get; set; }
        public string StickyRespinTrigger { get; set; }
        public string Animation { get; set; }
        public float AnimationScale { get; set; }
        public float AnimationScaleZ { get; set; }
        private string hitSound;
        public string HitSound
        {
            get
            {
                // A value containing multi: is split on colons and each read returns the next
                // part; e.g. multi:one:two gives one, then two, then null on every later read
                // until ResetHitCount sets the counter back to 0.
                if (!String.IsNullOrEmpty(hitSound) && hitSound.Contains("multi:"))
                {
                    //Get the split string
                    string[] sound = hitSound.Split(new Char[] { ':' });
                    if (sound.Length > hitCount + 1)
                    {
                        hitCount++;
                        return sound[hitCount];
                    }

                    return null;
                }
                return hitSound;
            }
            set
            {
                // The raw value is stored as given; splitting happens on each read, and setting a
                // new value does not reset the hit counter.
                hitSound = value; //Expect multi commands like "multi:one:two:three"
            }

        }

        private int hitCount = 0;
		public void ResetHitCount() {
			hitCount = 0;
		}

        /// <summary>
        /// Matches only the exact Type strings Wild and HiddenWild; IsMysteryWild checks Name
        /// instead of Type.
        /// </summary>
        public bool IsWild ()
        {
            //There is probably a better way of having a symbol know what type it is
            return (Type == "Wild" || Type == "HiddenWild");
        }

        public bool IsMysteryWild()
        {
            return Name == "MysteryWild";
        }

        public bool HasHitSounds
        {
            get
            {
                return !string.IsNullOrEmpty(hitSound);
            }
        }

    }

    public class SymbolWithPosition
    {
        public Symbol Symbol { get; set; }

        public int x { get; set; }

        public int y { get; set; }
    }
}
