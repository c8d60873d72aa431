namespace Engine
{
    /// <summary>
    /// Base slice with no label; subclasses override GetText to supply one.
    /// </summary>
    public class SpinningWheelSlice
    {
        /// <summary>
        /// The relative size of a slice of the wheel. Size determines how big a piece of the pie it gets.
        /// </summary>
        public double SliceSize { get; set; }
        /// <summary>
        /// Text color hex code
        /// </summary>
        public string TextColor { get; set; }

        /// <summary>
        /// Returns an empty string unless a subclass overrides it.
        /// </summary>
        public virtual string GetText()
        {
            return string.Empty;
        }
    }
}
