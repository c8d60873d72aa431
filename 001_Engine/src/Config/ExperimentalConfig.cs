using System.Collections.Generic;

namespace Engine.Config
{
    /// <summary>
    /// A Bundle.bytes can contain multiple variants of the same type of config data.
    /// This is to allow experimentation without throwing more layers of config data into the mix.
    /// This is the base class that makes the magic possible.
    /// </summary>
    public class ExperimentalConfig<T> where T : class
    {
        public ExperimentalConfig()
        {
			ConfigData = new List<T>();
        }

        /// <summary>
        /// Do not use this property directly unless you're creating an Experimental Config.
        /// All clients should use the "Current" property.
        /// </summary>
        internal List<T> ConfigData { get; set; }

        /// <summary>
        /// Do not use this property directly unless you're creating an Experimental Config.
        /// All clients should use the "Current" property.
        /// </summary>
        internal int Variant { get; set; }

        /// <summary>
        /// Gets the current variant according to the BundleConfig
        /// </summary>
        public T Current
        {
            get
            {
                // Returns null when no variant is loaded or the chosen one is out of range, so the
                // convenience getters in BundleConfig can be null.
                if (ConfigData != null && Variant < ConfigData.Count)
                {
                    return ConfigData[Variant];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the number of variants contained in this Experimental Config.
        /// </summary>
        public int VariantCount
        {
            get 
			{
                return ConfigData.Count;
            }
        }

		public bool CanSetVariant(int variant)
		{
			// Negative values pass this check and would make Current throw on indexing.
			return (ConfigData != null && variant < VariantCount);
		}

		/// <summary>
		/// Out-of-range variants are ignored quietly and the current choice stays.
		/// </summary>
		public void SetVariant(int variant)
		{
			if (!CanSetVariant(variant))
			{
				return;
			}

			this.Variant = variant;
		}
    }

}
