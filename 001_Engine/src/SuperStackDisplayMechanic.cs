/*
 * Display mechanic carrying the Symbol to show as a super stack.
 */
namespace Engine
{
    public class SuperStackDisplayMechanic : DisplayMechanic
    {
        public Symbol Symbol;

        public SuperStackDisplayMechanic()
        {
        }
    }
}
