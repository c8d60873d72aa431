using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public static class ResourceEx
    {
        /// <summary>
        /// The total count of the resources with the given name.
        /// </summary>
        public static double SumResource(List<Resource> resources, string name)
        {
            return resources.Where(r => r.Name == name).Sum(r => r.Count);
        }
    }
}
