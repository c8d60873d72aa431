namespace Engine
{
    /// <summary>
    /// The VIP tier that unlocks a machine in the VIP lounge.
    /// </summary>
    public class VIPLoungeConfig
    {
        public string MachineName { get; set; }
        public int UnlockTier { get; set; }
    }
}
