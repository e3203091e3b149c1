/*
 * Plain data shapes for the billing screens: a coupon result, order search filters and running
 * order totals.
 */
namespace eBilling_Details.Models
{
    /// <summary>
    /// The billing test expects SAVE50 to give a discount of 50 and a cashback of 20, and a refused
    /// coupon to fill errormsgdetails.
    /// </summary>
    public class CuponAmountDTLS
    {
        public string errormsgdetails { get; set; }
        public string sucessmsgdetails { get; set; }
        public int cashbackamount { get; set; }
        public int discountamount { get; set; }
        public string cupondtls { get; set; }
    }

    public class OrderSearch
    {
        /// <summary>
        /// Filters start as empty strings rather than null.
        /// </summary>
        public string orderid { get; set; } = string.Empty;
        public string orderdate { get; set; } = string.Empty;
        public string orderstatus { get; set; } = string.Empty;
        public string custid { get; set; } = string.Empty;
        public string custname { get; set; } = string.Empty;
        public string custmobile { get; set; } = string.Empty;
    }

    public class OrderTotalVal
    {
        public int qty { get; set; }
        public decimal baseprice { get; set; }
        public decimal cgstamt { get; set; }
        public decimal sgstamt { get; set; }
        public decimal amountdtls { get; set; }
    }
}
