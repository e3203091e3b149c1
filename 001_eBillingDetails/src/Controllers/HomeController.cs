/*
 * Handles sign-in and serves the unauthorized and error pages. The POST action passes
 * UserDetailsBL the trimmed user name, the password as typed, the session id, the remote IP and
 * any X-Forwarded-For header. It then turns the result either into an error message on the login
 * view or into a signed-in session. On success it writes UserID, Role, Name and RoleName into the
 * session, and Unauthorized later reads Name and RoleName back for display.
 */
using System;
using System.Diagnostics;
using eBilling_Details.Models;
using eBilling_Details.Settings;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace eBilling_Details.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Read once from the bound AppCustomSettings and passed to each UserDetailsBL created per
        /// request.
        /// </summary>
        private readonly string strDBConnection;

        public HomeController(IOptions<AppCustomSettings> AppSet)
        {
            strDBConnection = AppSet.Value.DBConnectionStrings;
        }

        public IActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public IActionResult Index(string strUserName, string strPassword)
        {
            string strError = string.Empty;
            try
            {
                UserDetailsBL objUserBL = new UserDetailsBL(strDBConnection);
                UserDetailsEL objUser = objUserBL.getUserLoginDetails(strUserName.Trim(), strPassword, HttpContext.Session.Id,
                    Convert.ToString(HttpContext.Connection.RemoteIpAddress), Convert.ToString(Request.Headers["X-Forwarded-For"]));
                // The checks run in this order: a null result means the lookup failed and carries
                // its own message, id 0 means no matching credentials, and an inactive match is
                // refused before any session value is set.
                if (objUser == null)
                    strError = objUserBL.strErrorMessage;
                else if (objUser.id == 0)
                    strError = "Invalid user name or password";
                else if (objUser.IsActive == false)
                    strError = "This user is not active";
                else
                {
                    HttpContext.Session.SetString("UserID", objUser.id.ToString());
                    HttpContext.Session.SetString("Role", objUser.RoleID.ToString());
                    HttpContext.Session.SetString("Name", objUser.namedtls);
                    HttpContext.Session.SetString("RoleName", objUser.Rolename);
                    // Role 3 goes to the cashier home page; every other role, including unknown
                    // ones, goes to the order page.
                    return Redirect(objUser.RoleID == 3 ? "/Cashier/Home" : "/CommonPages/Order");
                }
            }
            catch (Exception ex)
            {
                // The exception message is both shown on the login view and appended to the daily
                // error log.
                strError = ex.Message;
                ErrorLogging objerrorlog = new ErrorLogging();
                objerrorlog.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public IActionResult Index(string strUserName, string strPassword)"
                });
            }
            ViewData["strError"] = strError;
            return View();
        }

        public new IActionResult Unauthorized()
        {
            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            ViewData["RoleDTLS"] = HttpContext.Session.GetString("RoleName");
            return View();
        }

        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
