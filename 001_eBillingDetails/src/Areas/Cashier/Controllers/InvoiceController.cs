/*
 * Serves the Cashier area's invoice page and its error page with the same session gate as the
 * Cashier home page: a session with no UserID goes to /Home, and a Role other than "3" goes to
 * /Home/Unauthorized.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using eBilling_Details.Settings;
using Microsoft.Extensions.Options;

namespace eBilling_Details.Areas.Cashier.Controllers
{
    [Area("Cashier")]
    public class InvoiceController : Controller
    {
        private readonly string strDBConnection;

        public InvoiceController(IOptions<AppCustomSettings> AppSet)
        {
            // The connection string is read from the bound application settings when the
            // controller is constructed.
            strDBConnection = AppSet.Value.DBConnectionStrings;
        }
        public IActionResult Index()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Redirect("/Home");

            if (HttpContext.Session.GetString("Role") != "3")
                return Redirect("/Home/Unauthorized");

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            return View();
        }
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            // Caching is off, so each error page shows its own request's id: the current Activity
            // id, or else the trace identifier.
            return View(new eBilling_Details.Models.ErrorViewModel { RequestId = System.Diagnostics.Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
