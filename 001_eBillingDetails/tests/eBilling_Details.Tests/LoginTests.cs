/*
 * Checks login and session gating over HTTP. Seeded users are redirected to the page of their
 * role. A bad or inactive login gets the form back with a message and opens no session. Anyone
 * without a session is sent to /Home for pages and refused with 401 for data endpoints. Each test
 * starts from its own client from AppClient.NewClient, so the requests inside it are the only ones
 * that count.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace eBilling_Details.Tests
{
    [Collection("app")]
    public class LoginTests(WebApplicationFactory<Program> factory)
    {
        [Theory]
        [InlineData("cashier", "/Cashier/Home")]
        [InlineData("admin", "/CommonPages/Order")]
        public async Task SeededUserLandsOnThePageOfTheRole(string strUserName, string strPage)
        {
            HttpClient client = AppClient.NewClient(factory);
            HttpResponseMessage response = await AppClient.Login(client, strUserName);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // The Location header must match the role page exactly. Loading that page with the
            // same client then has to give 200, which shows the login took effect.
            Assert.Equal(strPage, response.Headers.Location.OriginalString);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(strPage)).StatusCode);
        }

        [Theory]
        [InlineData("nobody", null, "Invalid user name or password")]
        [InlineData("cashier", "admin123", "Invalid user name or password")]
        [InlineData("olduser", null, "not active")]
        public async Task UnknownOrInactiveUserStaysOnTheForm(string strUserName, string strPassword, string strMessage)
        {
            HttpClient client = AppClient.NewClient(factory);
            HttpResponseMessage response = await AppClient.Login(client, strUserName, strPassword);
            // A 200 here rather than a redirect means the form was shown again, and its body must
            // carry the expected message.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(strMessage, await response.Content.ReadAsStringAsync());
            // After the failed login, a protected page still redirects to /Home, so no session was
            // opened.
            Assert.Equal("/Home", (await client.GetAsync("/CommonPages/Order")).Headers.Location.OriginalString);
        }

        [Theory]
        [InlineData("/CommonPages/Order")]
        [InlineData("/Cashier/Home")]
        [InlineData("/CommonPages/Invoice")]
        public async Task PageWithoutSessionGoesToLogin(string strPage)
        {
            HttpResponseMessage response = await AppClient.NewClient(factory).GetAsync(strPage);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // Pages without a session redirect to /Home rather than answering 401.
            Assert.Equal("/Home", response.Headers.Location.OriginalString);
        }

        [Theory]
        [InlineData("/CommonPages/Billing/generateinvoicedtls")]
        [InlineData("/CommonPages/Order/removeorderdtls?orderiddtls=1001&intorderstatusid=1")]
        [InlineData("/CommonPages/Customer/insertcustomeraddressdtls")]
        [InlineData("/CommonPages/Invoice/pageLoadDetailsInvoiceList")]
        public async Task DataWithoutSessionIsRefused(string strUrl)
        {
            // An empty JSON object is posted, so the 401 comes from the missing session and not
            // from the body.
            HttpResponseMessage response = await AppClient.NewClient(factory).PostAsync(strUrl, new StringContent("{}", System.Text.Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }
    }
}
