using System;
using MySqlConnector;
using Xunit;

// Tests share the database and some of them change a procedure for a while, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Budgets.Tests
{
    /// <summary>
    /// Makes each test's own event straight in MariaDB, and reads back what the procedures stored,
    /// with parameterized SQL.
    /// </summary>
    internal static class TestDb
    {
        private const string ConnString = "Server=localhost;Database=Budget;User ID=budget;Password=budget";

        public static int CreateEvent(string currencyCode, double? budget = null, params string[] occasions)
        {
            int eventId = Convert.ToInt32(Scalar(
                "INSERT INTO Event (EventType_Id, EventSubTypeId, Event_Budget, Country_Id) " +
                "VALUES (1, 1, @budget, (SELECT Id FROM Country WHERE Country_Code = @code)); SELECT LAST_INSERT_ID()",
                ("@budget", budget), ("@code", currencyCode)));
            for (int i = 0; i < occasions.Length; i++)
            {
                Scalar("INSERT INTO Occasion (Event_Id, Occ_Name, Occ_Date, Occ_Time) VALUES (@event, @name, @date, @date)",
                    ("@event", eventId), ("@name", occasions[i]), ("@date", new DateTime(2027, 3, 1 + i, 18, 0, 0)));
            }
            return eventId;
        }

        /// <summary>
        /// The newest id in a table of the budget module (BudgetMaster, BudgetItem, BudgetPayment, Occasion) for the event.
        /// </summary>
        public static int LastId(string table, int eventId)
        {
            return Convert.ToInt32(Scalar("SELECT MAX(Id) FROM " + table + " WHERE Event_Id = @event", ("@event", eventId)));
        }

        public static object Scalar(string sql, params (string Name, object Value)[] parms)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnString))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                foreach ((string Name, object Value) p in parms)
                {
                    cmd.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
                }
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs the action while the procedure raises the given error, then puts the procedure back.
        /// </summary>
        public static void WithFailingProcedure(string header, string body, string error, Action action)
        {
            Scalar("CREATE OR REPLACE PROCEDURE " + header + " SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '" + error + "'");
            try
            {
                action();
            }
            finally
            {
                Scalar("CREATE OR REPLACE PROCEDURE " + header + " " + body);
            }
        }
    }
}
