namespace Engine
{
    /// <summary>
    /// The kind of result that a SpinResultWeights entry weighs.
    /// </summary>
    public enum ResultType
    {
    }
}
