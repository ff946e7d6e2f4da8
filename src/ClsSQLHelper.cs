using System;
using System.Data;
using System.Data.SqlClient;

namespace Core
{
    /// <summary>
    /// Runs stored procedures on SQL Server for BudgetDBHelper. Exceptions are not caught here:
    /// the callers catch them and fill their ErrorFlag and ErrorLog.
    /// </summary>
    public class ClsSQLHelper
    {
        /// <summary>
        /// The connection string: the environment variable BUDGET_DB, else the local server.
        /// </summary>
        public string connString()
        {
            string vConnString = Environment.GetEnvironmentVariable("BUDGET_DB");
            if (string.IsNullOrEmpty(vConnString))
            {
                vConnString = "Server=127.0.0.1;Database=Budget;User Id=budget;Password=budget;Encrypt=false";
            }
            return vConnString;
        }

        /// <summary>
        /// Opens a new connection on connString(); the caller closes it.
        /// </summary>
        public SqlConnection OpenDatabaseConnection()
        {
            SqlConnection conn = new SqlConnection(connString());
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Closes the connection; a null one, from an open that failed, is left alone.
        /// </summary>
        public void CloseDatabaseConncetion(SqlConnection conn)
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Runs the command on a connection of its own and returns the number of rows affected.
        /// </summary>
        public int ExecuteNonQuery(string vConnString, CommandType cmdType, string cmdText, SqlParameter[] parms)
        {
            using (SqlConnection conn = new SqlConnection(vConnString))
            {
                conn.Open();
                return CreateCommand(conn, cmdType, cmdText, parms).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the command on a connection of its own and returns the first column of the first row.
        /// </summary>
        public object ExecuteScalar(string vConnString, CommandType cmdType, string cmdText, SqlParameter[] parms)
        {
            using (SqlConnection conn = new SqlConnection(vConnString))
            {
                conn.Open();
                return CreateCommand(conn, cmdType, cmdText, parms).ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs the command on the open connection given; the caller closes reader and connection.
        /// </summary>
        public SqlDataReader ExecuteReader(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] parms)
        {
            return CreateCommand(conn, cmdType, cmdText, parms).ExecuteReader();
        }

        private SqlCommand CreateCommand(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] parms)
        {
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            // GetItemMaster passes no parameters at all.
            if (parms != null)
            {
                cmd.Parameters.AddRange(parms);
            }
            return cmd;
        }
    }
}
