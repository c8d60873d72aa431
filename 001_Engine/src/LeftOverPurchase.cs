/*
 * Describes a leftover purchase by name, price and granted resources, and copies it through
 * DeepCopy. The collection helper copies a whole name-keyed dictionary by calling each entry's
 * DeepCopy.
 */
using System.Collections.Generic;
using Excel;

namespace Engine
{
    public class LeftOverPurchase
    {
        public string Name { get; set; }
        public float Price { get; set; }
        public List<Resource> ResourceGrants { get; set; }

        public LeftOverPurchase DeepCopy()
        {
            return new LeftOverPurchase { Name = Name, Price = Price, ResourceGrants = ResourceCollectionEx.DeepCopy(ResourceGrants) };
        }
    }

    public static class LeftOverPurchaseCollectionEx
    {
        /// <summary>
        /// This is not an extension method, so it has to be called on LeftOverPurchaseCollectionEx.
        /// A null dictionary returns null, and a null entry value throws.
        /// </summary>
        public static Dictionary<string, LeftOverPurchase> DeepCopy(Dictionary<string, LeftOverPurchase> input)
        {
            if (input == null) return null;

            Dictionary<string, LeftOverPurchase> result = new Dictionary<string, LeftOverPurchase>();
            foreach (KeyValuePair<string, LeftOverPurchase> entry in input)
            {
                result.Add(entry.Key, entry.Value.DeepCopy());
            }
            return result;
        }
    }
}
