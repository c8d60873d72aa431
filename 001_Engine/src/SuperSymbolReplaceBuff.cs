/*
 * Sticky symbol buff subtype that adds no members to its base.
 */
using System.Xml.Serialization;

namespace Engine
{
    public class SuperSymbolReplaceBuff : StickySymbolBuff
    {
        public SuperSymbolReplaceBuff()
        {
        }
    }
}
