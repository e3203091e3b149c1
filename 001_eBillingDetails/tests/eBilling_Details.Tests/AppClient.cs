/*
 * Test helpers over the shared WebApplicationFactory. They create clients that keep cookies but do
 * not follow redirects, log in through the form, and read and post JSON.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace eBilling_Details.Tests
{
    // The seeded database is shared by all tests, so they run one after another.
    [CollectionDefinition("app", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<WebApplicationFactory<Program>> { }

    public static class AppClient
    {
        public static HttpClient NewClient(WebApplicationFactory<Program> factory)
        {
            // Redirects stay visible, so tests can read the Location header after login and role
            // checks.
            return factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        }

        // Each seeded user's password is its user name followed by 123.
        public static async Task<HttpResponseMessage> Login(HttpClient client, string strUserName, string strPassword = null)
        {
            // Posts to /Home, which reaches the POST Index action; the client keeps the session
            // cookie from this response.
            return await client.PostAsync("/Home", new FormUrlEncodedContent(new Dictionary<string, string> { ["strUserName"] = strUserName, ["strPassword"] = strPassword ?? strUserName + "123" }));
        }

        public static async Task<HttpClient> LoggedIn(WebApplicationFactory<Program> factory, string strUserName)
        {
            HttpClient client = NewClient(factory);
            // The login result is not checked; a failed login shows up later in the calls that
            // need the session.
            await Login(client, strUserName);
            return client;
        }

        public static async Task<JsonElement> GetJson(HttpClient client, string strUrl)
        {
            // GetStringAsync throws on a non-success status, which fails the test.
            return JsonDocument.Parse(await client.GetStringAsync(strUrl)).RootElement;
        }

        public static async Task<JsonElement> PostJson(HttpClient client, string strUrl, object objBody)
        {
            HttpResponseMessage response = await client.PostAsync(strUrl, new StringContent(JsonSerializer.Serialize(objBody), System.Text.Encoding.UTF8, "application/json"));
            // The status code is not checked: whatever body comes back is parsed, and a null body
            // is sent as JSON null.
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }
    }
}
