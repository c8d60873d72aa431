// Stand-in for the app store's billing service, which cannot be had here. Every purchase is
// answered unpaid; only a test may set AnswerPaid to answer paid.
namespace Billing
{
    public class BillingService
    {
        public static BillingService Instance { get; } = new BillingService();

        public bool AnswerPaid { get; set; }

        /// <summary>
        /// Asks the store to charge the price for the item; true when it was paid.
        /// </summary>
        public bool Purchase(string sku, double price)
        {
            return AnswerPaid;
        }
    }
}
