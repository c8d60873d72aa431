using System;

namespace Engine
{
    /// <summary>Linear Congruent Generator</summary>
    public class LCG
    {
        const int Multiplier = 1103515245;
        const int Increment = 12345;
        /// <summary>
        /// Equals uint.MaxValue, so the modulus is 2^32 - 1 rather than 2^32.
        /// </summary>
        const uint Modulus = Int32.MaxValue * 2U + 1;
        
        public LCG(uint seed)
        {
            // The seed is also the first state, so the same seed always gives the same sequence.
            LastValue = Seed = seed;
        }
        
        /// <summary>
        /// Gets the last generated value using this generator
        /// </summary>
        public uint LastValue { get; private set; }
        
        /// <summary>
        /// Gets the initial seed for this generator
        /// </summary>
        public uint Seed { get; private set; }
        
        /// <summary>
        /// Returns the next Prng value in the sequence
        /// </summary>
        public uint Next()
        {
            // The multiply is done in 32-bit unsigned arithmetic and wraps before the modulus is
            // taken.
            return LastValue = (Multiplier * LastValue + Increment) % Modulus;
        }
        
        /// <summary>
        /// Returns the next Prng value in the sequence bounded within the max value
        /// </summary>
        public uint Next(int maxValue)
        {
            // A modulo bound, so maxValue must be positive; zero throws.
            return ((uint)(Next() % maxValue));
        }
        
        /// <summary>
        /// Returns the next positive integer
        /// </summary>
        /// <returns></returns>
        public int NextInt()
        {
            return (int)(Next() % (Int32.MaxValue));
        }

        public double NextDouble()
        {
            // Divides by the modulus, so the result lies in [0, 1).
            return ((double)Next() / Modulus);
        }
    }
}
