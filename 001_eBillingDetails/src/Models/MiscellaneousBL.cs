/*
 * Loads the lookup lists used by the order screens: membership plans, order statuses, delivery
 * slots and delivery staff. Every method runs fixed SQL through getTable and turns each row into
 * an object of strings. On failure it records the message in strErrorMessage and returns null,
 * while a query with no rows gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DAL_Details;

namespace eBilling_Details.Models
{
    public class MiscellaneousBL
    {
        public string strErrorMessage = string.Empty;

        private string strQuery = string.Empty;
        private string strConnectionString = string.Empty;
        public MiscellaneousBL(string ConnectionString)
        {
            strConnectionString = ConnectionString;
        }

        public List<dynamic> getMemberShipList()
        {
            List<dynamic> lstResult = new List<dynamic>();
            try
            {
                // Plans are listed cheapest first.
                strQuery = "select id,plan_name,plan_amount,validity_days,plan_details from weldalia_membership order by plan_amount";
                foreach (DataRow dr in getTable(strQuery, null).Rows)
                {
                    lstResult.Add(new { id = dr["id"].ToString(), plan_name = dr["plan_name"].ToString(), plan_amount = dr["plan_amount"].ToString(), validity_days = dr["validity_days"].ToString(), plan_details = dr["plan_details"].ToString() });
                }
                return lstResult;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        public List<object> getOrderStatusList(int intListID)
        {
            List<object> lstResult = new List<object>();
            try
            {
                // status_group acts as a lower bound, so a larger list id returns fewer statuses.
                // With ListID 2, statuses in group 2 and above are returned and those in group 1
                // are not.
                strQuery = "select id,status_name from weldalia_orderstatus where status_group >= @ListID order by id";
                foreach (DataRow dr in getTable(strQuery, intListID).Rows)
                {
                    lstResult.Add(new { id = dr["id"].ToString(), status_name = dr["status_name"].ToString() });
                }
                return lstResult;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        public List<object> getDelivarySlotList()
        {
            List<object> lstResult = new List<object>();
            try
            {
                strQuery = "select id,slot_name from weldalia_delivery_slot order by id";
                foreach (DataRow dr in getTable(strQuery, null).Rows)
                {
                    lstResult.Add(new { id = dr["id"].ToString(), slot_name = dr["slot_name"].ToString() });
                }
                return lstResult;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        public List<object> getDelivaryBoyList()
        {
            List<object> lstResult = new List<object>();
            try
            {
                // Sorted by name, unlike slots, which keep id order.
                strQuery = "select id,name,mobile from weldalia_delivery_boy order by name";
                foreach (DataRow dr in getTable(strQuery, null).Rows)
                {
                    lstResult.Add(new { id = dr["id"].ToString(), name = dr["name"].ToString(), mobile = dr["mobile"].ToString() });
                }
                return lstResult;
            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;
            }
        }

        private DataTable getTable(string strQueryText, int? intListID)
        {
            using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQueryText, true, strConnectionString))
            {
                if (intListID.HasValue)
                    objprocExec.AddIntegerPara("@ListID", intListID.Value);
                return objprocExec.GetTable();
            }
        }
    }
}
