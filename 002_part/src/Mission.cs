namespace Assets.SlotMachineLogic
{
    /// <summary>
    /// A goal the player plays a machine for.
    /// </summary>
    public class Mission
    {
        public string Name { get; set; }
    }
}
