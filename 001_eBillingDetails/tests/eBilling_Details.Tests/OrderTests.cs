/*
 * Checks the order views against the seeded orders, logged in as admin: status counts, per-status
 * lists, search, removal, and the process and print details. OrderIDs reads the order_id strings
 * from any reply that has an Orderlist array, which the list, search and remove endpoints all
 * return. Counts come back as strings, so the tests compare them as strings or parse them before
 * doing arithmetic.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace eBilling_Details.Tests
{
    [Collection("app")]
    public class OrderTests(WebApplicationFactory<Program> factory)
    {
        private const string O = "/CommonPages/Order/";

        private static string[] OrderIDs(JsonElement objResult)
        {
            // Returns IDs in reply order. Callers sort them when order should not matter.
            return objResult.GetProperty("Orderlist").EnumerateArray().Select(o => o.GetProperty("order_id").GetString()).ToArray();
        }

        [Fact]
        public async Task CountsAgreeWithTheListOfEachStatus()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            JsonElement objCounts = (await AppClient.GetJson(client, O + "pageLoadgetCountdtls")).GetProperty("Countdtls");
            // Index i maps to status ID i+1: neworder is 1 and deliveredorder is 4. Each count
            // must equal the length of the list for that ID, compared as text.
            string[] lstNames = { "neworder", "processorder", "dispatchorder", "deliveredorder" };
            for (int i = 0; i < lstNames.Length; i++)
            {
                string[] lstOrders = OrderIDs(await AppClient.GetJson(client, O + "populateorderlist?intorderstatusid=" + (i + 1)));
                Assert.Equal(objCounts.GetProperty(lstNames[i]).GetString(), lstOrders.Length.ToString());
            }
            // Order 1003 must be in the list for status 2.
            Assert.Contains("1003", OrderIDs(await AppClient.GetJson(client, O + "populateorderlist?intorderstatusid=2")));
            Assert.Equal(4, (await AppClient.GetJson(client, O + "pageLoadOrderlst")).GetProperty("OrderStatuslist").GetArrayLength());
        }

        [Fact]
        public async Task SearchFiltersOnEachFilledField()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            // Empty strings leave a field unfiltered, so only the name applies. The IDs are sorted
            // because the reply order is not fixed.
            JsonElement objOne = await AppClient.PostJson(client, O + "populatesearchorderlist", new { orderid = "", orderdate = "", orderstatus = "", custid = "", custname = "Fathima", custmobile = "" });
            Assert.Equal(new[] { "1003", "1005" }, OrderIDs(objOne).OrderBy(s => s));
            // Adding status 2 to the same name narrows the result to 1003 alone.
            JsonElement objTwo = await AppClient.PostJson(client, O + "populatesearchorderlist", new { orderid = "", orderdate = "", orderstatus = "2", custid = "", custname = "Fathima", custmobile = "" });
            Assert.Equal(new[] { "1003" }, OrderIDs(objTwo));
        }

        [Fact]
        public async Task RemovedOrderLeavesItsListAndCount()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            int intNew = int.Parse((await AppClient.GetJson(client, O + "pageLoadgetCountdtls")).GetProperty("Countdtls").GetProperty("neworder").GetString());
            // A GET to the remove URL returns 405, so removal works only by POST.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, (await client.GetAsync(O + "removeorderdtls?orderiddtls=1002&intorderstatusid=1")).StatusCode);
            // The POST has no body, and the reply lists the remaining orders, which must no longer
            // hold 1002.
            JsonElement objResult = await AppClient.PostJson(client, O + "removeorderdtls?orderiddtls=1002&intorderstatusid=1", null);
            Assert.DoesNotContain("1002", OrderIDs(objResult));
            // The new-order count must drop by exactly one, for example from 5 to 4, read again
            // after removal.
            Assert.Equal((intNew - 1).ToString(), (await AppClient.GetJson(client, O + "pageLoadgetCountdtls")).GetProperty("Countdtls").GetProperty("neworder").GetString());
        }

        [Fact]
        public async Task ProcessAndPrintDetailsCarryLinesTotalsAndDefaultAddress()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            // struripath carries the whole page path, and the order ID is its last segment.
            JsonElement objProcess = await AppClient.GetJson(client, O + "pageLoadProcessOrderdtls?struripath=/CommonPages/Order/ProcessOrder/1004");
            JsonElement objOrder = objProcess.GetProperty("OrderDtlsList");
            Assert.Equal("Dispatched", objOrder.GetProperty("order_status").GetString());
            Assert.Contains("Pattom", objOrder.GetProperty("CustomerDetails").GetProperty("DefaultAddress").GetString());
            // Assert.Single fails unless the order has exactly one line and returns that line.
            JsonElement objLine = Assert.Single(objOrder.GetProperty("productdetails").EnumerateArray());
            Assert.Equal(210.00m, objLine.GetProperty("net_amount").GetDecimal());
            // With a single line, the order total equals the line's net amount, 210.00.
            Assert.Equal(210.00m, objOrder.GetProperty("orderTotaldetails").GetProperty("amountdtls").GetDecimal());
            // Exactly three statuses must be offered for this order.
            Assert.Equal(3, objProcess.GetProperty("statuslist").GetArrayLength());

            JsonElement objPrint = await AppClient.GetJson(client, O + "getOrderDetails?struripath=/CommonPages/Order/PrintOrder/1001");
            foreach (JsonElement objP in objPrint.GetProperty("productlist").EnumerateArray())
            {
                // On the print view, net_amount and qty are strings but rate is a number. Each
                // line's net amount must equal rate times qty.
                Assert.Equal(decimal.Parse(objP.GetProperty("net_amount").GetString()), objP.GetProperty("rate").GetDecimal() * int.Parse(objP.GetProperty("qty").GetString()));
            }
            // The print total is compared as text, so it must be formatted with two decimals.
            Assert.Equal("351.60", objPrint.GetProperty("OrderDtlsList").GetProperty("net_amt").GetString());
        }
    }
}
