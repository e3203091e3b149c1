/*
 * Loads products and cart lines, and drives cart, stock and invoice updates through stored
 * procedures on mySQLProcedureExecute. Both public getProductlst overloads fetch a DataTable and
 * hand it to the private overload, which shapes each row and calls getProdDetails for an HTML
 * description. Errors are caught in each method and reported through strErrorMessage with a null
 * or false result. AddProductToCartDetails appends to that message, while the other methods
 * replace it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DAL_Details;

namespace eBilling_Details.Models
{
    public class ProductDetailsBL
    {
        public string strErrorMessage = string.Empty;

        private string strQuery = string.Empty;
        private string strConnectionString = string.Empty;
        public ProductDetailsBL(string ConnectionString)
        {
            strConnectionString = ConnectionString;
        }

        /// <summary>
        /// Shapes product rows for display, with Qty always set to 1. PseudoStock is the only
        /// converted column, so a DBNull there throws and the method returns null. A missing or
        /// empty table gives an empty list.
        /// </summary>
        private List<object> getProductlst(DataTable dt)
        {
            List<object> lstResult = new List<object>();
            try
            {



                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        var dataObjs = new
                        {
                            id = dr["id"].ToString(),
                            ProductName = dr["ProductName"].ToString(),
                            ProductCode = dr["ProductCode"].ToString(),
                            HsnCode = dr["HsnCode"].ToString(),
                            PseudoStock = Convert.ToInt32(dr["PseudoStock"]),
                            ProductMrp = dr["ProductMrp"].ToString(),
                            ProductOfferprice = dr["ProductOfferprice"].ToString(),
                            ProductClubprice = dr["ProductClubprice"].ToString(),
                            CategoryName = dr["CategoryName"].ToString(),
                            SubcategoryL1Name = dr["SubcategoryL1Name"].ToString(),
                            unit_name = dr["unit_name"].ToString(),
                            packing_name = dr["packing_name"].ToString(),
                            colourName = dr["colourName"].ToString(),
                            BrandName = dr["BrandName"].ToString(),
                            IndividualLimit = dr["IndividualLimit"].ToString(),
                            Qty = 1,
                            Description = getProdDetails(dr)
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
        /// A database error is caught here and a mapping error inside the private overload, so
        /// either way the caller gets null with strErrorMessage set.
        /// </summary>
        public List<object> getProductlst(string strProdCode)
        {
            try
            {

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_getProduct_dtls", false, strConnectionString))
                {
                    objprocExec.AddVarcharPara("strProductCode", 200, strProdCode.ToString());


                    dt = objprocExec.GetTable();
                }
                return getProductlst(dt);

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }
        
        public List<object> getProductlst()
        {
            try
            {

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_getAllProduct_lst", false, strConnectionString))
                {

                    dt = objprocExec.GetTable();
                }
                // Same path as the code-filtered overload, but from sp_getAllProduct_lst with no
                // parameter.
                return getProductlst(dt);

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }

        /// <summary>
        /// Builds an HTML fragment with a bold label for each non-empty column. For example, a
        /// product with only a name and a brand gives &lt;b&gt;Product:&lt;/b&gt; X;
        /// &lt;br&gt;&lt;b&gt;Brand:&lt;/b&gt; Y; with the line break only after the product name.
        /// DBNull columns become empty strings and are skipped, while a missing column throws and
        /// is caught by the calling list method.
        /// </summary>
        public string getProdDetails(DataRow dr)
        {
            StringBuilder strProdDetails = new StringBuilder();
            if (!string.IsNullOrEmpty(dr["ProductName"].ToString()))
                strProdDetails.Append("<b>Product:</b> " + dr["ProductName"].ToString() + "; <br>");
            if (!string.IsNullOrEmpty(dr["CategoryName"].ToString()))
                strProdDetails.Append("<b>Cat:</b> " + dr["CategoryName"].ToString() + "; ");
            if (!string.IsNullOrEmpty(dr["SubcategoryL1Name"].ToString()))
                strProdDetails.Append("<b>Sub-Cat:</b> " + dr["SubcategoryL1Name"].ToString() + "; ");
            if (!string.IsNullOrEmpty(dr["BrandName"].ToString()))
                strProdDetails.Append("<b>Brand:</b> " + dr["BrandName"].ToString() + "; ");
            if (!string.IsNullOrEmpty(dr["unit_name"].ToString()))
                strProdDetails.Append("<b>Unit:</b> " + dr["unit_name"].ToString() + "; ");
            if (!string.IsNullOrEmpty(dr["packing_name"].ToString()))
                strProdDetails.Append("<b>Pack:</b> " + dr["packing_name"].ToString() + "; ");
            if (!string.IsNullOrEmpty(dr["colourName"].ToString()))
                strProdDetails.Append("<b>Color:</b> " + dr["colourName"].ToString() + "; ");
            if (!string.IsNullOrEmpty(dr["IndividualLimit"].ToString()))
                strProdDetails.Append("<b>Limit:</b> " + dr["IndividualLimit"].ToString() + "; ");
            return strProdDetails.ToString();
        }

        /// <summary>
        /// Adds one product and quantity to an order's cart through sp_AddtoCart_OneProduct_main,
        /// sending the product, quantity and user ids as big integers and the customer and order
        /// ids as text. strErrorMessage grows across calls on one instance, with a Complete or
        /// Error entry per call. A Complete entry also carries the executor's strErrorMSG.
        /// </summary>
        public bool AddProductToCartDetails(int prodid, long customerID, int qtydtls, long OrderID,int intUserID)
        {
            try
            {
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_AddtoCart_OneProduct_main", false, strConnectionString))
                {

                    objprocExec.AddBigIntegerPara("intProductID", prodid);
                    objprocExec.AddVarcharPara("intCustomerID", 200, customerID.ToString());
                    objprocExec.AddVarcharPara("intOrderID", 200, OrderID.ToString());
                    objprocExec.AddBigIntegerPara("intQty", qtydtls);
                    objprocExec.AddBigIntegerPara("intUserID", intUserID);
                    objprocExec.RunActionQuery();
                    strErrorMessage += " Complete; " + objprocExec.strErrorMSG;
                }
                return true;
            }
            catch (Exception ex)
            {
                strErrorMessage += " Error:" + ex.Message;
                return false;

            }
        }

        /// <summary>
        /// Returns an order's cart lines as ProductAddCardEL objects, taken from the first table of
        /// the procedure's DataSet. Rate is net_amount / qty rounded to two places, so a zero qty
        /// throws and the method returns null. Price, CGST, SGST and IGST come straight from the
        /// base and tax columns, and Amount is the line's net_amount.
        /// </summary>
        public List<ProductAddCardEL> getProductDetails(long OrderID)
        {

            List<ProductAddCardEL> lstResult = new List<ProductAddCardEL>();
            try
            {

                DataSet ds = new DataSet();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_getCartDetails_fromOrderID", false, strConnectionString))
                {
                    objprocExec.AddVarcharPara("intOrderID", 200, OrderID.ToString());
                    ds = objprocExec.GetDataSet();
                }
                if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    DataTable dtTax = ds.Tables[1];
                    if (dt != null && dt.Rows.Count > 0)
                    {

                        foreach (DataRow dr in dt.Rows)
                        {
                            ProductAddCardEL objProd = new ProductAddCardEL();
                            objProd.id = Convert.ToInt32(dr["product_id"]);
                            objProd.ProductName = dr["ProductName"].ToString();
                            objProd.prodcode = dr["ProductCode"].ToString();
                            objProd.Qty = Convert.ToInt32(dr["qty"]);
                            objProd.Rate = Math.Round( Convert.ToDecimal(dr["net_amount"]) / objProd.Qty,2);
                            objProd.Price = Convert.ToDecimal(dr["BaseValue"]);
                            objProd.CGST = Convert.ToDecimal(dr["CgstAmount"]);
                            objProd.SGST = Convert.ToDecimal(dr["SgstAmount"]);
                            objProd.IGST = Convert.ToDecimal(dr["IgstAmount"]);
                            objProd.Amount = Convert.ToDecimal(dr["net_amount"]);
                           
                            lstResult.Add(objProd);
                        }
                        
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
        /// Passes the product id, quantity, order id and intRemoved value unchanged to
        /// sp_UpdatePsudoProductStock, where the stock arithmetic happens. true only means the
        /// procedure ran without an exception.
        /// </summary>
        public bool UpdatePsudoProductStock(int prodid, int qtydtls,long OrderID,int intRemoved)
        {
            try
            {
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_UpdatePsudoProductStock", false, strConnectionString))
                {


                    objprocExec.AddBigIntegerPara("intProductID", prodid);
                    objprocExec.AddBigIntegerPara("intQty", qtydtls);
                    objprocExec.AddVarcharPara("intOrderID", 200,OrderID.ToString());
                    objprocExec.AddBigIntegerPara("intRemoved", intRemoved);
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
        /// Sends the four payment amounts of PaymentPath, the user id and the order id to
        /// sp_generateInvoice_details_main in one call. The amounts go as big integer parameters,
        /// and true only means no exception was raised.
        /// </summary>
        public bool GenerateInvoiceDetails(PaymentPath objPayment,int UserID)
        {
            try
            {


                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_generateInvoice_details_main", false, strConnectionString))
                {

                    objprocExec.AddBigIntegerPara("intCardAmount", objPayment.card);
                    objprocExec.AddBigIntegerPara("intCashAmount", objPayment.cash);
                    objprocExec.AddBigIntegerPara("intPaytemAmount", objPayment.paytm);
                    objprocExec.AddBigIntegerPara("intOnlineAmount", objPayment.online);
                    objprocExec.AddBigIntegerPara("intUserID", UserID);
                    objprocExec.AddVarcharPara("intOrderID", 200, objPayment.orderiddtls.ToString());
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

      

    }
}
