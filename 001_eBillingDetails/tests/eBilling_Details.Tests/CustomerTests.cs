/*
 * Drives the customer endpoints through the app host and checks the JSON they return, always
 * logged in as admin. Address builds the request body that insertcustomeraddressdtls takes. The
 * insert and set-default endpoints each answer with the customer's whole address list, so the
 * tests check that list and make no separate read. The test class is in the "app" collection, so
 * it gets the factory through the constructor and runs in turn with the other classes there.
 */
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace eBilling_Details.Tests
{
    [Collection("app")]
    public class CustomerTests(WebApplicationFactory<Program> factory)
    {
        /// <summary>
        /// Route prefix joined to each endpoint name, so each request URL is C plus the action and
        /// its query string.
        /// </summary>
        private const string C = "/CommonPages/Customer/";

        /// <summary>
        /// Every field is sent as a string, including the ID and the "Yes"/"No" default flag. Only
        /// the customer, address ID, house number and flag vary, so a test can spot its own entry
        /// by the house number.
        /// </summary>
        private static object Address(string strCustomerID, string strAddressID, string strHouseNo, string strIsDefault)
        {
            return new { addressid = strAddressID, customerid = strCustomerID, custname = "Test Person", custmobile = "9000011111", custhouseno = strHouseNo, custlocality = "Kaloor", custlandmark = "", custcity = "Kochi", custstate = "Kerala", custpin = "682017", custaddresstype = "HOME", custisdefault = strIsDefault };
        }

        [Fact]
        public async Task MembershipPlansAreListed()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            JsonElement objResult = await AppClient.GetJson(client, C + "pageLoadupdateMembershipDetails");
            // The plans sit two levels down, under objResultSet inside objResultSet, and must be
            // exactly Silver then Gold, in that order.
            Assert.Equal(new[] { "Silver", "Gold" }, objResult.GetProperty("objResultSet").GetProperty("objResultSet").EnumerateArray().Select(m => m.GetProperty("plan_name").GetString()));
        }

        [Fact]
        public async Task AddressIsAddedThenEditedInPlace()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            // Taking the count first means the test does not depend on how many addresses customer
            // 3 already has.
            int intBefore = (await AppClient.GetJson(client, C + "pageLoadCustomerDetails?intCustomerID=3")).GetProperty("objResultSet").GetArrayLength();
            // A null address ID asks for a new address. The reply is the full list, which must be
            // one longer, with the new entry last.
            JsonElement objAdded = (await AppClient.PostJson(client, C + "insertcustomeraddressdtls", Address("3", null, "Flat 4B", "Yes"))).GetProperty("objResultSet");
            Assert.Equal(intBefore + 1, objAdded.GetArrayLength());
            JsonElement objNew = objAdded.EnumerateArray().Last();
            Assert.Contains("Flat 4B", objNew.GetProperty("addressdtls").GetString());
            // Posting again with the new entry's ID edits it in place. If customer 3 had 2
            // addresses, both replies hold 3, and the last one now reads Flat 5C.
            JsonElement objEdited = (await AppClient.PostJson(client, C + "insertcustomeraddressdtls", Address("3", objNew.GetProperty("addressid").GetString(), "Flat 5C", "Yes"))).GetProperty("objResultSet");
            Assert.Equal(intBefore + 1, objEdited.GetArrayLength());
            Assert.Contains("Flat 5C", objEdited.EnumerateArray().Last().GetProperty("addressdtls").GetString());
        }

        [Fact]
        public async Task DefaultMovesToTheChosenAddressAndShowsOnOrders()
        {
            HttpClient client = await AppClient.LoggedIn(factory, "admin");
            // This call passes an empty string as the ID rather than null, and adds the address as
            // not default.
            JsonElement objList = (await AppClient.PostJson(client, C + "insertcustomeraddressdtls", Address("1", "", "Villa 9", "No"))).GetProperty("objResultSet");
            string strNewID = objList.EnumerateArray().Last().GetProperty("addressid").GetString();
            // The choice is sent in the query string with no body, and the reply is again the full
            // list.
            objList = (await AppClient.PostJson(client, C + $"customeraddSetDefault?intAddressID={strNewID}&strCustomerID=1", null)).GetProperty("objResultSet");
            // Exactly one address may be flagged Yes afterwards, and it must be the new one.
            Assert.Equal(new[] { strNewID }, objList.EnumerateArray().Where(a => a.GetProperty("custisdefault").GetString() == "Yes").Select(a => a.GetProperty("addressid").GetString()));
            // The process view of order 1001 must then show the new address as its DefaultAddress.
            JsonElement objOrder = await AppClient.GetJson(client, "/CommonPages/Order/pageLoadProcessOrderdtls?struripath=/CommonPages/Order/ProcessOrder/1001");
            Assert.Contains("Villa 9", objOrder.GetProperty("OrderDtlsList").GetProperty("CustomerDetails").GetProperty("DefaultAddress").GetString());
        }
    }
}
