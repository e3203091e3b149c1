/*
 * Reads invoiced orders for listing and printing, joining each order with its customer and, where
 * one exists, the admin who billed it. Only orders that have an invoice number are returned, so
 * saved but unbilled orders stay out. Each public method returns a list of anonymous objects with
 * string values, or null with the message in strErrorMessage on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DAL_Details;

namespace eBilling_Details.Models
{
    public class InvoiceDetailsBL
    {
        public string strErrorMessage = string.Empty;

        private string strQuery = string.Empty;
        private string strConnectionString = string.Empty;
        public InvoiceDetailsBL(string ConnectionString)
        {
            strConnectionString = ConnectionString;
        }

        public List<object> getOwnInvoicelst(int intUserID)
        {
            // The own and other lists differ only in the fixed condition fragment; the user id
            // itself is always bound as a parameter.
            return getInvoicelst("w.invoice_by = @UserID", intUserID);
        }

        public List<object> getOtherInvoicelst(int intUserID)
        {
            return getInvoicelst("w.invoice_by <> @UserID", intUserID);
        }

        private List<object> getInvoicelst(string strCondition, int intUserID)
        {
            List<object> lstResult = new List<object>();
            try
            {
                strQuery = "select w.order_id,w.invoice_no,w.invoice_date,c.name,c.mobile,w.InvoiceAmount,a.fname";
                // The left join keeps invoices whose billing user has no admin row, leaving
                // billedby empty.
                strQuery += " from weldalia_weborder w join weldalia_customer c on c.id = w.customer_id left join weldalia_admin a on a.id = w.invoice_by";
                // Newest invoices come first.
                strQuery += " where w.invoice_no is not null and " + strCondition + " order by w.invoice_date desc";
                DataTable dt = new DataTable();
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddIntegerPara("@UserID", intUserID);
                    dt = objprocExec.GetTable();
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // The list date uses a two-digit year with seconds on a 12-hour clock, unlike
                    // the detail view below, which uses a four-digit year and drops the seconds.
                    lstResult.Add(new
                    {
                        order_id = dr["order_id"].ToString(),
                        invoice_no = dr["invoice_no"].ToString(),
                        invoice_date = Convert.ToDateTime(dr["invoice_date"]).ToString("dd/MM/yy hh:mm:ss tt"),
                        name = dr["name"].ToString(),
                        mobile = dr["mobile"].ToString(),
                        InvoiceAmount = dr["InvoiceAmount"].ToString(),
                        billedby = dr["fname"].ToString()
                    });
                }
                return lstResult;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        public List<object> getInvoiceDetailsFromOrderID(string strOrderID)
        {
            List<object> lstResult = new List<object>();
            try
            {
                // Selects every order column plus the customer and biller names; each matching row
                // is added to the result.
                strQuery = "select w.*,c.name,c.mobile,a.fname from weldalia_weborder w join weldalia_customer c on c.id = w.customer_id";
                strQuery += " left join weldalia_admin a on a.id = w.invoice_by where w.order_id = @strOrderID and w.invoice_no is not null";
                foreach (DataRow dr in getOrderTable(strQuery, strOrderID).Rows)
                {
                    // The payment split, coupon, discount and cashback columns are all passed on
                    // as text, exactly as stored.
                    lstResult.Add(new
                    {
                        order_id = dr["order_id"].ToString(),
                        invoice_no = dr["invoice_no"].ToString(),
                        invoice_date = Convert.ToDateTime(dr["invoice_date"]).ToString("dd/MM/yyyy hh:mm tt"),
                        name = dr["name"].ToString(),
                        mobile = dr["mobile"].ToString(),
                        payment_name = dr["payment_name"].ToString(),
                        card_amount = dr["card_amount"].ToString(),
                        cash_amount = dr["cash_amount"].ToString(),
                        paytm_amount = dr["paytm_amount"].ToString(),
                        online_amount = dr["online_amount"].ToString(),
                        NetAmount = dr["NetAmount"].ToString(),
                        cupon_code = dr["cupon_code"].ToString(),
                        discount_amount = dr["discount_amount"].ToString(),
                        cashback_amount = dr["cashback_amount"].ToString(),
                        InvoiceAmount = dr["InvoiceAmount"].ToString(),
                        billedby = dr["fname"].ToString()
                    });
                }
                return lstResult;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        public List<object> getProductListFromOrderID(string strOrderID)
        {
            List<object> lstResult = new List<object>();
            try
            {
                strQuery = "select p.ProductName,p.HsnCode,p.ProductCode,d.qty,d.net_amount";
                // Lines keep their insertion order through d.id.
                strQuery += " from weldalia_weborder_details d join weldalia_productdb p on p.id = d.product_id where d.order_id = @strOrderID order by d.id";
                foreach (DataRow dr in getOrderTable(strQuery, strOrderID).Rows)
                {
                    // rate is derived rather than stored: net_amount is divided by qty and rounded
                    // to two places, so 336.00 over 2 gives 168.00 and 100 over 3 gives 33.33. A
                    // qty of zero throws on the division, and the method returns null.
                    lstResult.Add(new
                    {
                        ProductName = dr["ProductName"].ToString(),
                        HsnCode = dr["HsnCode"].ToString(),
                        ProductCode = dr["ProductCode"].ToString(),
                        qty = dr["qty"].ToString(),
                        rate = Math.Round(Convert.ToDecimal(dr["net_amount"]) / Convert.ToInt32(dr["qty"]), 2),
                        net_amount = dr["net_amount"].ToString()
                    });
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
        /// Shared by the two order lookups; the order id is bound as a varchar of up to 200
        /// characters, and failures pass to the calling method.
        /// </summary>
        private DataTable getOrderTable(string strQueryText, string strOrderID)
        {
            using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQueryText, true, strConnectionString))
            {
                objprocExec.AddVarcharPara("@strOrderID", 200, strOrderID);
                return objprocExec.GetTable();
            }
        }
    }
}
