/*
 * Sticky symbol buff subtype that adds no members to its base.
 */
namespace Engine
{
    public class SuperStackSymbolBuff : StickySymbolBuff
    {
        public SuperStackSymbolBuff()
        {
        }
    }
}
