/*
 * Serves the Cashier area's landing page and its error page. Index lets through only a session
 * that holds a UserID and whose Role is the string "3", then passes the session's Name to the view
 * through ViewData.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace eBilling_Details.Areas.Cashier.Controllers
{
    [Area("Cashier")]
    public class HomeController : Controller
    {
        private readonly ILogger<HomeController> _logger;

        public HomeController(ILogger<HomeController> logger)
        {
            _logger = logger;
        }

        public IActionResult Index()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Redirect("/Home");

            // This check runs after the login check, so a logged-out visitor goes to /Home and
            // never reaches the unauthorized page.
            if (HttpContext.Session.GetString("Role") != "3")
                return Redirect("/Home/Unauthorized");

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            return View();
        }

       
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new eBilling_Details.Models.ErrorViewModel { RequestId = System.Diagnostics.Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
