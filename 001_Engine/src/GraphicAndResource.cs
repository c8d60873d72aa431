/*
 * Adds a graphic name to a Resource, stored as a plain string.
 */
using System;

namespace Engine
{
    public class GraphicAndResource : Resource
    {
        public String Graphic { get; set; }
    }
}
