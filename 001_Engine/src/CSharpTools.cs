using System;

namespace Engine
{
    /// <summary>
    /// A generator shared by the games that draw without a spin's PRNG.
    /// </summary>
    public static class CSharpTools
    {
        private static readonly Random Shared = new Random();

        public static double NextDouble()
        {
            return Shared.NextDouble();
        }
    }
}
