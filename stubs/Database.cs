// Stand-in for Enterprise Library Data: only what the gateway calls, over MySqlConnector (MariaDB).
using System.Data;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private string strConnString;

        public Database(string strConnString)
        {
            this.strConnString = strConnString;
        }

        /// <summary>
        /// Calls the procedure with the values as parameters
        /// </summary>
        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            using (MySqlCommand objCmd = new MySqlCommand(string.Empty, new MySqlConnection(strConnString)))
            {
                string[] arrNames = new string[parameterValues.Length];
                for (int i = 0; i < arrNames.Length; i++)
                {
                    arrNames[i] = "@p" + i;
                    objCmd.Parameters.AddWithValue(arrNames[i], parameterValues[i]);
                }
                // The values are bound by position as @p0, @p1 in a CALL statement, whereas
                // Enterprise Library looks up the procedure's parameters and assigns the values to
                // them in order.
                objCmd.CommandText = "CALL " + storedProcedureName + "(" + string.Join(",", arrNames) + ")";
                DataSet ds = new DataSet();
                new MySqlDataAdapter(objCmd).Fill(ds);
                return ds;
            }
        }
    }

    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string strConnString, bool blnOption)
        {
            return new Database(strConnString);
        }
    }
}
