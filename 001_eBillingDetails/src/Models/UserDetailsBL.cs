/*
 * Checks admin logins against the database and holds small shared helpers for rounding, date text
 * and email checks. UserDetailsBL keeps the connection string and reports failures through
 * strErrorMessage; CommonBL has no state.
 */
using System;
using System.Data;
using System.Linq;
using DAL_Details;
namespace eBilling_Details.Models
{
    public class UserDetailsBL
    {
        public string strErrorMessage = string.Empty;

        private string strQuery = string.Empty;
        private string strConnectionString = string.Empty;
        public UserDetailsBL(string ConnectionString)
        {
            strConnectionString = ConnectionString;
        }

        /// <summary>
        /// Matches the user name and compares the stored upass with MySQL's 256-bit SHA2 of the
        /// given password inside the query. No match returns an empty UserDetailsEL rather than
        /// null, so callers must check its fields; null means an exception occurred. If several
        /// rows match, the last row's values remain.
        /// </summary>
        public UserDetailsEL getUserLoginDetails(string strUserName, string strUserPWD, string strSessionID, string strIPAddress01, string strIPAddress02)
        {
            UserDetailsEL objUser = new UserDetailsEL();
            try
            {
                strQuery = "select t1.id,uname,email,fname,adm_stat,t2.id as RoleID,designation_title";
                strQuery += " from weldalia_admin t1,weldalia_designation t2";
                strQuery += " where t1.adm_type=t2.id and t1.uname = @UserName and t1.upass = SHA2(@UserPWD, 256)";

                DataTable dt = new DataTable();

                using (mySQLProcedureExecute objprocExec = new mySQLProcedureExecute(strQuery, true, strConnectionString))
                {
                    objprocExec.AddVarcharPara("@UserName", 150, strUserName);
                    objprocExec.AddVarcharPara("@UserPWD", 150, strUserPWD);
                    dt = objprocExec.GetTable();
                }
                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        objUser.id = Convert.ToInt32(dr["id"]);
                        objUser.namedtls = dr["fname"].ToString();
                        objUser.RoleID = Convert.ToInt32(dr["RoleID"]);
                        objUser.Rolename = dr["designation_title"].ToString();
                        objUser.IsActive = Convert.ToBoolean(dr["adm_stat"]);

                    }
                }


                return objUser;

            }
            catch (Exception ex)
            {
                strErrorMessage = ex.Message;
                return null;

            }
        }
    }
    public class CommonBL
    {
        /// <summary>
        /// Rounds to a whole number, with midpoints going away from zero, and reports the size of
        /// the adjustment in roundOfVal. For example, 10.50 gives 11 with 0.50, and 10.49 gives 10
        /// with 0.49. roundOfVal is never negative, because the smaller value is always subtracted
        /// from the larger.
        /// </summary>
        public decimal GetRoundOfValue(decimal Val,out decimal roundOfVal)
        {
            decimal ResultValAsPerServer = 0.00M;
            decimal roundOfValue = 0.00M;
            if (decimal.TryParse(Val.ToString(), out ResultValAsPerServer))
            {
                ResultValAsPerServer = Math.Round(ResultValAsPerServer, MidpointRounding.AwayFromZero);
                if(ResultValAsPerServer> Val)
                roundOfValue = ResultValAsPerServer - Val;
                else
                    roundOfValue = Val- ResultValAsPerServer;
            }
            roundOfVal = roundOfValue;
            return ResultValAsPerServer;
        }

        /// <summary>
        /// Turns dd/MM/yyyy text into yyyy-MM-dd by reversing the three slash-separated parts. Null
        /// input, or input with fewer than three parts, throws inside the try, and the input comes
        /// back unchanged.
        /// </summary>
        public string setDateFormatAsperServer(string strInputDate)
        {
            string strRtnval = strInputDate;

            try
            {
                string[] Splitedstr= strInputDate.Split('/');
                strRtnval = Splitedstr[2] + "-" + Splitedstr[1] + "-" + Splitedstr[0];
            }
            catch (Exception)
            {
             

            }
            return strRtnval;
        }

        /// <summary>
        /// Case-insensitive match of the whole string, anchored by \A and \Z: dot-separated local
        /// atoms, an @, then one or more dot-terminated labels and a final label, so a host with no
        /// dot fails. A null argument makes Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public static bool isValiedEmail(string emailString)
        {
            bool rtnValue = System.Text.RegularExpressions.Regex.IsMatch(emailString, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return rtnValue;
        }
    }
}
