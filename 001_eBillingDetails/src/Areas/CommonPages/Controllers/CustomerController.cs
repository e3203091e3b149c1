/*
 * Serves the customer page of the CommonPages area and the JSON actions behind it, which load the
 * membership list and read, add, or set the default customer address. Every action first checks
 * that the session holds a UserID. Each JSON action builds a fresh business-layer object from the
 * stored connection string, calls it, and returns HTTP 200 with strStatus and objResultSet. The
 * insert and set-default actions read the address list again after writing, so the client gets the
 * updated list in the same reply.
 */
using System;
using eBilling_Details.Models;
using Microsoft.AspNetCore.Mvc;
using eBilling_Details.Settings;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;

namespace eBilling_Details.Areas.CommonPages.Controllers
{
    [Area("CommonPages")]
    public class CustomerController : Controller
    {
        /// <summary>
        /// Read once from AppCustomSettings when the controller is built, then passed to every
        /// business-layer object made in the actions.
        /// </summary>
        private readonly string strDBConnection;
        public CustomerController(IOptions<AppCustomSettings> AppSet)
        {
            this.strDBConnection = AppSet.Value.DBConnectionStrings;

        }
        public IActionResult Index()
        {
            // A missing UserID sends a page request to /Home, while the JSON actions below return
            // 401 for the same check.
            if (HttpContext.Session.GetString("UserID") == null)
            {
                return Redirect("/Home");
            }
            // These values come straight from the session and are null when their keys were never
            // set.
            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            ViewData["RoleDTLS"] = HttpContext.Session.GetString("RoleName");
            return View();
        }
        public ActionResult pageLoadupdateMembershipDetails()
        {
            if (HttpContext.Session.GetString("UserID") == null)
            {
                return Unauthorized();
            }
            // Ends as "Done" on success or as the exception message on failure.
            string strStatus = string.Empty;
            List<dynamic> objResultSet = new List<dynamic>();

            try
            {
                MiscellaneousBL objMiscBL = new MiscellaneousBL(strDBConnection);
                objResultSet = objMiscBL.getMemberShipList();
                strStatus = "Done";
            }
            catch (Exception ex)
            {
                // On failure the reply is still HTTP 200 with an empty list, so strStatus is the
                // only sign of the error.
                strStatus = ex.Message;
                new ErrorLogging().insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()",
                });
            }
            // Here the list is wrapped in a second object, so the JSON nests it as
            // objResultSet.objResultSet, unlike the address actions.
            var response = new { strStatus, objResultSet = new { objResultSet } };
            return Ok(response);
        }
        [HttpPost]
        public ActionResult insertcustomeraddressdtls([FromBody]CustomerAddress objCustomerAdd)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            {
                return Unauthorized();
            }
            List<dynamic> objResultSet = new List<dynamic>();
            // Replaced in both paths, by "Done" on success or by the exception message in the
            // catch.
            string strStatus = "Error";

            try
            {
                CustomerDetailsBL objCustomerDetailsBL = new CustomerDetailsBL(strDBConnection);
                objCustomerDetailsBL.InsertCustomerAddressDetails(objCustomerAdd);
                // The list is read with the customerid from the posted body. If the insert throws,
                // this read is skipped and the list stays empty.
                objResultSet = objCustomerDetailsBL.getCustomerAddressList(objCustomerAdd.customerid);
                strStatus = "Done";
            }
            catch (Exception ex)
            {
                strStatus = ex.Message;
                new ErrorLogging().insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()",
                });
            }
            var response = new { strStatus, objResultSet };
            return Ok(response);
        }

        public ActionResult pageLoadCustomerDetails(long intCustomerID)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            {
                return Unauthorized();
            }
            string strStatus = string.Empty;
            List<dynamic> objResultSet = new List<dynamic>();

            try
            {
                CustomerDetailsBL objCustomerDetailsBL = new CustomerDetailsBL(strDBConnection);
                // The business layer takes the customer id as a string, so the long route value is
                // converted.
                objResultSet = objCustomerDetailsBL.getCustomerAddressList(intCustomerID.ToString());
                strStatus = "Done";
            }
            catch (Exception ex)
            {
                strStatus = ex.Message;
                new ErrorLogging().insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()",
                });
            }
            var response = new { strStatus, objResultSet };
            return Ok(response);
        }

        [HttpPost]
        public ActionResult customeraddSetDefault(long intAddressID,long strCustomerID)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            {
                return Unauthorized();
            }
            string strStatus = string.Empty;
            List<dynamic> objResultSet = new List<dynamic>();

            try
            {
                CustomerDetailsBL objCustomerDetailsBL = new CustomerDetailsBL(strDBConnection);
                // The business layer takes the customer id first and the address id second, which
                // is the reverse of this action's parameters. The list is read after the update so
                // it shows the new default.
                objCustomerDetailsBL.UpdateCustomerAddressSetDefault(strCustomerID.ToString(),intAddressID.ToString());
                objResultSet = objCustomerDetailsBL.getCustomerAddressList(strCustomerID.ToString());
                strStatus = "Done";
            }
            catch (Exception ex)
            {
                strStatus = ex.Message;
                new ErrorLogging().insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()",
                });
            }
            var response = new { strStatus, objResultSet };
            return Ok(response);
        }
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            // Uses the current Activity id when one exists, and otherwise the request's
            // TraceIdentifier.
            return View(new ErrorViewModel { RequestId = System.Diagnostics.Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }

    }
}
