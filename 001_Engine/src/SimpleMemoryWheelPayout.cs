/*
 * Adds an elimination id and an end-of-bonus flag to a wheel slice.
 */
namespace Engine
{
    public class SimpleMemoryWheelPayout : MegaWheelPayout
    {
        public int ItemId { get; set; }
        public bool IsEnd { get; set; }
    }
}
