/*
 * Copies a resource list item by item with each resource's DeepCopy, and a null list gives null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public static class ResourceCollectionEx
    {
        public static List<Resource> DeepCopy(List<Resource> input)
        {
            return input == null ? null : input.Select(r => r.DeepCopy()).ToList();
        }
    }
}
