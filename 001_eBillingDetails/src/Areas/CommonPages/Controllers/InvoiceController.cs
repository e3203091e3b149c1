/*
 * Serves the invoice list page and its data call, both gated on a UserID in session: the page
 * redirects to /Home without one, and the data call returns 401. The data call loads two lists for
 * the current user, from getOwnInvoicelst and getOtherInvoicelst, through an InvoiceDetailsBL
 * built with the connection string read in the constructor. It always answers 200, with strError
 * set to "Done" or to the exception message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using eBilling_Details.Models;
using eBilling_Details.Settings;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;

namespace eBilling_Details.Areas.CommonPages.Controllers
{
    [Area("CommonPages")]
    public class InvoiceController : Controller
    {
        private readonly string strDBConnection;

        public InvoiceController(IOptions<AppCustomSettings> AppSet)
        {
            strDBConnection = AppSet.Value.DBConnectionStrings;
        }
        public IActionResult Index()
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Redirect("/Home"); }
            return View();
        }
        /// <summary>
        /// The session UserID is parsed with Convert.ToInt32 for each query, so a non-numeric value
        /// throws before the first list is read. Both lists then go back empty, the message goes
        /// into strError, and the failure is written through ErrorLogging.
        /// </summary>
        public ActionResult pageLoadDetailsInvoiceList()
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            //initial setup
            string strError = string.Empty;
            List<object> lstownallow = new List<object>();
            List<object> lstothersallow = new List<object>();
            List<object> lstothersvalue = new List<object>();
            try
            {
                InvoiceDetailsBL objinvoice = new InvoiceDetailsBL(strDBConnection);
                lstownallow = objinvoice.getOwnInvoicelst(Convert.ToInt32(HttpContext.Session.GetString("UserID")));
                lstothersallow = objinvoice.getOtherInvoicelst(Convert.ToInt32(HttpContext.Session.GetString("UserID")));
                strError = "Done";
            }
            catch (Exception ex)
            {
                strError = ex.Message;
                ErrorDetails objerr = new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                };
                ErrorLogging objerrorlog = new ErrorLogging();
                objerrorlog.insertErrorDetails(objerr);

            }
            //send return
            var res = new
            {
                strError,
                lstownallow,
                lstothersallow,
                lstothersvalue
            };
            return Ok(res);
        }

        /// <summary>
        /// Same uncached error page as in BillingController, keyed by the Activity ID or the
        /// request trace identifier.
        /// </summary>
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
