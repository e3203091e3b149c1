/*
 * Serves the counter billing pages and the JSON calls behind them. The calls look up and add
 * customers, list products, add and remove cart lines, apply a coupon, save the invoice and read
 * it back for printing. Every action first checks the session for a UserID: page actions redirect
 * to /Home without one, while data actions return 401. Each data action builds fresh
 * business-layer objects from the connection string read in the constructor, and always answers
 * 200 with strError set to "Done" or to the exception message, so callers must read strError
 * rather than the status code. getProductlst is the only action here that creates an order ID, and
 * the cart, coupon and saved-order actions all take one as input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using eBilling_Details.Models;
using eBilling_Details.Settings;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;

namespace eBilling_Details.Areas.CommonPages.Controllers
{
    [Area("CommonPages")]
    public class BillingController : Controller
    {
        /// <summary>
        /// Read once from AppCustomSettings when the controller is built, and handed to every
        /// business-layer object this controller creates.
        /// </summary>
        private readonly string strDBConnection;

        public BillingController(IOptions<AppCustomSettings> AppSet)
        {
            strDBConnection = AppSet.Value.DBConnectionStrings;
        }
        /// <summary>
        /// Page action that renders without a model and passes only the user's name to the view,
        /// while Index and CounerBilling also pass the role name.
        /// </summary>
        public IActionResult PrintInvoice()
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Redirect("/Home"); }

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            return View();
        }

        public IActionResult Index()
        {

            if (HttpContext.Session.GetString("UserID") == null)
            { return Redirect("/Home"); }

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            ViewData["RoleDTLS"] = HttpContext.Session.GetString("RoleName");
            return View();
        }

        public IActionResult CounerBilling()
        {

            if (HttpContext.Session.GetString("UserID") == null)
            { return Redirect("/Home"); }

            ViewData["NameDTLS"] = HttpContext.Session.GetString("Name");
            ViewData["RoleDTLS"] = HttpContext.Session.GetString("RoleName");
            return View();
        }

        /// <summary>
        /// Applies the coupon text to the order, then reloads the order's cart lines so the
        /// response carries them as they stand after the coupon call. Both inputs are trimmed
        /// first, so a null input throws NullReferenceException, and a non-numeric strorderid makes
        /// Convert.ToInt64 throw. Either case lands in the catch, and whatever was assigned before
        /// the throw is still returned.
        /// </summary>
        [HttpPost]
        public ActionResult applycuponcodedtls(string strcupondtls, string strorderid)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            //initial setup
            string strError = "Error";
            // These defaults are what the caller gets back if the try block fails before
            // reassigning them.
            CuponAmountDTLS objcupon = new CuponAmountDTLS();
            List<ProductAddCardEL> lst = new List<ProductAddCardEL>();

            //process
            try
            {
                OrderDetailsBL objorder = new OrderDetailsBL(strDBConnection);
                objcupon=objorder.UpdateCuponDetails(strcupondtls.Trim(), strorderid.Trim());
                ProductDetailsBL prodbl = new ProductDetailsBL(strDBConnection);
                lst = prodbl.getProductDetails(Convert.ToInt64(strorderid));
                strError = "Done";
            }
            catch (Exception ex)
            {
                //error update
                strError = ex.Message;
                // Failures are written through ErrorLogging with the time and exception message,
                // and the same message also goes back to the caller in strError.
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
                objcupon,
                lst
            };
            return Ok(res);
        }
        /// <summary>
        /// Adds a customer only when both name and mobile are non-empty after trimming. For
        /// example, a name of three spaces trims to empty, so nothing is stored, nothing is logged,
        /// and strError stays "Error".
        /// </summary>
        [HttpPost]
        public  ActionResult addcustomerlst(string strName, string strMobile)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            string strError = "Error";
            // Nulls become empty strings so the Trim calls below cannot throw.
            if (strName == null) strName = string.Empty;
            if (strMobile == null) strMobile = string.Empty;
            string strFullName = strName.Trim();
            string strMobileNumber = strMobile.Trim();

            if(string.IsNullOrEmpty(strFullName.Trim()) == false && string.IsNullOrEmpty(strMobileNumber.Trim())==false)
            {
                try
                {

                    CustomerDetailsBL custbl = new CustomerDetailsBL(strDBConnection);
                    
                    custbl.AddCustomerDTLS(strFullName.Trim(), strMobileNumber.Trim());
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
            }
            
            var res = new
            {
                strError
            };
           return Ok(res);
        }
        /// <summary>
        /// Searches customers by name and mobile. Unlike addcustomerlst it has no emptiness check,
        /// so empty filters are passed straight to getCustomerlst.
        /// </summary>
        public ActionResult getcustomerlst(string strName, string strMobile)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            string strError = "1";
            List<object> lstcustomer=new List<object>() ;
           try
            {
                // Null filters become empty strings before trimming, and this normalisation sits
                // inside the try.
                if (strName == null) strName = string.Empty;
                if (strMobile == null) strMobile = string.Empty;
                string strFullName = strName.Trim();
                string strMobileNumber = strMobile.Trim();
                CustomerDetailsBL custbl = new CustomerDetailsBL(strDBConnection);
                lstcustomer = custbl.getCustomerlst(strFullName.Trim(), strMobileNumber.Trim());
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
            var res = new
            {
                strError,
                lstcustomer
            };
            return Ok(res);

        }

        /// <summary>
        /// Returns the customer's details, the full product list and a newly built order ID for
        /// starting a bill.
        /// </summary>
        public ActionResult getProductlst(int customerID)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            //initial setup
            List<object> ProdLST = new List<object>();
            List<object> CustomerDtlsLst = new List<object>();
            string strOrderID = String.Empty;
            string strError = "Error";
            //processing
            try
            {
                //get customer details
                CustomerDetailsBL custbl = new CustomerDetailsBL(strDBConnection);
                // Only the first entry of this list is sent back, or null when it is empty or the
                // call failed.
                CustomerDtlsLst=custbl.getCustomerdtls(customerID);
                //processing
                ProductDetailsBL prodbl = new ProductDetailsBL(strDBConnection);
                ProdLST = prodbl.getProductlst();
                // The order ID is the current local time as 14 digits (yyyyMMddHHmmss) followed by
                // the session UserID text, so UserID "7" gives a 15-digit ID ending in 7. One user
                // starting two bills within the same second gets the same ID. Because the other
                // actions take the order ID as a long, the ID fits only while the UserID has at
                // most five digits.
                strOrderID= DateTime.Now.ToString("yyyyMMddHHmmss") + HttpContext.Session.GetString("UserID");
                strError = "Done";
            }
            catch (Exception ex)
            {
                //error update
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
                ProdLST,
                CustomerDtlsLst = (CustomerDtlsLst != null && CustomerDtlsLst.Count > 0) ? CustomerDtlsLst[0] : null,
                strOrderID
            };
            return Ok(res);
        }
        /// <summary>
        /// Looks up products through the getProductlst overload that takes a product code, and
        /// passes the code as received, with no trimming or null check.
        /// </summary>
        public ActionResult getProductlstfrmcode(string prodcode)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            //initial setup
            List<object> ProdLST = new List<object>();
            string strError = "Error";
            //processing
            try
            {
                ProductDetailsBL prodbl = new ProductDetailsBL(strDBConnection);
                ProdLST = prodbl.getProductlst(prodcode);
                strError = "Done";
            }
            catch (Exception ex)
            {
                //error update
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
                ProdLST
            };
            return Ok(res);
        }


        /// <summary>
        /// Adds the product and quantity to the order's cart for the customer, passing the session
        /// user's numeric ID, then returns the order's full cart list. The UserID is parsed with
        /// Convert.ToInt32 while the arguments are evaluated, so a non-numeric value throws into
        /// the catch before anything is added.
        /// </summary>
        [HttpPost]
        public ActionResult getProductdtls(long customerID, int prodid,int qtydtls,long orderid)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            //initial setup
            List<ProductAddCardEL> ProdLST = new List<ProductAddCardEL>();
            string strError = "Error";
            //processing
            try
            {
                ProductDetailsBL prodbl = new ProductDetailsBL(strDBConnection);
                // The cart is read only after the add returns, so the response includes the new
                // line.
                prodbl.AddProductToCartDetails(prodid, customerID,qtydtls,orderid, Convert.ToInt32(HttpContext.Session.GetString("UserID")));
                ProdLST = prodbl.getProductDetails(orderid);
                strError = "Done";
            }
            catch (Exception ex)
            {
                //error update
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
                ProdLST
            };
            return Ok(res);
        }

        /// <summary>
        /// Changes the order's line for this product through UpdatePsudoProductStock, with a fixed
        /// 0 as the last argument, then reloads the cart so the response reflects the change.
        /// </summary>
        [HttpPost]
        public ActionResult removeProductfromcartdtls(int prodid, int qtydtls, long orderid)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            //initial setup
            List<ProductAddCardEL> ProdLST = new List<ProductAddCardEL>();
            string strError = "Error";
            //processing
            try
            {
                ProductDetailsBL prodbl = new ProductDetailsBL(strDBConnection);
                prodbl.UpdatePsudoProductStock(prodid, qtydtls,orderid,0);
                ProdLST = prodbl.getProductDetails(orderid);
                strError = "Done";
            }
            catch (Exception ex)
            {
                //error update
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
                ProdLST
            };
            return Ok(res);
        }

        /// <summary>
        /// Saves the invoice from a JSON request body bound to PaymentPath, together with the
        /// session user's numeric ID. The response carries only strError and no invoice data.
        /// </summary>
        [HttpPost]
        public ActionResult generateinvoicedtls([FromBody] PaymentPath objpayment)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            string strError = "Error";
            //processing
            try
            {
                ProductDetailsBL prodbl = new ProductDetailsBL(strDBConnection);
                prodbl.GenerateInvoiceDetails(objpayment, Convert.ToInt32(HttpContext.Session.GetString("UserID")));
                strError = "Done";
            }
            catch (Exception ex)
            {
                //error update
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
            var res = new
            {
                strError
            };
            return Ok(res);
        }


        /// <summary>
        /// Reloads an existing order with its cart lines and the coupon stored for it. The coupon
        /// lookup takes the order ID as a string, so the long is converted with ToString.
        /// </summary>
        public ActionResult getSavedOrderdtls(long orderid)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            //initial setup
            List<ProductAddCardEL> ProdLST = new List<ProductAddCardEL>();
            // Stays an empty CuponAmountDTLS if either lookup throws before it is reassigned.
            CuponAmountDTLS objcupon = new CuponAmountDTLS();
            string strError = "Error";
            //processing
            try
            {
                ProductDetailsBL prodbl = new ProductDetailsBL(strDBConnection);
                ProdLST = prodbl.getProductDetails(orderid);
                OrderDetailsBL objorder = new OrderDetailsBL(strDBConnection);
                objcupon = objorder.GetCuponDetails(orderid.ToString());
                strError = "Done";
            }
            catch (Exception ex)
            {
                //error update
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
                ProdLST,
                objcupon
            };
            return Ok(res);
        }

        /// <summary>
        /// Takes the invoice ID from the text after the last "/" of the given path, so
        /// "/Billing/PrintInvoice/123" gives "123". With no "/", LastIndexOf returns -1 and the
        /// whole string is used, and a null path throws into the catch. The response holds only the
        /// first invoice row, or null, alongside all product rows.
        /// </summary>
        public ActionResult getInvoiceDetails(string struripath)
        {
            if (HttpContext.Session.GetString("UserID") == null)
            { return Unauthorized(); }
            // Starts empty rather than "Error", but every path through the try either sets "Done"
            // or sets the exception message.
            string strError = string.Empty;
            List<object> lstInvoiceDetails = new List<object>();
            List<object> lstProductDetails = new List<object>();
            try
            {
                string invoiceID = struripath.Substring(struripath.LastIndexOf("/") + 1);
                InvoiceDetailsBL objinvoicedetails = new InvoiceDetailsBL(strDBConnection);
                lstInvoiceDetails = objinvoicedetails.getInvoiceDetailsFromOrderID(invoiceID);
                lstProductDetails = objinvoicedetails.getProductListFromOrderID(invoiceID);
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
            var res = new
            {
                strError,
                lstProductDetails,
                lstInvoiceDetails = (lstInvoiceDetails != null && lstInvoiceDetails.Count > 0) ? lstInvoiceDetails[0] : null
            };
            return Ok(res);
        }

        /// <summary>
        /// Error page with response caching turned off. The request ID is the current Activity ID
        /// when one exists, otherwise the ASP.NET Core request trace identifier.
        /// </summary>
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
