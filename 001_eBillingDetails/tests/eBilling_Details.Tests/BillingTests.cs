/*
 * End-to-end checks of the billing flow against the seeded database. They cover adding and finding
 * a customer, filling a cart, coupons, invoicing, stock, saved orders and role checks. Each test
 * logs in through AppClient and reads JSON from the endpoints under B.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace eBilling_Details.Tests
{
    [Collection("app")]
    public class BillingTests(WebApplicationFactory<Program> factory)
    {
        private const string B = "/CommonPages/Billing/";

        private static int Stock(JsonElement objProducts, string strCode)
        {
            // Reads the PseudoStock of the first product with the given code; First throws if the
            // code is missing, which fails the test.
            return objProducts.GetProperty("ProdLST").EnumerateArray().First(p => p.GetProperty("ProductCode").GetString() == strCode).GetProperty("PseudoStock").GetInt32();
        }

        [Fact]
        public async Task CounterSaleFromCustomerToInvoice()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "cashier");
            // The low digits of the clock ticks give a mobile unique to this run, so the search
            // below finds only the new customer.
            string strMobile = DateTime.Now.Ticks.ToString().Substring(8);
            Assert.Equal("Done", (await AppClient.PostJson(client, B + "addcustomerlst?strName=Counter%20Buyer&strMobile=" + strMobile, null)).GetProperty("strError").GetString());
            JsonElement objCustomer = (await AppClient.GetJson(client, B + "getcustomerlst?strName=&strMobile=" + strMobile)).GetProperty("lstcustomer")[0];
            string strCustomerID = objCustomer.GetProperty("id").GetString();

            JsonElement objProducts = await AppClient.GetJson(client, B + "getProductlst?customerID=" + strCustomerID);
            Assert.Equal("Counter Buyer", objProducts.GetProperty("CustomerDtlsLst").GetProperty("name").GetString());
            string strOrderID = objProducts.GetProperty("strOrderID").GetString();
            // Stock is captured before the sale so that the end of the test can compare against
            // it.
            int intOilStock = Stock(objProducts, "P1002"), intSoapStock = Stock(objProducts, "P1003");
            int intOilID = int.Parse((await AppClient.GetJson(client, B + "getProductlstfrmcode?prodcode=P1002")).GetProperty("ProdLST")[0].GetProperty("id").GetString());

            // Adding two of P1002 and then one of product id 3 to the same order creates two cart
            // lines.
            await AppClient.PostJson(client, B + $"getProductdtls?customerID={strCustomerID}&prodid={intOilID}&qtydtls=2&orderid={strOrderID}", null);
            JsonElement objCart = (await AppClient.PostJson(client, B + $"getProductdtls?customerID={strCustomerID}&prodid=3&qtydtls=1&orderid={strOrderID}", null)).GetProperty("ProdLST");
            Assert.Equal(2, objCart.GetArrayLength());
            // The first line holds both units of P1002, 336.00 in all or 168.00 each, of which
            // CGST plus SGST comes to 16.00.
            Assert.Equal(336.00m, objCart[0].GetProperty("Amount").GetDecimal());
            Assert.Equal(16.00m, objCart[0].GetProperty("CGST").GetDecimal() + objCart[0].GetProperty("SGST").GetDecimal());
            // Removing product 3 leaves only the P1002 line.
            objCart = (await AppClient.PostJson(client, B + $"removeProductfromcartdtls?prodid=3&qtydtls=1&orderid={strOrderID}", null)).GetProperty("ProdLST");
            Assert.Equal("P1002", Assert.Single(objCart.EnumerateArray()).GetProperty("prodcode").GetString());

            // OLD10 must be refused with a message, while SAVE50 gives 50 off and 20 cashback.
            JsonElement objWrong = (await AppClient.PostJson(client, B + $"applycuponcodedtls?strcupondtls=OLD10&strorderid={strOrderID}", null)).GetProperty("objcupon");
            Assert.False(string.IsNullOrEmpty(objWrong.GetProperty("errormsgdetails").GetString()));
            JsonElement objGood = (await AppClient.PostJson(client, B + $"applycuponcodedtls?strcupondtls=SAVE50&strorderid={strOrderID}", null)).GetProperty("objcupon");
            Assert.Equal(50, objGood.GetProperty("discountamount").GetInt32());
            Assert.Equal(20, objGood.GetProperty("cashbackamount").GetInt32());

            // The payment of 200 by card plus 86 in cash equals 336.00 less the 50 discount; the
            // cashback does not reduce the amount due.
            JsonElement objResult = await AppClient.PostJson(client, B + "generateinvoicedtls", new { card = 200, cash = 86, paytm = 0, online = 0, orderiddtls = strOrderID });
            Assert.Equal("Done", objResult.GetProperty("strError").GetString());
            JsonElement objInvoice = await AppClient.GetJson(client, B + "getInvoiceDetails?struripath=/CommonPages/Billing/PrintInvoice/" + strOrderID);
            JsonElement objHeader = objInvoice.GetProperty("lstInvoiceDetails");
            // Two non-zero payment methods are named together as Card/Cash, and only the one
            // remaining line is billed.
            Assert.Equal("286.00", objHeader.GetProperty("InvoiceAmount").GetString());
            Assert.Equal("Card/Cash", objHeader.GetProperty("payment_name").GetString());
            Assert.Equal("2", Assert.Single(objInvoice.GetProperty("lstProductDetails").EnumerateArray()).GetProperty("qty").GetString());

            JsonElement objList = await AppClient.GetJson(client, "/CommonPages/Invoice/pageLoadDetailsInvoiceList");
            // The cashier billed this invoice, so it must appear in the own list.
            Assert.Contains(objList.GetProperty("lstownallow").EnumerateArray(), i => i.GetProperty("order_id").GetString() == strOrderID);
            objProducts = await AppClient.GetJson(client, B + "getProductlst?customerID=" + strCustomerID);
            // Stock of P1002 drops by the two units invoiced, while P1003 stock is unchanged.
            Assert.Equal(intOilStock - 2, Stock(objProducts, "P1002"));
            Assert.Equal(intSoapStock, Stock(objProducts, "P1003"));
        }

        [Fact]
        public async Task AddingCustomerNeedsNameAndMobile()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "cashier");
            // An empty mobile is refused; the search with an empty mobile matches any mobile, yet
            // it must still find no Nameonly customer.
            Assert.Equal("Error", (await AppClient.PostJson(client, B + "addcustomerlst?strName=Nameonly&strMobile=", null)).GetProperty("strError").GetString());
            Assert.Empty((await AppClient.GetJson(client, B + "getcustomerlst?strName=Nameonly&strMobile=")).GetProperty("lstcustomer").EnumerateArray());
        }

        [Fact]
        public async Task SavedOrderIsReadBackWithItsCoupon()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            // Seeded order 1001 gets SAVE50 first, so reading it back must show its two lines and
            // the coupon.
            await AppClient.PostJson(client, B + "applycuponcodedtls?strcupondtls=SAVE50&strorderid=1001", null);
            JsonElement objSaved = await AppClient.GetJson(client, B + "getSavedOrderdtls?orderid=1001");
            Assert.Equal(2, objSaved.GetProperty("ProdLST").GetArrayLength());
            Assert.Equal("SAVE50", objSaved.GetProperty("objcupon").GetProperty("cupondtls").GetString());
            Assert.Equal(50, objSaved.GetProperty("objcupon").GetProperty("discountamount").GetInt32());
        }

        [Theory]
        [InlineData("/Cashier/Home")]
        [InlineData("/Cashier/Invoice")]
        public async Task CashierPagesRefuseOtherRoles(string strPage)
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            // Admin is refused on each cashier page and redirected to /Home/Unauthorized; since
            // redirects are not followed, the Location header can be read.
            Assert.Equal("/Home/Unauthorized", (await client.GetAsync(strPage)).Headers.Location.OriginalString);
        }
    }
}
