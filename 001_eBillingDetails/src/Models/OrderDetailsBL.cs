/*
 * Reads and updates orders by calling stored procedures and parameterized SQL through
 * mySQLProcedureExecute. It turns each DataTable row into an anonymous object, or into a
 * CuponAmountDTLS, for the caller. Every method opens its own executor in a using block, so
 * nothing stays open between calls; the only state shared across calls is the connection string,
 * the strQuery text that inline-SQL methods overwrite, and strErrorMessage. Failures are caught
 * rather than thrown: list methods return null and bool methods false, while the coupon methods
 * and the totals overload of getProductListFromOrderID return whatever they built.
 * getOrderDetailsFromOrderID joins one order row with its product lines, their totals and the
 * customer's default address.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DAL_Details;

namespace eBilling_Details.Models
{
    public class OrderDetailsBL
    {
        /// <summary>
        /// Holds the message of the last caught exception; successful calls do not reset it, so it
        /// is meaningful only right after a null, false or partial result.
        /// </summary>
        public string strErrorMessage = string.Empty;

        /// <summary>
        /// Overwritten by each inline-SQL method just before it runs, so its value only matters
        /// during that call.
        /// </summary>
        private string strQuery = string.Empty;
        private string strConnectionString = string.Empty;
        public OrderDetailsBL(string ConnectionString)
        {
            strConnectionString = ConnectionString;
        }


        /// <summary>
        /// Runs sp_getOrderList_fromStatusID for one status and maps each row to string fields,
        /// with both timestamps formatted as dd/MM/yy hh:mm:ss tt (12-hour clock with AM/PM). No
        /// rows give an empty list; any exception, including a DBNull timestamp that
        /// Convert.ToDateTime cannot cast, gives null.
        /// </summary>
        public List<object> getOrderListFromStatusID(int intStatusID)
        {
            List<object> lstResult = new List<object>();
            try
            {

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_getOrderList_fromStatusID", false, strConnectionString))
                {
                    objprocExec.AddIntegerPara("intOrderStatusID", intStatusID);

                    dt = objprocExec.GetTable();
                }
                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        // ToString on a DBNull column yields an empty string, so missing text
                        // columns do not throw; only the two date conversions can.
                        var dataObjs = new { order_id = dr["order_id"].ToString(), customer_id = dr["customer_id"].ToString(), payment_name = dr["payment_name"].ToString(), name = dr["name"].ToString(), mobile = dr["mobile"].ToString(), NetAmount = dr["NetAmount"].ToString(), updated_at = Convert.ToDateTime(dr["updated_at"]).ToString("dd/MM/yy hh:mm:ss tt"), created_at = Convert.ToDateTime(dr["created_at"]).ToString("dd/MM/yy hh:mm:ss tt") };
                        lstResult.Add(dataObjs);
                    }
                }


                return lstResult;

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }

        /// <summary>
        /// Runs sp_getOrderCountdown_dtls with no parameters and returns each row's four counts as
        /// strings; an empty result gives an empty list and an exception gives null.
        /// </summary>
        public List<object> getOrderCountDownDetails()
        {
            List<object> lstResult = new List<object>();
            try
            {

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_getOrderCountdown_dtls", false, strConnectionString))
                {


                    dt = objprocExec.GetTable();
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        var dataObjs = new { neworder = dr["neworder"].ToString(), processorder = dr["processorder"].ToString(), dispatchorder = dr["dispatchorder"].ToString(), deliveredorder = dr["deliveredorder"].ToString() };
                        lstResult.Add(dataObjs);
                    }
                }



                return lstResult;

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }

        /// <summary>
        /// Sends all six filters as varchar(200) text through ToString, so numeric filters arrive
        /// as their decimal text. A null objSearch, or any filter that is a null reference, throws
        /// there and the method returns null. Rows are shaped exactly like those of
        /// getOrderListFromStatusID, so both lists can be rendered the same way.
        /// </summary>
        public List<object> getSearchOrderList(OrderSearch objSearch)
        {
            List<object> lstResult = new List<object>();
            try
            {

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_getSearch_OrderList", false, strConnectionString))
                {
                    objprocExec.AddVarcharPara("intOrderID", 200, objSearch.orderid.ToString());
                    objprocExec.AddVarcharPara("intOrderDate", 200, objSearch.orderdate.ToString());
                    objprocExec.AddVarcharPara("intOrderStatus", 200, objSearch.orderstatus.ToString());
                    objprocExec.AddVarcharPara("intCustomerID", 200, objSearch.custid.ToString());
                    objprocExec.AddVarcharPara("strCustomerName", 200, objSearch.custname.ToString());
                    objprocExec.AddVarcharPara("strCustomerMobile", 200, objSearch.custmobile.ToString());

                    dt = objprocExec.GetTable();
                }
                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        var dataObjs = new { order_id = dr["order_id"].ToString(), customer_id = dr["customer_id"].ToString(), payment_name = dr["payment_name"].ToString(), name = dr["name"].ToString(), mobile = dr["mobile"].ToString(), NetAmount = dr["NetAmount"].ToString(), updated_at = Convert.ToDateTime(dr["updated_at"]).ToString("dd/MM/yy hh:mm:ss tt"), created_at = Convert.ToDateTime(dr["created_at"]).ToString("dd/MM/yy hh:mm:ss tt") };
                        lstResult.Add(dataObjs);

                    }
                }

                return lstResult;

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }

        /// <summary>
        /// Passes the numeric order id to sp_remove_orderdetails as text; true only means the
        /// procedure ran without an exception, not that any row was removed.
        /// </summary>
        public bool RemoveOrderDetailsFromOrderID(long orderiddtls)
        {
            try
            {
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_remove_orderdetails", false, strConnectionString))
                {


                    objprocExec.AddVarcharPara("intOrderID", 200, orderiddtls.ToString());


                    objprocExec.RunActionQuery();

                }
                return true;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return false;

            }
        }

        /// <summary>
        /// Applies a coupon through sp_Cupon_Applydetails and reads its reply from the
        /// strOutPutDTLS output parameter, which can only be read after RunActionQuery. Never
        /// returns null: on any exception the partly filled CuponAmountDTLS is returned and
        /// strErrorMessage holds the cause.
        /// </summary>
        public CuponAmountDTLS UpdateCuponDetails(string strcupondtls,string strorderid)
        {
            CuponAmountDTLS ObjCupon = new CuponAmountDTLS();
            string outputvalue = string.Empty;
            try
            {


                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_Cupon_Applydetails", false, strConnectionString))
                {


                    objprocExec.AddVarcharPara("strOrderID", 200, strorderid.ToString());
                    objprocExec.AddVarcharPara("strCuponDTLS", 200, strcupondtls.ToString());
                    objprocExec.AddNVarcharPara("strOutPutDTLS", 500, "", QueryParameterDirection.Output);
                    objprocExec.RunActionQuery();

                    outputvalue = (string)objprocExec.GetReturnParaValue("strOutPutDTLS");

                    // Any reply containing ERROR takes this branch; the ERROR: prefix is stripped
                    // and the remaining text becomes the error message.
                    if (outputvalue.Contains("ERROR"))
                    {
                        ObjCupon.errormsgdetails = outputvalue.Replace("ERROR:", "").Trim();
                    }
                    else
                    {
                        ObjCupon.sucessmsgdetails = outputvalue.Replace("SUCCESS:", "").Trim();
                        // A success reply is expected as message;cashback;discount, e.g. SUCCESS:
                        // Applied;50;20 gives message Applied, cashback 50 and discount 20. Fewer
                        // than three parts or a non-integer amount throws and is caught, leaving
                        // only the fields assigned so far.
                        string[] spltamoutdtls = ObjCupon.sucessmsgdetails.Trim().Split(new string[] { ";" }, StringSplitOptions.None);
                        ObjCupon.sucessmsgdetails= spltamoutdtls[0];
                        ObjCupon.cashbackamount = Convert.ToInt32(spltamoutdtls[1]);
                        ObjCupon.discountamount = Convert.ToInt32(spltamoutdtls[2]);

                    }

                }
                
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                
            }
            return ObjCupon;
        }

        /// <summary>
        /// Reads the coupon already applied to an order from the output parameter of
        /// sp_Cupon_DetailsfrmOrder. A NOTFOUND reply returns an empty CuponAmountDTLS, and
        /// exceptions are caught the same way as in UpdateCuponDetails.
        /// </summary>
        public CuponAmountDTLS GetCuponDetails(string strorderid)
        {
            CuponAmountDTLS ObjCupon = new CuponAmountDTLS();
            string outputvalue = string.Empty;
            try
            {


                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_Cupon_DetailsfrmOrder", false, strConnectionString))
                {


                    objprocExec.AddVarcharPara("strOrderID", 200, strorderid.ToString());
                    objprocExec.AddNVarcharPara("strOutPutDTLS", 500, "", QueryParameterDirection.Output);
                    objprocExec.RunActionQuery();

                    outputvalue = (string)objprocExec.GetReturnParaValue("strOutPutDTLS");

                  

                    if (outputvalue.Contains("NOTFOUND"))
                    {

                    }
                    else
                    {
                        // Same layout as the apply reply plus a fourth part,
                        // message;cashback;discount;coupon, and that fourth part fills cupondtls.
                        ObjCupon.sucessmsgdetails = outputvalue.Replace("SUCCESS:", "").Trim();
                        string[] spltamoutdtls = ObjCupon.sucessmsgdetails.Trim().Split(new string[] { ";" }, StringSplitOptions.None);
                        ObjCupon.sucessmsgdetails = spltamoutdtls[0];
                        ObjCupon.cashbackamount = Convert.ToInt32(spltamoutdtls[1]);
                        ObjCupon.discountamount = Convert.ToInt32(spltamoutdtls[2]);
                        ObjCupon.cupondtls = spltamoutdtls[3];


                    }

                }

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;

            }
            return ObjCupon;
        }

        /// <summary>
        /// Uses parameterized inline SQL, marked by passing true to mySQLProcedureExecute where
        /// procedure calls pass false. The query joins order lines to products on product_id.
        /// </summary>
        public List<object> getProductListFromOrderID(string strOrderID)
        {
            List<object> lstResult = new List<object>();
            try
            {
                strQuery = "select t2.ProductName,HsnCode,ProductCode,qty,net_amount from weldalia_weborder_details t1, weldalia_productdb t2";
                strQuery += " where t1.product_id = t2.id and order_id = @strOrderID;";

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddVarcharPara("@strOrderID", 200, strOrderID.ToString());
                    dt = objprocExec.GetTable();
                }
                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        // rate is the unit price, net_amount / qty rounded to two places with
                        // Math.Round's default banker's rounding; e.g. 100 over 3 gives 33.33. A
                        // qty of 0 throws DivideByZeroException and the whole call returns null.
                        var dataObjs = new
                        {
                            ProductName = dr["ProductName"].ToString(),
                            HsnCode = dr["HsnCode"].ToString(),
                            ProductCode = dr["ProductCode"].ToString(),
                            net_amount = dr["net_amount"].ToString(),
                            qty = dr["qty"].ToString(),
                            rate = Math.Round(Convert.ToDecimal(dr["net_amount"]) / Convert.ToInt32(dr["qty"]), 2)
                        };
                        lstResult.Add(dataObjs);

                    }
                }

                return lstResult;

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }

        /// <summary>
        /// Builds the full view of an order from sp_getOrder_Details. Each row gets its product
        /// lines, totals and customer block, so every row costs one extra product query and one
        /// address lookup.
        /// </summary>
        public List<object> getOrderDetailsFromOrderID(string strOrderID)
        {
            List<object> lstResult = new List<object>();
            try
            {

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_getOrder_Details", false, strConnectionString))
                {
                    objprocExec.AddVarcharPara("strOrderID", 200, strOrderID.ToString());
                    dt = objprocExec.GetTable();
                }
                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        // Declared without a value because the out argument of
                        // getProductListFromOrderID assigns it. orderTotaldetails must stay after
                        // productdetails in the initializer below, because members are evaluated
                        // in order and C# rejects reading it before that call.
                        OrderTotalVal objOrderTotal;

                        // balamount is 0 only when payment_code is TXN_SUCCESS; otherwise the full
                        // InvoiceAmount is shown as outstanding. order_date uses dashes, unlike
                        // the slash format of the order lists.
                        var dataObjs = new
                        {
                            order_id = strOrderID,
                            order_status = dr["status_name"].ToString(),
                            orderamount = dr["InvoiceAmount"].ToString(),
                            net_amt = dr["NetAmount"].ToString(),
                            balamount = dr["payment_code"].ToString().Equals("TXN_SUCCESS") ? "0" : dr["InvoiceAmount"].ToString(),
                            paymentname = dr["payment_name"].ToString(),
                            orderpaymentid = dr["paymentid"].ToString(),
                            productdetails = getProductListFromOrderID(strOrderID, out objOrderTotal),
                            orderTotaldetails = objOrderTotal,
                            delivery_date = dr["delivery_date"].ToString(),
                            CustomerDetails = getCustomerDetails(dr),
                            order_date = Convert.ToDateTime(dr["created_at"]).ToString("dd-MM-yy hh:mm:ss tt")
                        };
                        lstResult.Add(dataObjs);

                    }
                }

                return lstResult;

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }

        /// <summary>
        /// Takes name, mobile and customer_id from the order row itself, and asks a new
        /// CustomerDetailsBL on the same connection string for the default delivery address. That
        /// object's own error message is not passed back.
        /// </summary>
        private object getCustomerDetails(DataRow drCustomer)
        {
            CustomerDetailsBL objCustBL = new CustomerDetailsBL(strConnectionString);
            string strDefaultAdd = objCustBL.getCustomerDefaultDeliveryAddress(drCustomer["customer_id"].ToString());
            var dataObjs = new { CustomerName = drCustomer["name"].ToString(), CustomerMobile = drCustomer["mobile"].ToString(), CustomerID = drCustomer["customer_id"].ToString(), DefaultAddress = strDefaultAdd };
            return dataObjs;
        }

        /// <summary>
        /// Same query as the single-argument overload plus the tax columns, and it also totals the
        /// lines into objOrderTotal. Unlike the other list methods it never returns null: after an
        /// exception it returns the rows and totals gathered before the failure, with
        /// strErrorMessage set.
        /// </summary>
        public List<object> getProductListFromOrderID(string strOrderID, out OrderTotalVal objOrderTotal)
        {
            List<object> lstResult = new List<object>();
            OrderTotalVal objOrderValue = new OrderTotalVal();
            try
            {
                strQuery = "select t2.ProductName,HsnCode,ProductCode,qty,net_amount,BaseValue,CgstAmount,SgstAmount ";
                strQuery += "from weldalia_weborder_details t1, weldalia_productdb t2";
                strQuery += " where t1.product_id = t2.id and order_id = @strOrderID;";

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddVarcharPara("@strOrderID", 200, strOrderID.ToString());
                    dt = objprocExec.GetTable();
                }
                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        var dataObjs = new
                        {
                            ProductName = dr["ProductName"].ToString(),
                            HsnCode = dr["HsnCode"].ToString(),
                            ProductCode = dr["ProductCode"].ToString(),
                            net_amount = Convert.ToDecimal(dr["net_amount"]),
                            qty = dr["qty"].ToString(),
                            BaseValue = dr["BaseValue"].ToString(),
                            CgstAmount = dr["CgstAmount"].ToString(),
                            SgstAmount = dr["SgstAmount"].ToString(),
                            rate = Math.Round(Convert.ToDecimal(dr["net_amount"]) / Convert.ToInt32(dr["qty"]), 2)
                        };
                        lstResult.Add(dataObjs);
                        // Running totals over all lines; e.g. lines with qty 2 and 3 give qty 5.
                        // baseprice, cgstamt, sgstamt and amountdtls sum their matching decimal
                        // columns the same way.
                        objOrderValue.qty += Convert.ToInt32(dr["qty"]);
                        objOrderValue.baseprice += Convert.ToDecimal(dr["BaseValue"]);
                        objOrderValue.cgstamt += Convert.ToDecimal(dr["CgstAmount"]);
                        objOrderValue.sgstamt += Convert.ToDecimal(dr["SgstAmount"]);
                        objOrderValue.amountdtls += Convert.ToDecimal(dr["net_amount"]);
                    }
                }

                
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                
            }
            // Assigned after the try so the out parameter is set on every path, including after a
            // caught exception.
            objOrderTotal = objOrderValue;
            return lstResult;
        }
    }
}
