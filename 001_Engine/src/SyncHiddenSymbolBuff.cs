/*
 * Sticky symbol buff subtype that adds no members to its base.
 */
namespace Engine
{
    public class SyncHiddenSymbolBuff : StickySymbolBuff
    {
        public SyncHiddenSymbolBuff()
        {
        }
    }
}
