/*
 * Reads and writes customers and their delivery addresses through mySQLProcedureExecute. Every
 * query is parameterised SQL text except the address insert, which calls a stored procedure. Each
 * public method catches its own exceptions, stores the message in strErrorMessage and returns
 * false, null or an empty string, so callers check the return value before reading the message.
 * Rows come back as lists of anonymous objects whose values are all strings, and address rows also
 * carry a ready-made HTML block from getAddressDetails. strQuery is rebuilt at the start of each
 * query, so it only ever holds the text of the last call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DAL_Details;

namespace eBilling_Details.Models
{
    public class CustomerDetailsBL
    {
        /// <summary>
        /// Holds the message of the latest failure on this instance; a later success does not clear
        /// it.
        /// </summary>
        public string strErrorMessage = string.Empty;

        private string strQuery = string.Empty;
        private string strConnectionString = string.Empty;
        public CustomerDetailsBL(string ConnectionString)
        {
            strConnectionString = ConnectionString;
        }

        public bool AddCustomerDTLS(string strName, string strMobile)
        {
            try
            {
                // Name and mobile go in as parameters sized 150 and 20 characters, the same sizes
                // the lookups below use.
                strQuery = "insert into weldalia_customer (name,mobile) values (@Name,@Mobile)";
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddVarcharPara("@Name", 150, strName);
                    objprocExec.AddVarcharPara("@Mobile", 20, strMobile);
                    // The affected row count is ignored; reaching the return only means the insert
                    // did not throw.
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

        public List<object> getCustomerlst(string strName, string strMobile)
        {
            try
            {
                strQuery = "select id,name,mobile from weldalia_customer";
                // Both filters are substring matches, so an empty value matches every non-null
                // column. For example, name "" and mobile "4567" returns every customer whose
                // mobile contains 4567, sorted by name.
                strQuery += " where name like concat('%',@Name,'%') and mobile like concat('%',@Mobile,'%') order by name";
                DataTable dt = new DataTable();
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddVarcharPara("@Name", 150, strName);
                    objprocExec.AddVarcharPara("@Mobile", 20, strMobile);
                    dt = objprocExec.GetTable();
                }
                // A search with no matches gives an empty list, while a database failure gives
                // null.
                return getCustomerRows(dt);
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        public List<object> getCustomerdtls(int intCustomerID)
        {
            try
            {
                strQuery = "select id,name,mobile from weldalia_customer where id = @CustomerID";
                DataTable dt = new DataTable();
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddIntegerPara("@CustomerID", intCustomerID);
                    dt = objprocExec.GetTable();
                }
                // Reuses the search row shape, so the caller gets a list of every row with that
                // id, empty when there are none.
                return getCustomerRows(dt);
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        public bool InsertCustomerAddressDetails(CustomerAddress objAddress)
        {
            try
            {
                // False as the second argument marks the string as a procedure name; its parameter
                // names carry no @ prefix, unlike the text queries in this class.
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute("sp_InsertCustomerAddress_dtls", false, strConnectionString))
                {
                    objprocExec.AddVarcharPara("strAddressID", 20, objAddress.addressid);
                    objprocExec.AddVarcharPara("strCustomerID", 20, objAddress.customerid);
                    objprocExec.AddVarcharPara("strName", 150, objAddress.custname);
                    objprocExec.AddVarcharPara("strMobile", 20, objAddress.custmobile);
                    objprocExec.AddVarcharPara("strHouseNo", 100, objAddress.custhouseno);
                    objprocExec.AddVarcharPara("strLocality", 200, objAddress.custlocality);
                    objprocExec.AddVarcharPara("strLandmark", 200, objAddress.custlandmark);
                    objprocExec.AddVarcharPara("strCity", 100, objAddress.custcity);
                    objprocExec.AddVarcharPara("strState", 100, objAddress.custstate);
                    objprocExec.AddVarcharPara("strPin", 10, objAddress.custpin);
                    objprocExec.AddVarcharPara("strAddressType", 20, objAddress.custaddresstype);
                    // The default flag is sent as text of at most five characters, exactly as
                    // received.
                    objprocExec.AddVarcharPara("strIsDefault", 5, objAddress.custisdefault);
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

        public List<dynamic> getCustomerAddressList(string strCustomerID)
        {
            List<dynamic> lstResult = new List<dynamic>();
            try
            {
                // Passing false returns every address of the customer, ordered by id.
                foreach (DataRow dr in getAddressTable(strCustomerID, false).Rows)
                {
                    // Each row becomes an object of strings: is_default turns into Yes or No,
                    // address_type is copied into both custaddresstype and typedtls, and
                    // addressdtls holds the HTML block. A null is_default cannot convert to a
                    // boolean, so such a row sends the whole call to the catch, which returns
                    // null.
                    lstResult.Add(new
                    {
                        addressid = dr["id"].ToString(),
                        customerid = dr["customer_id"].ToString(),
                        custname = dr["cust_name"].ToString(),
                        custmobile = dr["cust_mobile"].ToString(),
                        custhouseno = dr["house_no"].ToString(),
                        custlocality = dr["locality"].ToString(),
                        custlandmark = dr["landmark"].ToString(),
                        custcity = dr["city"].ToString(),
                        custstate = dr["state"].ToString(),
                        custpin = dr["pin"].ToString(),
                        custaddresstype = dr["address_type"].ToString(),
                        custisdefault = Convert.ToBoolean(dr["is_default"]) ? "Yes" : "No",
                        typedtls = dr["address_type"].ToString(),
                        addressdtls = getAddressDetails(dr)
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

        public bool UpdateCustomerAddressSetDefault(string strCustomerID, string strAddressID)
        {
            try
            {
                // One statement rewrites every address of the customer, because the comparison id
                // = @AddressID yields 1 only for the chosen row. For addresses 11, 12 and 13 with
                // AddressID 12, the flags become 0, 1 and 0; an id that does not belong to the
                // customer clears all three.
                strQuery = "update weldalia_customer_address set is_default = (id = @AddressID) where customer_id = @CustomerID";
                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddVarcharPara("@AddressID", 20, strAddressID);
                    objprocExec.AddVarcharPara("@CustomerID", 20, strCustomerID);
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

        public string getCustomerDefaultDeliveryAddress(string strCustomerID)
        {
            try
            {
                DataTable dt = getAddressTable(strCustomerID, true);
                // If several addresses are flagged, only the first default by id is used; a
                // customer with no default address gets an empty string, the same value returned
                // on failure.
                return dt.Rows.Count > 0 ? getAddressDetails(dt.Rows[0]) : string.Empty;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Turns each id, name and mobile row into an object of strings for JSON output.
        /// </summary>
        private List<object> getCustomerRows(DataTable dt)
        {
            List<object> lstResult = new List<object>();
            foreach (DataRow dr in dt.Rows)
            {
                lstResult.Add(new { id = dr["id"].ToString(), name = dr["name"].ToString(), mobile = dr["mobile"].ToString() });
            }
            return lstResult;
        }

        /// <summary>
        /// Has no catch of its own; a failure surfaces in the public caller, which records it.
        /// </summary>
        private DataTable getAddressTable(string strCustomerID, bool blnDefaultOnly)
        {
            strQuery = "select * from weldalia_customer_address where customer_id = @CustomerID";
            if (blnDefaultOnly)
                strQuery += " and is_default = 1";
            // The ordering is appended only to the command text, so strQuery keeps just the
            // filter.
            using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery + " order by id", true, strConnectionString))
            {
                objprocExec.AddVarcharPara("@CustomerID", 20, strCustomerID);
                return objprocExec.GetTable();
            }
        }

        private string getAddressDetails(DataRow dr)
        {
            // Builds the bold name with the mobile in brackets, then house and locality, an
            // optional landmark line, and finally city, state and pin, with lines split by <br>.
            // For example, name N, mobile M, house H, locality L, no landmark, city C, state S and
            // pin P give <b>N</b> (M)<br>H, L<br>C, S - P.
            return "<b>" + dr["cust_name"].ToString() + "</b> (" + dr["cust_mobile"].ToString() + ")<br>"
                + dr["house_no"].ToString() + ", " + dr["locality"].ToString() + "<br>"
                + (string.IsNullOrEmpty(dr["landmark"].ToString()) ? "" : dr["landmark"].ToString() + "<br>")
                + dr["city"].ToString() + ", " + dr["state"].ToString() + " - " + dr["pin"].ToString();
        }
    }

    /// <summary>
    /// Carries one address as posted into InsertCustomerAddressDetails; every field is a string,
    /// including the ids and the default flag, and each is sent as a sized varchar.
    /// </summary>
    public class CustomerAddress
    {
        public string addressid { get; set; }
        public string customerid { get; set; }
        public string custname { get; set; }
        public string custmobile { get; set; }
        public string custhouseno { get; set; }
        public string custlocality { get; set; }
        public string custlandmark { get; set; }
        public string custcity { get; set; }
        public string custstate { get; set; }
        public string custpin { get; set; }
        public string custaddresstype { get; set; }
        public string custisdefault { get; set; }
    }
}
