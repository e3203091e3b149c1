/*
 * Backs the order pages open to any logged-in user and the JSON endpoints those pages call. The
 * three view actions only check that the session has a UserID, then pass Name and RoleName to the
 * view. Every data endpoint follows one pattern: it answers a session without a UserID with 401,
 * creates a new OrderDetailsBL or MiscellaneousBL from the configured connection string, fills one
 * or more lists, and returns 200 OK with an anonymous object. Its Message is "Done" (sometimes
 * with more text) on success or the exception message on failure. Failures are also written
 * through ErrorLogging, and any list not yet filled goes back empty.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using eBilling_Details.Settings;
using Microsoft.Extensions.Options;
using eBilling_Details.Models;
using System;
using System.Collections.Generic;

namespace eBilling_Details.Areas.CommonPages.Controllers
{
    [Area("CommonPages")]
    public class OrderController : Controller
    {
        /// <summary>
        /// The connection string is copied from AppCustomSettings at construction. Every business
        /// object here is created per request from it, so no state is shared between requests.
        /// </summary>
        private readonly string strDBConnection;

        public OrderController(IOptions<AppCustomSettings> AppSet)
        {
            strDBConnection = AppSet.Value.DBConnectionStrings;
        }
        /// <summary>
        /// Unlike the Cashier controllers there is no Role check, so a user with any role can open
        /// these pages.
        /// </summary>
        public IActionResult Index()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Redirect("/Home");

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            ViewData["RoleDTLS"] = HttpContext.Session.GetString("RoleName");
            return View();
        }
        public IActionResult ProcessOrder()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Redirect("/Home");

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            ViewData["RoleDTLS"] = HttpContext.Session.GetString("RoleName");
            return View();
        }
        public IActionResult PrintOrder()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Redirect("/Home");

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            ViewData["RoleDTLS"] = HttpContext.Session.GetString("RoleName");
            
            return View();
        }

        /// <summary>
        /// Returns the first row of the order countdown data as Countdtls, or null when the
        /// business layer returns null or no rows.
        /// </summary>
        public ActionResult pageLoadgetCountdtls()
        {
            // Data endpoints answer a missing login with a 401 status instead of the redirect the
            // page actions use.
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objList = new List<object>();
            try
            {
                var objOrderDetails = new OrderDetailsBL(strDBConnection);

                objList = objOrderDetails.getOrderCountDownDetails();

                // strErrorMessage is read after the query, so anything the business object
                // recorded during it is appended to "Done". A client testing for success should
                // check the prefix, not compare for equality.
                response = "Done" + objOrderDetails.strErrorMessage;
            }
            catch (Exception ex)
            {
                response = ex.Message;
                // Each failure is also recorded through ErrorLogging with the local time and the
                // exception message before the response is built.
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            // The null and Count guard is needed because objList is replaced by whatever the
            // business layer returned. With no rows the client receives Countdtls as null, not an
            // error.
            var result = new { Message = response, Countdtls = objList != null && objList.Count > 0 ? objList[0] : null };
            return Ok(result);
        }
        public ActionResult getOrderDetails(string struripath)
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objList = new List<object>();
            List<object> prodList = new List<object>();
            try
            {
                // Takes the text after the last slash as the order id, so
                // "/CommonPages/Order/ProcessOrder/42" gives "42". With no slash, LastIndexOf
                // returns -1, so the whole string is used. A null path throws and ends in the
                // catch block.
                string strOrderid = struripath.Substring(struripath.LastIndexOf("/") + 1);
                var objOrderDetails = new OrderDetailsBL(strDBConnection);

                // The order header and its products are fetched with the same id string in two
                // calls. If the second call throws, the header is still returned next to an empty
                // product list.
                objList = objOrderDetails.getOrderDetailsFromOrderID(strOrderid);

                prodList = objOrderDetails.getProductListFromOrderID(strOrderid);
                response = "Done";
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            // Only the first header row is sent as OrderDtlsList, while the product list is sent
            // whole.
            var result = new { Message = response, productlist = prodList, OrderDtlsList = objList != null && objList.Count > 0 ? objList[0] : null };
            return Ok(result);
        }

        public ActionResult pageLoadOrderlst()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objOrList = new List<object>();
            try
            {
                var objMiscBL = new MiscellaneousBL(strDBConnection);

                // Requests the status list with argument 1, while pageLoadProcessOrderdtls asks
                // with 2, so the two screens are fed by separate calls.
                objOrList = objMiscBL.getOrderStatusList(1);
                response = "Done";
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            var result = new { Message = response, OrderStatuslist = objOrList };
            return Ok(result);
        }

        /// <summary>
        /// Returns the delivery slot list from MiscellaneousBL as DelSlotList, or an empty list
        /// when the call fails.
        /// </summary>
        public ActionResult pageLoadDelivaryDetails()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objList = new List<object>();
            try
            {
                var objMiscBL = new MiscellaneousBL(strDBConnection);

                objList = objMiscBL.getDelivarySlotList();
                response = "Done";
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            var result = new { Message = response, DelSlotList = objList };
            return Ok(result);
        }

        /// <summary>
        /// Has the same shape as pageLoadDelivaryDetails and returns the rows from
        /// getDelivaryBoyList as DelBoyList.
        /// </summary>
        public ActionResult pageLoadDelivaryBoyDetails()
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objList = new List<object>();
            try
            {
                var objMiscBL = new MiscellaneousBL(strDBConnection);

                objList = objMiscBL.getDelivaryBoyList();
                response = "Done";
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            var result = new { Message = response, DelBoyList = objList };
            return Ok(result);
        }

        /// <summary>
        /// intorderstatusid is bound as an int. If the value is missing or cannot be parsed, model
        /// binding leaves it at 0, and 0 is still passed on to the query.
        /// </summary>
        public ActionResult populateorderlist(int intorderstatusid)
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objList = new List<object>();
            try
            {
                var objOrderDetails = new OrderDetailsBL(strDBConnection);

                objList = objOrderDetails.getOrderListFromStatusID(intorderstatusid);
                response = "Done";
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            var result = new { Message = response, Orderlist = objList };
            return Ok(result);
        }

        /// <summary>
        /// Only POST requests reach this action, because it changes stored orders.
        /// </summary>
        [HttpPost]
        public ActionResult removeorderdtls(long orderiddtls, int intorderstatusid)
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objList = new List<object>();
            try
            {
                var objOrderDetails = new OrderDetailsBL(strDBConnection);
                // Removal runs before the list is read again, so the returned Orderlist for the
                // given status already reflects the deletion. If removal throws, the second read
                // is skipped and Orderlist comes back empty.
                objOrderDetails.RemoveOrderDetailsFromOrderID(orderiddtls);
                objList = objOrderDetails.getOrderListFromStatusID(intorderstatusid);
                response = "Done";
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            var result = new { Message = response, Orderlist = objList };
            return Ok(result);
        }
        /// <summary>
        /// Feeds the process-order page with the first header row of the order named at the end of
        /// struripath, plus the status choices from getOrderStatusList(2).
        /// </summary>
        public ActionResult pageLoadProcessOrderdtls(string struripath)
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            string response = string.Empty;
            List<object> objList = new List<object>();
            List<object> objstatus = new List<object>();
            try
            {
                string strOrderid = struripath.Substring(struripath.LastIndexOf("/") + 1);
                var objOrderDetails = new OrderDetailsBL(strDBConnection);
                objList = objOrderDetails.getOrderDetailsFromOrderID(strOrderid);

                var objMiscBL = new MiscellaneousBL(strDBConnection);

                objstatus = objMiscBL.getOrderStatusList(2);
                // The message is "Done - " followed by strErrorMessage, read after both calls, so
                // a success check should look at the prefix.
                response = "Done - " + objOrderDetails.strErrorMessage;
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }

            // If only the status query fails, the order header already fetched is still returned,
            // with an empty statuslist.
            var result = new { Message = response, OrderDtlsList = objList != null && objList.Count > 0 ? objList[0] : null, statuslist = objstatus };
            return Ok(result);
        }

        /// <summary>
        /// Takes the search criteria as a JSON body bound to OrderSearch, while the other endpoints
        /// bind simple values.
        /// </summary>
        [HttpPost]
        public ActionResult populatesearchorderlist([FromBody] OrderSearch objorders)
        {
            if (HttpContext.Session.GetString("UserID") == null)
                return Unauthorized();
            List<object> objList = new List<object>();
            // The value starts as "Error" but every path overwrites it, either with the success
            // text or with the exception message.
            string response = "Error";
            try
            {
                var objOrderDetails = new OrderDetailsBL(strDBConnection);

                objList = objOrderDetails.getSearchOrderList(objorders);
                // The success message echoes the custmobile and orderstatus criteria after "Done -
                // - ". If the body failed to bind and objorders is null, the search or this line
                // throws, and the exception message is returned instead.
                response = "Done -  - "+objorders.custmobile + " - " + objorders.orderstatus;
            }
            catch (Exception ex)
            {
                response = ex.Message;
                ErrorLogging objErrorLogging = new ErrorLogging();
                objErrorLogging.insertErrorDetails(new ErrorDetails()
                {
                    dtErrorTime = DateTime.Now,
                    strErrorOriginalDetails = ex.Message,
                    strErrorFunctionName = "public JsonResult GetMenuList()"
                });
            }
            // Orderlist holds the rows from getSearchOrderList, or the initial empty list if that
            // call threw.
            var result = new { Message = response, Orderlist = objList };
            return Ok(result);
        }

        /// <summary>
        /// Caching is turned off, so every error page shows the identifier of its own request. It
        /// comes from the current Activity when one exists and otherwise from
        /// HttpContext.TraceIdentifier.
        /// </summary>
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new eBilling_Details.Models.ErrorViewModel { RequestId = System.Diagnostics.Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
