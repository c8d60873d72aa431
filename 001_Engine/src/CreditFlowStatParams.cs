namespace Engine
{
    /// <summary>
    /// What is known of one credit-flow source beside its total.
    /// </summary>
    public class CreditFlowStatParams
    {
        public bool IsFeaturedMachine { get; set; }

        public CreditFlowStatParams DeepCopy()
        {
            return (CreditFlowStatParams)MemberwiseClone();
        }
    }
}
