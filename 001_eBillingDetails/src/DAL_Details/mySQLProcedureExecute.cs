/*
 * Wraps one MySqlCommand bound to its own connection and run either as plain SQL text or as a
 * stored procedure. Callers build it in a using block, add parameters, then run GetTable,
 * GetDataSet or RunActionQuery, and may read output parameters before disposal. Any failure stores
 * its message in strErrorMSG and is rethrown, so callers still see the exception.
 */
using System;
using System.Data;
using MySqlConnector;

namespace DAL_Details
{
    public class mySQLProcedureExecute : IDisposable
    {
        public string strErrorMSG = string.Empty;

        private readonly MySqlConnection objConnection;
        private readonly MySqlCommand objCommand;

        public mySQLProcedureExecute(string procedureOrQuery, bool isQueryText, string connectionString)
        {
            objConnection = new MySqlConnection(connectionString);
            objCommand = new MySqlCommand(procedureOrQuery, objConnection);
            // The flag decides how the same string is read: true sends it as SQL text, false as a
            // procedure name.
            objCommand.CommandType = isQueryText ? CommandType.Text : CommandType.StoredProcedure;
        }

        public void AddIntegerPara(string strName, int intValue)
        {
            objCommand.Parameters.Add(strName, MySqlDbType.Int32).Value = intValue;
        }

        public void AddBigIntegerPara(string strName, long lngValue)
        {
            objCommand.Parameters.Add(strName, MySqlDbType.Int64).Value = lngValue;
        }

        public void AddVarcharPara(string strName, int intSize, string strValue)
        {
            objCommand.Parameters.Add(strName, MySqlDbType.VarChar, intSize).Value = strValue;
        }

        public void AddNVarcharPara(string strName, int intSize, string strValue, QueryParameterDirection objDirection)
        {
            MySqlParameter objPara = objCommand.Parameters.Add(strName, MySqlDbType.VarChar, intSize);
            objPara.Value = strValue;
            // Any direction other than Output is treated as Input.
            objPara.Direction = objDirection == QueryParameterDirection.Output ? ParameterDirection.Output : ParameterDirection.Input;
        }

        public DataTable GetTable()
        {
            DataSet ds = GetDataSet();
            // A command that returns no result set yields an empty table rather than null.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        public DataSet GetDataSet()
        {
            DataSet ds = new DataSet();
            try
            {
                using (MySqlDataAdapter objAdapter = new MySqlDataAdapter(objCommand))
                {
                    // The connection is not opened here; the adapter opens it and closes it again
                    // around the fill.
                    objAdapter.Fill(ds);
                }
            }
            catch (Exception ex)
            {
                strErrorMSG = ex.Message;
                throw;
            }
            return ds;
        }

        public int RunActionQuery()
        {
            try
            {
                // Unlike the fill path, this opens the connection itself, and the finally block
                // closes it even when the statement throws.
                objConnection.Open();
                return objCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                strErrorMSG = ex.Message;
                throw;
            }
            finally
            {
                objConnection.Close();
            }
        }

        /// <summary>
        /// Output values hold results only after the command has been run by RunActionQuery or a
        /// fill.
        /// </summary>
        public object GetReturnParaValue(string strName)
        {
            return objCommand.Parameters[strName].Value;
        }

        public void Dispose()
        {
            objCommand.Dispose();
            objConnection.Dispose();
        }
    }
}
