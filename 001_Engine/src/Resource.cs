namespace Engine
{
    /// <summary>
    /// A named amount of something the player holds or wins: credits, experience, bonus picks.
    /// </summary>
    public class Resource
    {
        public string Name { get; set; }
        public double Count { get; set; }

        public Resource DeepCopy()
        {
            return (Resource)MemberwiseClone();
        }
    }
}
