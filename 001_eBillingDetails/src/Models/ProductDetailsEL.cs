/*
 * Cart-line and payment shapes exchanged with the billing pages.
 */
namespace eBilling_Details.Models
{
    public class ProductAddCardEL
    {
        public int id { get; set; }
        public string ProductName { get; set; }
        public string prodcode { get; set; }
        public int Qty { get; set; }
        public decimal Rate { get; set; }
        public decimal Price { get; set; }
        public decimal CGST { get; set; }
        public decimal SGST { get; set; }
        public decimal IGST { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Whole-number amounts per payment method for one order; the billing test posts card 200 and
    /// cash 86 to settle an invoice of 286.00.
    /// </summary>
    public class PaymentPath
    {
        public long card { get; set; }
        public long cash { get; set; }
        public long paytm { get; set; }
        public long online { get; set; }
        public string orderiddtls { get; set; }
    }
}
