/*
 * Wraps a set of SQL Server stored procedures for event budgets, budget items, item masters,
 * payments, occasions, currency lookups and payment-reminder logs behind one class. Each public
 * method clears the shared error state, builds a SqlParameter array and hands it to the
 * ClsSQLHelper instance. Writes go through ExecuteNonQuery and single values through
 * ExecuteScalar. Row sets go through ExecuteReader on a connection the method opens itself and
 * closes in a finally block, and the rows are copied into a new DataTable whose columns are fixed
 * in that method. Exceptions are caught rather than rethrown: the method sets ErrorFlag and
 * ErrorLog and returns false, null, 0 or an empty string, so callers should read the error
 * properties right after the call they are checking.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace Budgets
{
    /// <summary>
    /// Purpose for DB Code for Budget
    /// </summary>
    public class BudgetDBHelper
    {
        /// <summary>
        /// The single helper created by the constructor and used by every method. Scalar and
        /// non-query calls give it the connection string from connString(). Reader calls first ask
        /// it to open a connection and later pass that same connection back to be closed.
        /// </summary>
        private ClsSQLHelper ocSql;
        //Error log records
        private bool cErrorFlag; private string cErrorLog;

        #region Error Handling Functions  

        /// <summary>
        /// clear the Error Log
        /// </summary>
        public void ClearErrors()
        {
            // Every data method calls this first, so ErrorFlag and ErrorLog describe only the most
            // recent call on this instance. The log is reset to an empty string, not null, and a
            // successful call leaves it empty.
            cErrorFlag = false; cErrorLog = "";
        }

        /// <summary>
        /// to know if there were any errors
        /// </summary>
        public bool ErrorFlag
        {
            // True after a call caught an exception. Because each call clears it at the start, a
            // true value refers to the last call made on this instance, not to any earlier one.
            get { return cErrorFlag; }
            // The setter is public, so outside code can raise or lower the flag without touching
            // ErrorLog. The two values can then disagree until the next data method clears both.
            set { cErrorFlag = value; }
        }

        /// <summary>
        /// Read the error message log
        /// </summary>
        public string ErrorLog
        {
            // Holds a method-specific prefix followed by the exception message, so the text after
            // a prefix such as "DB_GetBudgetData :" is whatever the SqlException or conversion
            // error reported.
            get { return cErrorLog; }
            // Assigning the log here leaves ErrorFlag unchanged.
            set { cErrorLog = value; }
        }
        #endregion

        /// <summary>
        /// Creates the helper only. No connection is opened until a data method runs, and each
        /// method opens or uses its own connection.
        /// </summary>
        public BudgetDBHelper()
        {
            ocSql = new ClsSQLHelper();
        }

        

       

        /// <summary>
        /// To Delete Budget Payment by Item Id
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public bool DeleteBudgetPaymentByBgtItsId(int vBudgetItemId, int vEventId)
        {
            // A write whose outcome is reported only as true or false. Any exception, whether from
            // building parameters or from the procedure, ends in the catch below.
            try
            {
                ClearErrors();

                string procName = "spDeleteBudgetPaymentByBgtItsId";
                SqlParameter[] parms = new SqlParameter[2];
                // The int ids are sent as BigInt, which widens without loss. The procedure
                // receives both the item id and the event id exactly as the caller passed them.
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                // True means ExecuteNonQuery returned without throwing. Its affected-row count is
                // discarded, so deleting for an item that has no payments still reports success.
                return true;
            }
            catch (Exception ex)
            {
                // On failure the flag and a prefixed message are recorded and false is returned
                // instead of rethrowing, so callers must check the return value or ErrorFlag.
                cErrorFlag = true;
                cErrorLog = "DB_DeleteBudgetPaymentByBgtItsId :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Get Budget  Data By Budget Id
        /// </summary>
        /// <param name="vBudgetMastId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetItemDataByBgtId(int vBudgetMastId, int vEventId)
        {
            // Declared outside the try so the finally block can reach it. If opening fails it
            // stays null, and that null is what gets handed to the close call.
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                // Columns added by name only are string columns, so the ids read below are stored
                // as text and callers must parse them back to numbers. A database NULL stays
                // DBNull.
                DataTable odt = new DataTable();
                odt.Columns.Add("BudgetItemId");
                odt.Columns.Add("ItemId");

                string procName = "sp_GetBudgetItemDataByBgtId";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetMastId", SqlDbType.BigInt);
                parms[0].Value = vBudgetMastId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                // The reader runs on the connection opened just above. The data is copied out row
                // by row, so the caller receives a detached DataTable rather than a live reader.
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                // Zero result rows leave the table with its two columns and no rows. Callers can
                // tell this apart from the null returned on failure.
                while (odr.Read())
                {
                    // Values are added in column order, so Id goes to BudgetItemId and Item_Id
                    // goes to ItemId. A result set missing either name throws, and the method then
                    // returns null.
                    odt.Rows.Add(odr["Id"], odr["Item_Id"]);
                }
                // The reader is closed here, before the finally block closes its connection.
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetItemDataByBgtId :" + ex.Message;
                // Null, not an empty table, signals failure, and any rows already copied are
                // discarded.
                return null;
            }
            finally
            {
                // Runs on both the success and failure paths, so the connection opened in the try
                // is released whichever way the method exits.
                ocSql.CloseDatabaseConncetion(conn);
            }      
        }

        /// <summary>
        /// To Get Event Type And SubType By Id
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetEventTypeAndSubTypeById(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("EventType");
                odt.Columns.Add("SubEventType");

                // One event id goes in and rows of type and subtype ids come out. Both columns are
                // untyped, so the ids come back as strings.
                string procName = "spGetEventTypeAndSubTypeById";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // If the procedure returns more than one row, each becomes its own table row;
                    // nothing here limits the result to one.
                    odt.Rows.Add(odr["EventType_Id"], odr["EventSubTypeId"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventTypeAndSubTypeById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get Event Occ
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetEventOcc(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // OccId, OccDate and OccTime are typed columns, so the table converts the values
                // added below to int and DateTime when each row is added. A value that cannot be
                // converted throws, and the method returns null.
                odt.Columns.Add("OccId",typeof(int));
                odt.Columns.Add("OccName");
                odt.Columns.Add("OccDate", typeof(DateTime));
                odt.Columns.Add("OccTime", typeof(DateTime));

                string procName = "spGetEventOcc";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Convert.ToDateTime throws on DBNull, so one occasion with no date or time
                    // makes the whole call fail and return null.
                    DateTime OccDate = Convert.ToDateTime(odr["Occ_Date"]);
                    DateTime OccTime = Convert.ToDateTime(odr["Occ_Time"]);
                    // Joins the calendar day from Occ_Date with the clock time from Occ_Time. If
                    // Occ_Time reads 18:30:45.500, the result takes hour 18, minute 30 and second
                    // 45 from it and the year, month and day from Occ_Date, and the half second is
                    // dropped.
                    DateTime newdate = new DateTime(OccDate.Year, OccDate.Month, OccDate.Day, OccTime.Hour, OccTime.Minute, OccTime.Second);
                 
                    // OccDate is added as a yyyy-MM-dd string, so once the DateTime column
                    // converts it back its time of day is midnight. OccTime carries the joined
                    // date and time to the second.
                    odt.Rows.Add(odr["Id"], odr["Occ_Name"], OccDate.ToString("yyyy-MM-dd"), newdate.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventOcc :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get BudgetCatMaster Id
        /// </summary>
        /// <param name="vCatName"></param>
        /// <param name="vParentId"></param>
        /// <param name="vAmount"></param>
        /// <param name="vEventId"></param>
        /// <param name="vPaymentReminderDate"></param>
        /// <param name="vUserId"></param>
        /// <param name="vCreatedOn"></param>
        /// <returns></returns>
        public int GetBudgetCatMasterId(string vCatName, int vParentId, decimal vAmount, int vEventId, DateTime vPaymentReminderDate, int vUserId, DateTime vCreatedOn)
        {
            // Sends the same seven values as StoreBudgetCatMaster but reads a single id back
            // through ExecuteScalar instead of discarding the result.
            try
            {
                ClearErrors();

                string procName = "spGetBudgetCatMasterId";
                SqlParameter[] parms = new SqlParameter[7];
                parms[0] = new SqlParameter("@CatName", SqlDbType.NVarChar, 100);
                parms[0].Value = vCatName;
                parms[1] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                parms[1].Value = vParentId;
                // Declared as decimal with precision 18 and scale 2, so the amount reaches the
                // procedure with at most two decimal places.
                parms[2] = new SqlParameter("@AllocatedAmt", SqlDbType.Decimal);
                parms[2].Scale = 2;
                parms[2].Precision = 18;
                parms[2].Value = vAmount;
                parms[3] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[3].Value = vEventId;
                parms[4] = new SqlParameter("@PaymentReminderDate", SqlDbType.DateTime);
                parms[4].Value = vPaymentReminderDate;
                parms[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[5].Value = vUserId;
                parms[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The DateTime itself is assigned here rather than a formatted string, so
                // fractional seconds are not cut off on this side, unlike the methods that format
                // with HH:mm:ss.
                parms[6].Value = vCreatedOn;


                // Convert.ToInt32 turns a null scalar into 0 and throws on DBNull. A thrown
                // conversion also lands in the catch, so 0 covers no id, a null id and a failure
                // alike.
                int iId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
                return iId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetCatMaster" + ex.Message;

                // Zero is the failure value; callers that need to tell it apart from a real id
                // must check ErrorFlag.
                return 0;
            }
        }
      
        /// <summary>
        /// To Store BudgetCatMaster
        /// </summary>
        /// <param name="vCatName"></param>
        /// <param name="vParentId"></param>
        /// <param name="vAmount"></param>
        /// <param name="vEventId"></param>
        /// <param name="vPaymentReminderDate"></param>
        /// <param name="vUserId"></param>
        /// <param name="vCreatedOn"></param>
        /// <returns></returns>
        public bool StoreBudgetCatMaster(string vCatName, int vParentId, decimal vAmount, int vEventId, DateTime vPaymentReminderDate, int vUserId, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();

                // A write with the same parameter set as GetBudgetCatMasterId. Success is reported
                // as true whenever the procedure runs without an exception.
                string procName = "spStoreBudgetCatMaster";
                SqlParameter[] parms = new SqlParameter[7];
                // Size 100 on the NVarChar parameter caps the category name at 100 characters; a
                // longer name is truncated by the parameter rather than rejected.
                parms[0] = new SqlParameter("@CatName", SqlDbType.NVarChar, 100);
                parms[0].Value = vCatName;
                parms[1] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                parms[1].Value = vParentId;
                parms[2] = new SqlParameter("@AllocatedAmt", SqlDbType.Decimal);
                parms[2].Scale = 2;
                parms[2].Precision = 18;
                parms[2].Value = vAmount;
                parms[3] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[3].Value = vEventId;
                parms[4] = new SqlParameter("@PaymentReminderDate", SqlDbType.DateTime);
                parms[4].Value = vPaymentReminderDate;
                parms[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[5].Value = vUserId;
                parms[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Same value as in GetBudgetCatMasterId; the two methods must stay in step, since
                // both feed the same category columns.
                parms[6].Value = vCreatedOn;


                // ExecuteNonQuery's result is ignored, so true does not confirm that a row was
                // inserted.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetCatMaster" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// To Get Occ Name
        /// </summary>
        /// <param name="vOccId"></param>
        /// <returns></returns>
        public string GetOccName(int vOccId)
        {
            try
            {
                ClearErrors();

                // Looks up one occasion name by its id through ExecuteScalar.
                string procName = "spGetOccName";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                parms[0].Value = vOccId;

                // Convert.ToString gives an empty string for both a null scalar and DBNull. A
                // missing occasion therefore returns the same empty string as a failure, and only
                // ErrorFlag separates the two.
                string OccName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
                return OccName;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccName :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// To Store Budget Name
        /// </summary>
        /// <param name="vBudgetName"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vCreatedOn"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public bool StoreBudgetName(string vBudgetName, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();

                // Inserts a budget name for an event. GetBudgetNameId takes the same four
                // arguments and builds identical parameter values from them.
                string procName = "spStoreBudgetName";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@BudgetName", SqlDbType.NVarChar, 100);
                parms[0].Value = vBudgetName;
                parms[1] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[1].Value = vCreatedBy;
                parms[2] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The timestamp is formatted to whole seconds before it is assigned, so a value of
                // 10:15:30.900 is sent as 10:15:30. GetBudgetNameId formats the same way, so both
                // calls send matching text for the same input.
                parms[2].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                parms[3] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[3].Value = vEventId;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreBudgetName :" + ex.Message;

                return false;
            }
        }
      
        /// <summary>
        /// To Get Budget Name Id
        /// </summary>
        /// <param name="vBudgetName"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vCreatedOn"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public int GetBudgetNameId(string vBudgetName, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();

                string procName = "spGetBudgetNameId";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@BudgetName", SqlDbType.NVarChar, 100);
                parms[0].Value = vBudgetName;
                parms[1] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[1].Value = vCreatedBy;
                parms[2] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                parms[2].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                parms[3] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[3].Value = vEventId;

                // A null scalar converts to 0, which is also the value returned from the catch on
                // failure.
                int iId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
                return iId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetNameId :" + ex.Message;

                return 0;
            }
        }
        

        /// <summary>
        /// To Store Budget Mgnt
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vBudgetAmount"></param>
        /// <param name="vItemId"></param>
        /// <param name="vActualAmount"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vCreatedOn"></param>
        /// <param name="vEventId"></param>
        /// <param name="vNote"></param>
        /// <param name="vUnpaidAmount"></param>
        /// <param name="vPaymentReminderDate"></param>
        /// <returns></returns>
        public bool StoreBudgetMgnt(int vBudgetId, double vBudgetAmount, int vItemId, double vActualAmount, int vCreatedBy, DateTime vCreatedOn, int vEventId, string vNote,double vUnpaidAmount,DateTime vPaymentReminderDate)
        {
            try
            {
                ClearErrors();

                string procName = "spStoreBudgetMgnt";
                // Ten parameters, each filled in the lines below. The array slot order differs
                // from the method's argument order; for example, ItemId is slot 1 although it is
                // the third argument.
                SqlParameter[] parms = new SqlParameter[10];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value = vBudgetId;
                parms[1] = new SqlParameter("@ItemId", SqlDbType.BigInt);
                parms[1].Value = vItemId;
                parms[2] = new SqlParameter("@BudgetAmount", SqlDbType.Decimal);
                parms[2].Precision = 18;
                parms[2].Scale = 2;
                // The double is assigned to a decimal parameter with scale 2, so an amount such as
                // 1234.567 does not reach the procedure with three decimal places.
                parms[2].Value = vBudgetAmount;
                parms[3] = new SqlParameter("@ActualAmount", SqlDbType.Decimal);
                parms[3].Precision = 18;
                parms[3].Scale = 2;
                parms[3].Value = vActualAmount;
                parms[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[4].Value = vCreatedBy;
                parms[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The created time is sent as text at whole-second resolution.
                parms[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                parms[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[6].Value = vEventId;
                // The note is capped at 100 characters by the parameter size.
                parms[7] = new SqlParameter("@Note", SqlDbType.NVarChar, 100);
                parms[7].Value = vNote;
                parms[8] = new SqlParameter("@UnpaidAmount", SqlDbType.Decimal);
                parms[8].Precision = 18;
                parms[8].Scale = 2;
                parms[8].Value = vUnpaidAmount;
                parms[9] = new SqlParameter("@PaymentReminderDate", SqlDbType.DateTime);
                // Only the date part of the reminder is formatted, so the time of day on
                // vPaymentReminderDate never reaches the procedure.
                parms[9].Value = vPaymentReminderDate.ToString("yyyy-MM-dd");


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreBudgetMgnt :" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// To Get Budget Data
        /// </summary>
        /// <returns></returns>
        public DataTable GetBudgetData(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // The id columns are typed int and the amount columns double, so the table
                // converts reader values as rows are added. The name columns stay strings.
                odt.Columns.Add("BudGetItemId",typeof(int));
                odt.Columns.Add("BudgetId", typeof(int));
                odt.Columns.Add("BudgetName");
                odt.Columns.Add("ItemId", typeof(int));
                odt.Columns.Add("ItemName");
                odt.Columns.Add("BudgetAmt",typeof(double));
                odt.Columns.Add("ActualAmt", typeof(double));
                odt.Columns.Add("UnpaidAmount", typeof(double));

                string procName = "spGetBudgetData";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // The eight reader fields are listed in the same order as the eight columns.
                    // Reordering either side without the other puts values in the wrong column or
                    // makes the conversion fail.
                    odt.Rows.Add(odr["Id"], odr["Budget_Id"], odr["Budget_Name"], odr["Item_Id"], odr["Item_Name"], odr["Budget_Amount"], odr["Actual_Amount"], odr["Unpaid_Amount"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetData :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get BudgetData By Id
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetDataById(int vBudgetId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // All eleven columns are untyped strings, so amounts and ids come back as text,
                // unlike in GetBudgetData.
                odt.Columns.Add("BudGetItemId");
                odt.Columns.Add("BudgetId");
                odt.Columns.Add("BudgetName");
                odt.Columns.Add("ItemId");
                odt.Columns.Add("ItemName");
                odt.Columns.Add("BudgetAmt");
                odt.Columns.Add("ActualAmt");
                odt.Columns.Add("Note");
                odt.Columns.Add("UpdatedOn");
                odt.Columns.Add("UnpaidAmount");
                odt.Columns.Add("PayRemainDate");

                // The same procedure also backs GetBudgetDataByIdNew and GetBudgetDataByIdweb. The
                // three methods differ only in how PayRemainDate is typed and formatted.
                string procName = "spGetBudgetDataById";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value = vBudgetId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // UpdatedOn and Payment_Reminder_Date pass through Convert.ToDateTime, which
                    // throws on DBNull, so one row with either value missing turns the whole
                    // result into null. PayRemainDate here is day-first text with dashes.
                    odt.Rows.Add(odr["Id"], odr["Budget_Id"], odr["Budget_Name"], odr["Item_Id"], odr["Item_Name"],
                        odr["Budget_Amount"], odr["Actual_Amount"], odr["Note"], Convert.ToDateTime(odr["UpdatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"), odr["Unpaid_Amount"],Convert.ToDateTime(odr["Payment_Reminder_Date"]).ToString("dd-MM-yyyy"));
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetDataById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get BudgetData By Id
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetDataByIdNew(int vBudgetId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("BudGetItemId");
                odt.Columns.Add("BudgetId");
                odt.Columns.Add("BudgetName");
                odt.Columns.Add("ItemId");
                odt.Columns.Add("ItemName");
                odt.Columns.Add("BudgetAmt");
                odt.Columns.Add("ActualAmt");
                odt.Columns.Add("Note");
                odt.Columns.Add("UpdatedOn");
                odt.Columns.Add("UnpaidAmount");
                // PayRemainDate is the only typed column here, as DateTime, so the string built
                // below is converted back to a date when the row is added.
                odt.Columns.Add("PayRemainDate",typeof(DateTime));

                string procName = "spGetBudgetDataById";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value = vBudgetId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                        // Here the reminder date is formatted year-first and then parsed back by
                        // the DateTime column, while UpdatedOn remains day-first text as in
                        // GetBudgetDataById.
                        odt.Rows.Add(odr["Id"], odr["Budget_Id"], odr["Budget_Name"], odr["Item_Id"], odr["Item_Name"],
                       odr["Budget_Amount"], odr["Actual_Amount"], odr["Note"], Convert.ToDateTime(odr["UpdatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"), odr["Unpaid_Amount"], Convert.ToDateTime(odr["Payment_Reminder_Date"]).ToString("yyyy-MM-dd"));
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetDataByIdNew :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
       
        /// <summary>
        /// To Get Item Master
        /// </summary>
        /// <returns></returns>
        public DataTable GetItemMaster()
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("ItemId");
                odt.Columns.Add("ItemName");
                odt.Columns.Add("ItemPersen");
                odt.Columns.Add("ColorName");

                string procName = "spGetItemMaster";
                conn = ocSql.OpenDatabaseConnection();
                // No parameters are needed, so null is passed in place of the array, and every row
                // the procedure returns is copied.
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, null);
                while (odr.Read())
                {
                    // All four columns are strings, so the Item_Persen value comes back as text.
                    odt.Rows.Add(odr["Id"], odr["Item_Name"],odr["Item_Persen"],odr["Color_Name"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetItemMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
      
        /// <summary>
        /// To Store Item Master
        /// </summary>
        /// <param name="vItemName"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public bool StoreItemMaster(string vItemName,int vCreatedBy)
        {
            try
            {
                ClearErrors();

                string procName = "spStoreItemMaster";
                // Three parameters. The created time is not an argument; it is taken from this
                // machine's clock.
                SqlParameter[] parms = new SqlParameter[3];
                parms[0] = new SqlParameter("@ItemName", SqlDbType.NVarChar, 50);
                parms[0].Value = vItemName;
                parms[1] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[1].Value = vCreatedBy;
                parms[2] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // DateTime.Now gives the local time of the process running this code, formatted to
                // whole seconds, not the database server's clock.
                parms[2].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreItemMaster :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Update Item Master
        /// </summary>
        /// <param name="vItemId"></param>
        /// <param name="vItemName"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool UpdateItemMaster(int vItemId, string vItemName, int vUpdatedBy)
        {
            try
            {
                ClearErrors();

                string procName = "spUpdateItemMaster";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@ItemId", SqlDbType.BigInt);
                parms[0].Value = vItemId;
                parms[1] = new SqlParameter("@ItemName", SqlDbType.NVarChar, 50);
                parms[1].Value = vItemName;
                parms[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                parms[2].Value = vUpdatedBy;
                parms[3] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // As in StoreItemMaster, the update time is the local clock at the moment of the
                // call, so callers cannot supply their own.
                parms[3].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateItemMaster :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Store Budget Payment
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vBAmount"></param>
        /// <param name="vBDateOfPayment"></param>
        /// <param name="vBPayMethod"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vEventId"></param>
        /// <param name="vPaymentName"></param>
        /// <param name="vPaymentStatus"></param>
        /// <param name="vReminderFlag"></param>
        /// <returns></returns>
        public bool StoreBudgetPayment(int vBudgetItemId, double vBAmount, DateTime vBDateOfPayment, int vBPayMethod, int vCreatedBy, int vEventId,string vPaymentName,int vPaymentStatus,int vReminderFlag)
        {
            try
            {
                ClearErrors();

                string procName = "spStoreBudgetPayment";
                // Ten parameters from nine arguments. The extra value, CreatedOn, comes from
                // DateTime.Now below.
                SqlParameter[] parms = new SqlParameter[10];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@BAmount", SqlDbType.Decimal);
                parms[1].Precision = 18;
                parms[1].Scale = 2;
                parms[1].Value = vBAmount;
                parms[2] = new SqlParameter("@BDateOfPayment", SqlDbType.DateTime);
                // Only the date part of the payment date is sent.
                parms[2].Value = vBDateOfPayment.ToString("yyyy-MM-dd");
                parms[3] = new SqlParameter("@BPayMethod", SqlDbType.Int);
                // Pay method is an Int parameter, while the status and reminder flag below are
                // TinyInt.
                parms[3].Value =vBPayMethod;
                parms[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[4].Value = vCreatedBy;
                parms[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                parms[5].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                parms[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[6].Value = vEventId;
                parms[7] = new SqlParameter("@PaymentName", SqlDbType.NVarChar, 50);
                parms[7].Value = vPaymentName;
                // TinyInt holds 0 to 255. An int outside that range cannot be converted when the
                // command runs, so the exception is caught and the method returns false.
                parms[8] = new SqlParameter("@PaymentStatus", SqlDbType.TinyInt);
                parms[8].Value = vPaymentStatus;
                // The parameter name must match the procedure's declared name exactly as written,
                // or the call fails.
                parms[9] = new SqlParameter("@RemainderFlag", SqlDbType.TinyInt);
                parms[9].Value = vReminderFlag;

                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreBudgetPayment :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Get Budget Actual Amt
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetActualAmt(int vBudgetItemId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // Both amount columns are strings, so callers must parse them before doing
                // arithmetic.
                odt.Columns.Add("ActualAmount");
                odt.Columns.Add("UnpaidAmount");

                string procName = "spGetBudgetActualAmt";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // One table row is added per reader row; nothing here limits the result to a
                    // single budget item row.
                    odt.Rows.Add(odr["Actual_Amount"], odr["Unpaid_Amount"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetActualAmt :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
      
        /// <summary>
        /// To Update Budget Acutal Amt
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vActualAmt"></param>
        /// <param name="vUnpaidAmt"></param>
        /// <returns></returns>
        public bool UpdateBudgetActualAmt(int vBudgetItemId, int vEventId, double vActualAmt, double vUnpaidAmt)
        {
            try
            {
                ClearErrors();

                // Writes both amounts together for one budget item. The two values are passed
                // straight through and are not checked against each other here.
                string procName = "spUpdateBudgetActualAmt";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                parms[2] = new SqlParameter("@ActualAmt", SqlDbType.Decimal);
                parms[2].Precision = 18;
                parms[2].Scale = 2;
                // Both doubles go out as decimals of precision 18 and scale 2.
                parms[2].Value = vActualAmt;
                parms[3] = new SqlParameter("@UnpaidAmt", SqlDbType.Decimal);
                parms[3].Precision = 18;
                parms[3].Scale = 2;
                parms[3].Value = vUnpaidAmt;
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateBudgetActualAmt :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Get Budget Name
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <returns></returns>
        public DataTable GetBudgetName(int vBudgetId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // A single string column. A budget id with no match yields an empty table rather
                // than null.
                odt.Columns.Add("BudgetName");

                string procName = "spGetBudgetName";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value = vBudgetId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    odt.Rows.Add(odr["Budget_Name"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetName :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
     
        /// <summary>
        /// To Update Budget Name
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vBudgetName"></param>
        /// <param name="vUpdatedBy"></param>
        /// <param name="vUpdatedOn"></param>
        /// <returns></returns>
        public bool UpdateBudgetName(int vBudgetId, string vBudgetName, int vUpdatedBy, DateTime vUpdatedOn)
        {
            try
            {
                ClearErrors();

                string procName = "spUpdateBudgetName";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value = vBudgetId;
                // This parameter is sized 50, while StoreBudgetName and AddBudgetMaster declare
                // 100 for the budget name. A 60-character name is sent whole on insert but cut to
                // 50 here.
                parms[1] = new SqlParameter("@BudgetName", SqlDbType.NVarChar, 50);
                parms[1].Value = vBudgetName;
                parms[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                parms[2].Value = vUpdatedBy;
                parms[3] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The caller-supplied update time is sent at whole-second resolution.
                parms[3].Value = vUpdatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateBudgetName :" + ex.Message;
                return false;
            }
        }
       
        /// <summary>
        /// To Update Budget Item
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vBudgetId"></param>
        /// <param name="vItemId"></param>
        /// <param name="vBudgetAmount"></param>
        /// <param name="vNote"></param>
        /// <param name="vUpdatedBy"></param>
        /// <param name="vUpdatedOn"></param>
        /// <param name="vEventId"></param>
        /// <param name="vPaymentReminderDate"></param>
        /// <returns></returns>
        public bool UpdateBudgetItem(int vBudgetItemId, int vBudgetId, int vItemId, double vBudgetAmount,string vNote,int vUpdatedBy, DateTime vUpdatedOn, int vEventId,DateTime vPaymentReminderDate)
        {
            try
            {
                ClearErrors();

                string procName = "spUpdateBudgetItem";
                // Nine parameters identify the item by BudgetItemId, BudgetId and EventId together
                // and carry the new amount, note, updater and reminder date.
                SqlParameter[] parms = new SqlParameter[9];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[1].Value = vBudgetId;
                parms[2] = new SqlParameter("@ItemId", SqlDbType.BigInt);
                parms[2].Value = vItemId;
                parms[3] = new SqlParameter("@BudgetAmount", SqlDbType.Decimal);
                parms[3].Precision = 18;
                parms[3].Scale = 2;
                parms[3].Value = vBudgetAmount;
                parms[4] = new SqlParameter("@Note", SqlDbType.NVarChar, 100);
                parms[4].Value = vNote;
                parms[5] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                parms[5].Value = vUpdatedBy;
                parms[6] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The update time loses its fractional seconds in this formatting.
                parms[6].Value = vUpdatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                parms[7] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[7].Value = vEventId;
                parms[8] = new SqlParameter("@PaymentReminderDate", SqlDbType.DateTime);
                // Only the reminder's date reaches the procedure; its time of day is dropped.
                parms[8].Value = vPaymentReminderDate.ToString("yyyy-MM-dd");
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateBudgetItem :" + ex.Message;
                return false;
            }
        }
       
        /// <summary>
        /// To Store BudgetItem Log
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vBudgetId"></param>
        /// <param name="vItemId"></param>
        /// <param name="vBudgetAmount"></param>
        /// <param name="vNote"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vCreatedOn"></param>
        /// <param name="vEventId"></param>
        /// <param name="vPaymentReminderDate"></param>
        /// <returns></returns>
        public bool StoreBudgetItemLog(int vBudgetItemId,int vBudgetId,int vItemId,double vBudgetAmount, string vNote, int vCreatedBy, DateTime vCreatedOn, int vEventId,DateTime vPaymentReminderDate)
        {
            try
            {
                ClearErrors();

                // Takes the same nine values as UpdateBudgetItem, with CreatedBy and CreatedOn in
                // place of UpdatedBy and UpdatedOn, so a caller can pass the same arguments to
                // both methods.
                string procName = "spStoreBudgetItemLog";
                SqlParameter[] parms = new SqlParameter[9];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[1].Value = vBudgetId;
                parms[2] = new SqlParameter("@ItemId", SqlDbType.BigInt);
                parms[2].Value = vItemId;
                parms[3] = new SqlParameter("@BudgetAmount", SqlDbType.Decimal);
                parms[3].Precision = 18;
                parms[3].Scale = 2;
                parms[3].Value = vBudgetAmount;
                parms[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[4].Value = vCreatedBy;
                parms[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                parms[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");                
                parms[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[6].Value = vEventId;
                parms[7] = new SqlParameter("@Note", SqlDbType.NVarChar, 100);
                parms[7].Value = vNote;
                parms[8] = new SqlParameter("@PaymentReminderDate", SqlDbType.DateTime);
                // As in UpdateBudgetItem, only the date of the reminder is sent.
                parms[8].Value = vPaymentReminderDate.ToString("yyyy-MM-dd");
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreBudgetItemLog :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Get Budget Payment
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetPayment(int vBudgetItemId,int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("PaymentId");
                // BudgetItemId is typed int and PaymentDate DateTime; the other columns are
                // strings.
                odt.Columns.Add("BudgetItemId",typeof(int));
                odt.Columns.Add("pAmount");
                odt.Columns.Add("PaymentDate",typeof(DateTime));
                odt.Columns.Add("PaymentName");
                odt.Columns.Add("PaymentStatus");
                odt.Columns.Add("RemainderFlag");
                
                string procName = "spGetBudgetPayment";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // BudgetItemId is filled from the argument rather than the reader, so every
                    // row carries the id that was asked for. The payment date is cut to yyyy-MM-dd
                    // and parsed back, so its time of day is midnight.
                    odt.Rows.Add(odr["Id"],vBudgetItemId, odr["Amount"], Convert.ToDateTime(odr["Date_Of_Payment"]).ToString("yyyy-MM-dd"), odr["Payment_Name"], odr["Payment_Status"], odr["ReminderFlag"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetPayment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
       
        /// <summary>
        /// To Get B Payment Details
        /// </summary>
        /// <param name="vBPaymentId"></param>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBPaymentDetails(int vBPaymentId, int vBudgetItemId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("BAmount");
                odt.Columns.Add("PaymentDate");
                odt.Columns.Add("PayMethod");
                odt.Columns.Add("PaymentName");
                odt.Columns.Add("PaymentStatus");
                odt.Columns.Add("ReminderFlag");
                

                // Looks up one payment by payment id, item id and event id together.
                string procName = "spGetBPaymentDetails";
                SqlParameter[] parms = new SqlParameter[3];
                parms[0] = new SqlParameter("@BpaymentId", SqlDbType.BigInt);
                parms[0].Value = vBPaymentId;
                parms[1] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[1].Value = vBudgetItemId;
                parms[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[2].Value = vEventId;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Date_Of_Payment is added without a format string, unlike in
                    // GetBudgetPayment, so its text comes from the string column's own conversion
                    // of the raw value. PayMethod is included here but not in the payment lists.
                    odt.Rows.Add(odr["Amount"], odr["Date_Of_Payment"], odr["Pay_Method"], odr["Payment_Name"], odr["Payment_Status"], odr["ReminderFlag"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBPaymentDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
      
        /// <summary>
        /// To Uodate Budget Payment
        /// </summary>
        /// <param name="vBPaymentId"></param>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vBAmount"></param>
        /// <param name="vBDateOfPayment"></param>
        /// <param name="vPaymentName"></param>
        /// <param name="vPaymentStatus"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vCreatedOn"></param>
        /// <param name="vReminderFlag"></param>
        /// <returns></returns>
        public bool UpdateBudgetPayment(int vBPaymentId, int vBudgetItemId, int vEventId, double vBAmount, DateTime vBDateOfPayment,string vPaymentName,int vPaymentStatus, int vCreatedBy, DateTime vCreatedOn, int vReminderFlag)
        {
            try
            {
                ClearErrors();

                string procName = "spUpdateBudgetPayment";
                // Ten parameters. The payment is identified by BPaymentId together with its item
                // and event ids, and the caller's vCreatedOn is sent as CreatedOn.
                SqlParameter[] parms = new SqlParameter[10];
                parms[0] = new SqlParameter("@BPaymentId", SqlDbType.BigInt);
                parms[0].Value = vBPaymentId;
                parms[1] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[1].Value = vBudgetItemId;
                parms[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[2].Value = vEventId;
                parms[3] = new SqlParameter("@BAmount", SqlDbType.Decimal);
                parms[3].Precision = 18;
                parms[3].Scale = 2;
                parms[3].Value = vBAmount;
                parms[4] = new SqlParameter("@BDateOfPayment", SqlDbType.DateTime);
                // Only the date part of the payment date is sent.
                parms[4].Value = vBDateOfPayment.ToString("yyyy-MM-dd");
                parms[5] = new SqlParameter("@PaymentName", SqlDbType.NVarChar, 50);
                parms[5].Value = vPaymentName;
                parms[6] = new SqlParameter("@PaymentStatus", SqlDbType.TinyInt);
                // As in StoreBudgetPayment, a status outside 0 to 255 fails the TinyInt
                // conversion, and the method returns false.
                parms[6].Value =  vPaymentStatus;
                parms[7] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[7].Value = vCreatedBy;
                parms[8] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                parms[8].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                parms[9] = new SqlParameter("@RemainderFlag", SqlDbType.TinyInt);
                parms[9].Value = vReminderFlag;
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateBudgetPayment :" + ex.Message;
                return false;
            }
        }
       
        /// <summary>
        /// To Store BPayment Log
        /// </summary>
        /// <param name="vBPaymentId"></param>
        /// <param name="vBAmount"></param>
        /// <param name="vBDateOfPayment"></param>
        /// <param name="vPaymentName"></param>
        /// <param name="vPaymentStatus"></param>
        /// <param name="vEventId"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vCreatedOn"></param>
        /// <returns></returns>
        public bool StoreBPaymentLog(int vBPaymentId, double vBAmount, DateTime vBDateOfPayment, string vPaymentName, int vPaymentStatus, int vEventId, int vCreatedBy, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();

                string procName = "spStoreBPaymentLog";
                // Eight parameters, without the budget item id or reminder flag that
                // UpdateBudgetPayment sends. The payment is identified by BPaymentId and EventId.
                SqlParameter[] parms = new SqlParameter[8];
                parms[0] = new SqlParameter("@BPaymentId", SqlDbType.BigInt);
                parms[0].Value = vBPaymentId;
                parms[1] = new SqlParameter("@BAmount", SqlDbType.Decimal);
                parms[1].Precision = 18;
                parms[1].Scale = 2;
                parms[1].Value = vBAmount;
                parms[2] = new SqlParameter("@BDateOfPayment", SqlDbType.DateTime);
                parms[2].Value = vBDateOfPayment.ToString("yyyy-MM-dd");
                parms[3] = new SqlParameter("@PaymentName", SqlDbType.NVarChar, 50);
                parms[3].Value = vPaymentName;
                parms[4] = new SqlParameter("@PaymentStatus", SqlDbType.TinyInt);
                parms[4].Value =vPaymentStatus;
                parms[5] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[5].Value =vEventId;
                parms[6] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[6].Value = vCreatedBy;
                parms[7] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                parms[7].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreBPaymentLog :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Delete Budget
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vUpdatedBy"></param>
        /// <param name="vUpdatedOn"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public bool DeleteBudget(int vBudgetId, int vUpdatedBy, DateTime vUpdatedOn, int vEventId)
        {
            try
            {
                ClearErrors();

                // Sends the updater and the update time along with the ids. This method reports
                // only whether the procedure threw.
                string procName = "spDeleteBudget";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value = vBudgetId;
                parms[1] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                parms[1].Value = vUpdatedBy;
                parms[2] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                parms[2].Value = vUpdatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                parms[3] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[3].Value = vEventId;
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteBudget :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Get Wedding Budget Amt
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public double GetWeddingBudAmt(int vEventId)
        {
            try
            {
                ClearErrors();

                string procName = "spGetWeddingBudAmt";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;

                double BudAmount = Convert.ToDouble(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
                return BudAmount;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetWeddingBudAmt :" + ex.Message;

                return 0;
            }
        }

        /// <summary>
        /// To update Wedding Budget
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vBudgetAmt"></param>
        /// <param name="vCountryId"></param>
        /// <returns></returns>
        public bool UpdateWeddingBudget(int vEventId, double vBudgetAmt, int vCountryId)
        {
            try
            {
                ClearErrors();

                // Sets the event budget amount and the country in one call. The amount is sent as
                // a decimal with scale 2.
                string procName = "spUpdateWeddingBudget";
                SqlParameter[] parms = new SqlParameter[3];
                parms[0] = new SqlParameter("@BudgetAmt", SqlDbType.Decimal);
                parms[0].Precision = 18;
                parms[0].Scale = 2;
                parms[0].Value = vBudgetAmt;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                parms[2] = new SqlParameter("@CountryId", SqlDbType.BigInt);
                parms[2].Value = vCountryId;
               
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateWeddingBudget :" + ex.Message;
                return false;
            }
        }

       
        /// <summary>
        /// To Get CurrencyId
        /// </summary>
        /// <param name="vCountryCode"></param>
        /// <returns></returns>
        public int GetCurrencyId(string vCountryCode)
        {
            try
            {
                ClearErrors();

                string procName = "spGetCurrencyId";
                SqlParameter[] parms = new SqlParameter[1];
                // The argument named vCountryCode is sent as @CurCode, up to 50 characters.
                parms[0] = new SqlParameter("@CurCode", SqlDbType.NVarChar, 50);
                parms[0].Value = vCountryCode;
               

                // Zero means no currency id, a null scalar or a failure; only ErrorFlag tells a
                // failure apart.
                int iId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
                return iId;
            }catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCurrencyId :" + ex.Message;

                return 0;
            }
        }

        /// <summary>
        /// To Get BudgetItem Amt
        /// </summary>
        /// <param name="BudgetId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public double GetBudgetItemAmt(int BudgetId, int vEventId)
        {
            try
            {
                ClearErrors();

                string procName = "spGetBudgetItemAmt";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value =BudgetId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                // Same conversion rules as GetWeddingBudAmt: a null scalar and a failure both give
                // 0.
                double Amt = Convert.ToDouble(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
                return Amt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetItemAmt :" + ex.Message;

                return 0;
            }
        }

        /// <summary>
        /// To Get Bud Amt & Esti Amt
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudAmtEstiAmt(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("BudgetAmt");
                odt.Columns.Add("EstimatedAmt");

                string procName = "spGetBudAmtEstiAmt";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Event_Budget and Estimated_Budget are stored in two string columns.
                    odt.Rows.Add(odr["Event_Budget"], odr["Estimated_Budget"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudAmtEstiAmt :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

       
        /// <summary>
        /// To Get all Budget Master
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetMaster(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("BudgetId");
                odt.Columns.Add("BudgetName");

                string procName = "spGetBudgetMaster";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Each budget's Id and name for the event are stored as strings.
                    odt.Rows.Add(odr["Id"], odr["Budget_Name"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get Budget Data for web
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="BudgetId"></param>
        /// <returns></returns>
        public DataTable GetBudgetDataWeb(int vEventId,int BudgetId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("BudGetItemId", typeof(int));
                odt.Columns.Add("BudgetId", typeof(int));
                odt.Columns.Add("BudgetName");
                odt.Columns.Add("ItemId", typeof(int));
                odt.Columns.Add("ItemName");
                odt.Columns.Add("Note");
                // RemDate is an untyped string column placed between Note and the amounts, so the
                // column order differs from GetBudgetData.
                odt.Columns.Add("RemDate");
                odt.Columns.Add("BudgetAmt", typeof(double));
                odt.Columns.Add("ActualAmt", typeof(double));
                odt.Columns.Add("UnpaidAmount", typeof(double));

                string procName = "spGetBudgetDataWeb";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                parms[1] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[1].Value = BudgetId;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // The reminder date is formatted dd/MM/yyyy. In a .NET custom format the slash
                    // is the current culture's date separator, so the text can differ between
                    // machines. A DBNull reminder date throws and fails the whole call.
                    odt.Rows.Add(odr["Id"], odr["Budget_Id"], odr["Budget_Name"], odr["Item_Id"], odr["Item_Name"], odr["Note"],Convert.ToDateTime(odr["Payment_Reminder_Date"]).ToString("dd/MM/yyyy"), odr["Budget_Amount"], odr["Actual_Amount"], odr["Unpaid_Amount"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetDataWeb :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get Budget Payment By Id for web
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="payid"></param>
        /// <returns></returns>
        public DataTable GetBudgetPaymentById(int vBudgetItemId,int payid)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("PaymentId");
                odt.Columns.Add("BudgetItemId");
                odt.Columns.Add("pAmount");
                odt.Columns.Add("PaymentDate");
                odt.Columns.Add("PaymentName");
                odt.Columns.Add("PaymentStatus");
                odt.Columns.Add("ReminderFlag");

                string procName = "spGetBudgetPaymentById";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                // The second parameter is a payment id, so this narrows the result to one payment
                // of the item instead of filtering by event.
                parms[1] = new SqlParameter("@PaymentId", SqlDbType.BigInt);
                parms[1].Value = payid;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Same columns as GetBudgetPayment, but every column is a string and the date
                    // is day-first with the culture's date separator.
                    odt.Rows.Add(odr["Id"],vBudgetItemId, odr["Amount"], Convert.ToDateTime(odr["Date_Of_Payment"]).ToString("dd/MM/yyyy"), odr["Payment_Name"], odr["Payment_Status"], odr["ReminderFlag"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // This log prefix is the same one GetBudgetPayment writes, so the log text alone
                // does not show which of the two methods failed.
                cErrorLog = "DB_GetBudgetPayment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
      
        /// <summary>
        /// To Get BudgetDate By Id for web
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetDataByIdweb(int vBudgetId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("BudGetItemId");
                odt.Columns.Add("BudgetId");
                odt.Columns.Add("BudgetName");
                odt.Columns.Add("ItemId");
                odt.Columns.Add("ItemName");
                odt.Columns.Add("BudgetAmt");
                odt.Columns.Add("ActualAmt");
                odt.Columns.Add("Note");
                odt.Columns.Add("UpdatedOn");
                odt.Columns.Add("UnpaidAmount");
                odt.Columns.Add("PayRemainDate");

                string procName = "spGetBudgetDataById";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[0].Value = vBudgetId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Identical to GetBudgetDataById except that PayRemainDate uses dd/MM/yyyy,
                    // whose slash follows the current culture.
                    odt.Rows.Add(odr["Id"], odr["Budget_Id"], odr["Budget_Name"], odr["Item_Id"], odr["Item_Name"],
                        odr["Budget_Amount"], odr["Actual_Amount"], odr["Note"], Convert.ToDateTime(odr["UpdatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"), odr["Unpaid_Amount"], Convert.ToDateTime(odr["Payment_Reminder_Date"]).ToString("dd/MM/yyyy"));
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Shares its log prefix with GetBudgetDataById, so the log text alone does not
                // show which method failed.
                cErrorLog = "DB_GetBudgetDataById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get budget Payment for web
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetPaymentweb(int vBudgetItemId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // Six columns; ReminderFlag is not included, unlike in GetBudgetPayment, although
                // the same procedure is called.
                odt.Columns.Add("PaymentId");
                odt.Columns.Add("BudgetItemId");
                odt.Columns.Add("pAmount");
                odt.Columns.Add("PaymentDate");
                odt.Columns.Add("PaymentName");
                odt.Columns.Add("PaymentStatus");

                string procName = "spGetBudgetPayment";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = vBudgetItemId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // The date is day-first with the culture's date separator, as in
                    // GetBudgetPaymentById.
                    odt.Rows.Add(odr["Id"], vBudgetItemId, odr["Amount"], Convert.ToDateTime(odr["Date_Of_Payment"]).ToString("dd/MM/yyyy"), odr["Payment_Name"], odr["Payment_Status"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetPaymentweb :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
       
        /// <summary>
        /// To Add Budget Master
        /// </summary>
        /// <param name="vBudgetName"></param>
        /// <param name="vEventId"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vColorName"></param>
        /// <returns></returns>
        public bool AddBudgetMaster(string vBudgetName, int vEventId, int vCreatedBy,string vColorName)
        {
            try
            {
                ClearErrors();

                // Creates a budget with a colour name. No created time is sent from here, unlike
                // StoreBudgetName.
                string procName = "spAddBudgetMaster";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@BudgetName", SqlDbType.NVarChar, 100);
                parms[0].Value = vBudgetName;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                parms[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                parms[2].Value = vCreatedBy;
                parms[3] = new SqlParameter("@ColorName", SqlDbType.NVarChar, 50);
                parms[3].Value = vColorName;
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_AddBudgetMaster :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Get Item Name Default
        /// </summary>
        /// <param name="vEventType"></param>
        /// <returns></returns>
        public DataTable GetItemNameDefault(int vEventType)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("DefaultName");
                odt.Columns.Add("ItemId", typeof(int));
                odt.Columns.Add("Percentage");

                string procName = "spGetItemNameDefault";
                SqlParameter[] parms = new SqlParameter[1];
                // The event type is sent as a plain Int, not as BigInt like the id parameters
                // elsewhere.
                parms[0] = new SqlParameter("@EventType", SqlDbType.Int);
                parms[0].Value = vEventType;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // ItemId is typed int, while the name and percentage stay strings.
                    odt.Rows.Add(odr["Default_Name"], odr["Item_Id"], odr["item_percentage"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetItemNameDefault :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
        
        /// <summary>
        /// To Get Budget Item Details
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vBudgetId"></param>
        /// <returns></returns>
        public DataTable GetBudgetItemDetails(int vEventId, int vBudgetId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // Same eight typed columns, in the same order, as GetBudgetData, but the procedure
                // is filtered by budget as well as by event.
                odt.Columns.Add("BudGetItemId", typeof(int));
                odt.Columns.Add("BudgetId", typeof(int));
                odt.Columns.Add("BudgetName");
                odt.Columns.Add("ItemId", typeof(int));
                odt.Columns.Add("ItemName");                
                odt.Columns.Add("BudgetAmt", typeof(double));
                odt.Columns.Add("ActualAmt", typeof(double));
                odt.Columns.Add("UnpaidAmount", typeof(double));

                string procName = "spGetBudgetItemDetails";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                parms[1] = new SqlParameter("@BudgetId", SqlDbType.BigInt);
                parms[1].Value = vBudgetId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    odt.Rows.Add(odr["Id"], odr["Budget_Id"], odr["Budget_Name"], odr["Item_Id"], odr["Item_Name"], odr["Budget_Amount"], odr["Actual_Amount"], odr["Unpaid_Amount"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetItemDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get Event Budget Payment
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetEventBudgetPayment(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                // The typed int, double and DateTime columns convert values as rows are added; a
                // value that does not convert fails the whole call.
                odt.Columns.Add("BudgetItemId", typeof(int));
                odt.Columns.Add("Amount", typeof(double));
                odt.Columns.Add("DateOfPayment", typeof(DateTime));
                odt.Columns.Add("PaymentName");
                odt.Columns.Add("EventId", typeof(int));
                odt.Columns.Add("PayStatus");

                string procName = "spGetEventBudgetPayment";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Amount converts to double, the formatted date converts back to a DateTime at
                    // midnight, and Event_Id converts to int. PayStatus stays text.
                    odt.Rows.Add(odr["Budget_Item_Id"], odr["Amount"], Convert.ToDateTime(odr["Date_Of_Payment"]).ToString("yyyy-MM-dd"), odr["Payment_Name"], odr["Event_Id"], odr["Payment_Status"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventBudgetPayment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get BEstimatedAmt
        /// </summary>
        /// <param name="BudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public double GetBEstimatedAmt(int BudgetItemId, int vEventId)
        {
            try
            {
                ClearErrors();

                string procName = "spGetBEstimatedAmt";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@BudgetItemId", SqlDbType.BigInt);
                parms[0].Value = BudgetItemId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                // A null scalar and a failure both give 0, as in GetBudgetItemAmt.
                double Amt = Convert.ToDouble(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
                return Amt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBEstimatedAmt :" + ex.Message;

                return 0;
            }
        }

        /// <summary>
        /// To Delete Budget Payment
        /// </summary>
        /// <param name="vPaymentId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public bool DeleteBudgetPayment(int vPaymentId, int vEventId)
        {
            try
            {
                ClearErrors();

                // Deletes one payment by its id within an event, whereas
                // DeleteBudgetPaymentByBgtItsId deletes by budget item.
                string procName = "spDeleteBudgetPayment";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@PaymentId", SqlDbType.BigInt);
                parms[0].Value = vPaymentId;
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[1].Value = vEventId;
                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteBudgetPayment :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Get CurrencySymbol
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string  GetCurrencySymbol(int vEventId)
        {
            try
            {
                ClearErrors();

                string procName = "spGetCurrencySymbol";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId; 
                // Convert.ToString returns an empty string for null or DBNull, which is the same
                // value the catch returns.
                string CurrencySymbol = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, procName, parms));
            
                return CurrencySymbol;
            }catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCurrencySymbol :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// To Get Curr Code  and Symbol
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetCurrCodeSymbol(int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("CountryId");
                // The column named CurrencyCode is filled from Country_Code below.
                odt.Columns.Add("CurrencyCode");
                odt.Columns.Add("CurSymbol");

                string procName = "spGetCurrCodeSymbol";
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parms[0].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    odt.Rows.Add(odr["Country_Id"], odr["Country_Code"], odr["Currency_Symbol"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCurrCodeSymbol :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// To Get Budget Reminder Payment
        /// </summary>
        /// <param name="vCurDate"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetBudgetRemiderPayment(DateTime vCurDate, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                DataTable odt = new DataTable();
                odt.Columns.Add("PaymentId");
                odt.Columns.Add("BudgetItemId", typeof(int));
                odt.Columns.Add("Amount", typeof(double));
                odt.Columns.Add("DateOfPayment", typeof(DateTime));
                odt.Columns.Add("PaymentName");
                odt.Columns.Add("EventId", typeof(int));
                odt.Columns.Add("PayStatus");

                string procName = "spGetBudgetRemiderPayment";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@CurrDate", SqlDbType.DateTime);
                // Only the date of vCurDate is sent, so any two times on the same day produce the
                // same parameter text.
                parms[0].Value = vCurDate.ToString("yyyy-MM-dd");
                parms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);                
                parms[1].Value = vEventId;
                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                while (odr.Read())
                {
                    // Same shape as GetEventBudgetPayment, with the payment Id added as the first
                    // column.
                    odt.Rows.Add(odr["Id"], odr["Budget_Item_Id"], odr["Amount"], Convert.ToDateTime(odr["Date_Of_Payment"]).ToString("yyyy-MM-dd"), odr["Payment_Name"], odr["Event_Id"], odr["Payment_Status"]);
                }
                odr.Close();
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBudgetRemiderPayment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
       
        /// <summary>
        /// To Store PaymentNoti Log
        /// </summary>
        /// <param name="vPaymentId"></param>
        /// <param name="vPaymentLogDate"></param>
        /// <returns></returns>
        public bool StorePaymentNotiLog(int vPaymentId, DateTime vPaymentLogDate)
        {
            try
            {
                ClearErrors();

                string procName = "spStorePaymentNotiLog";
                SqlParameter[] parms = new SqlParameter[2];
                parms[0] = new SqlParameter("@PaymentId", SqlDbType.BigInt);
                parms[0].Value = vPaymentId;
                parms[1] = new SqlParameter("@PaymentLogDate", SqlDbType.DateTime);
                // The log timestamp is sent as text to the second.
                parms[1].Value = vPaymentLogDate.ToString("yyyy-MM-dd HH:mm:ss");

                // Execute procedure
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, procName, parms);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StorePaymentNotiLog :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// To Check PaymentNoti Log
        /// </summary>
        /// <param name="vPaymentId"></param>
        /// <param name="vPaymentDay"></param>
        /// <param name="vPaymentMonth"></param>
        /// <param name="vPaymentYear"></param>
        /// <returns></returns>
        public bool CheckPaymentNotiLog(int vPaymentId, int vPaymentDay, int vPaymentMonth, int vPaymentYear)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                // Asks whether a notification log row exists for the payment on the given day,
                // month and year. StorePaymentNotiLog writes such log entries from a payment id
                // and a timestamp.
                string procName = "spCheckPaymentNotiLog";
                SqlParameter[] parms = new SqlParameter[4];
                parms[0] = new SqlParameter("@PaymentId", SqlDbType.BigInt);
                parms[0].Value = vPaymentId;
                parms[1] = new SqlParameter("@PaymentDay", SqlDbType.Int);
                parms[1].Value = vPaymentDay;
                parms[2] = new SqlParameter("@PaymentMonth", SqlDbType.Int);
                parms[2].Value = vPaymentMonth;
                parms[3] = new SqlParameter("@PaymentYear", SqlDbType.Int);
                parms[3].Value = vPaymentYear;

                conn = ocSql.OpenDatabaseConnection();
                SqlDataReader odr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, procName, parms);
                // Only whether any row came back matters; the row contents are never read.
                if (odr.HasRows)
                {
                    odr.Close();
                    return true;
                }
                else
                {
                    odr.Close();
                    return false;
                }

              
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckTaskNotiLog :" + ex.Message;
                // False is also the failure value, so a failed check reads as no log entry unless
                // ErrorFlag is checked.
                return false;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
    }
}
