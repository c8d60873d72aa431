namespace Engine
{
    public class SlotMachine
    {
        /// <summary>
        /// The managed band that a spin is played in.
        /// </summary>
        public enum ManagedMode
        {
        }
    }
}
