/*
 * Provides budget, budget-item, payment, item-master, occasion and currency operations for an
 * event as a thin layer over one BudgetDBHelper. Failures come back as a flag and a text log, not
 * as exceptions. Each operation method clears the error state and forwards its arguments to the
 * helper method of the same name (GetBudgetPaymentbyid forwards to GetBudgetPaymentById). It then
 * checks the result against a failure sentinel: null, false, 0 or String.Empty. On failure it
 * throws inside its own try block, so one catch records the error and returns the sentinel. The
 * flag and log are instance fields shared by all operations, so each call replaces the previous
 * call's error state.
 */
#region Namespaces

using System;
using System.Data;

#endregion Namespaces

namespace Budgets
{
    /// <summary>
    /// Holds one helper and the error state of the most recent call. Every operation catches
    /// System.Exception, so callers learn of failure from the returned sentinel or from ErrorFlag,
    /// and read ErrorLog for the reason. Read them right after the call in question, because the
    /// next call on the same instance resets them.
    /// </summary>
    public class BudgetMgnt
    {
        #region Data

        /// <summary>
        /// True after an operation failed. It is false after ClearErrors, which each operation runs
        /// before its work, so it describes only the latest call.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Text of the latest failure, normally the failing method's name, a space, a colon and the
        /// helper's message, e.g. "GetBudgetData :" followed by that message. It is null until
        /// ClearErrors or any operation first runs, because the constructor never sets it, and
        /// String.Empty after a successful call.
        /// </summary>
        private String cErrorLog;
        /// <summary>
        /// Data-access helper assigned once in the constructor and used by every operation. Its own
        /// ErrorFlag and ErrorLog decide whether a sentinel result counts as failure, and supply
        /// the text of this class's log.
        /// </summary>
        private BudgetDBHelper ocBDH;

        #endregion Data

        #region ErrorHandling
        /// <summary>
        /// Clears all accumulated errors.
        /// </summary>
        public void ClearErrors()
        {
            // Both fields are reset together, so a message from an earlier call is never left
            // paired with a fresh false flag.
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }

        /// <summary>
        /// Gets/Sets the error flag, whether is an error has occurred or not.
        /// </summary>
        public bool ErrorFlag
        {
            get
            {
                return cErrorFlag;
            }
            // A value written from outside lasts only until the next operation, which calls
            // ClearErrors before doing anything else.
            set
            {
                cErrorFlag = value;
            }
        }

        /// <summary>
        /// Gets/Sets the error log that has been accumulated.
        /// </summary>
        public String ErrorLog
        {
            // Returns null if read before ClearErrors or any operation has run, since the field
            // has no initial value.
            get
            {
                return cErrorLog;
            }
            // Overwriting the log from outside has the same short life as setting ErrorFlag: the
            // next operation clears it.
            set
            {
                cErrorLog = value;
            }
        }
        #endregion ErrorHandling

        #region Constructors
        /// -----------------------------------------------------------------------------
        /// <summary>
        ///   Constructor of class BudgetMgnt.
        /// </summary>
        /// -----------------------------------------------------------------------------
        public BudgetMgnt()
        {
            // Nothing else assigns ocBDH, so every operation of this object talks to the helper
            // instance created here.
            ocBDH = new BudgetDBHelper();
        }
        #endregion Constructors

        #region DeleteBudgetPaymentByBgtItsId

        /// <summary>
        ///  This function is used to get Delete Payment On Budget delete.
        /// </summary>
        /// <param>int vBudgetItemsId, int vEventId</param>
        public bool DeleteBudgetPaymentByBgtItsId(int vBudgetItemsId, int vEventId)
        {
            try
            {
                // Resetting first keeps a failure from a previous call on this instance from being
                // read as a failure of this call.
                ClearErrors();

                bool lcResult = ocBDH.DeleteBudgetPaymentByBgtItsId(vBudgetItemsId, vEventId);
                // Lenient check: false counts as failure only when the helper also raised its
                // ErrorFlag. If the helper returns false without flagging an error, this method
                // still returns true with ErrorFlag false. The caller then sees the same result as
                // a helper success.
                if (lcResult == false)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        // Throwing here, instead of returning, sends the failure to the single
                        // catch below, which builds the prefixed log. The helper's log text
                        // becomes ex.Message, so a helper log "X" ends up as ErrorLog
                        // "DeleteBudgetPaymentByBgtItsId :X".
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // This catch also receives any exception thrown by the helper call itself. Helper
                // exceptions and helper-reported failures therefore end in the same state: flag
                // set, prefixed log and a false result.
                cErrorFlag = true;
                cErrorLog = "DeleteBudgetPaymentByBgtItsId :" + ex.Message;
                return false;
            }
        }

        #endregion DeleteBudgetPaymentByBgtItsId

        #region GetBudgetItemDataByBgtId

        /// <summary>
        ///  This function is used to get the Data of budget
        /// </summary>
        /// <param>int vBudgetMastId, int vEventId</param>
        public DataTable GetBudgetItemDataByBgtId(int vBudgetMastId, int vEventId)
        {
            try
            {
                // ClearErrors sits inside the try, like the helper call, so everything the method
                // does falls under the one catch.
                ClearErrors();

                DataTable lcResult = ocBDH.GetBudgetItemDataByBgtId(vBudgetMastId, vEventId);
                // Null counts as failure only if the helper's ErrorFlag is set. A null with no
                // helper error is returned as null with ErrorFlag false. Callers must therefore
                // null-check the table even when no error is reported.
                if (lcResult == null)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetItemDataByBgtId :" + ex.Message;
                // The failure sentinel is the same null the lenient path can return without error.
                // A null result alone does not show whether an error occurred; ErrorFlag does.
                return null;
            }
        }

        #endregion GetBudgetItemDataByBgtId

        #region GetEventTypeAndSubTypeById

        /// <summary>
        ///  This function is used to get GetEventTypeAndSubTypeById 
        /// </summary>
        /// <param>int vEventId</param>
        public DataTable GetEventTypeAndSubTypeById(int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetEventTypeAndSubTypeById(vEventId);
                // Strict check: any null from the helper is reported as an error, whether or not
                // the helper set its own flag. The message is whatever the helper's ErrorLog holds
                // at that moment, even if it is empty.
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventTypeAndSubTypeById :" + ex.Message;
                // Because the check above is strict, ErrorFlag false after this call means the
                // returned table is non-null.
                return null;
            }
        }

        #endregion GetEventTypeAndSubTypeById

        #region GetEventOcc
        /// <summary>
        /// This function is used to get Occasion name
        /// </summary>
        /// <param>int vEventId</param>
        public DataTable GetEventOcc(int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetEventOcc(vEventId);
                // Same strict null rule: a call that ends with ErrorFlag false always returns a
                // non-null table, so such a result can be used without a null check. The table may
                // still contain no rows.
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOcc :" + ex.Message;
                // The log is prefixed "GetEventOcc :", which separates these failures from
                // GetOccName's, although both deal with occasions.
                return null;
            }
        }
        #endregion GetEventOcc

        #region GetBudgetCatMasterId

        /// <summary>
        /// This function is used to get Budget Cat Master Id ...
        /// </summary>
        /// <param>string vCatName, int vParentId, decimal vAmount, int vEventId, DateTime vPaymentReminderDate, int vUserId, DateTime vCreatedOn</param>
        public int GetBudgetCatMasterId(string vCatName, int vParentId, decimal vAmount, int vEventId, DateTime vPaymentReminderDate, int vUserId, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();

                // The amount travels as decimal here and in StoreBudgetCatMaster, while the item
                // and payment methods use double. The value is forwarded unchanged, with no
                // rounding or conversion in this layer.
                int lcResult = ocBDH.GetBudgetCatMasterId(vCatName, vParentId, vAmount, vEventId, vPaymentReminderDate, vUserId, vCreatedOn);
                // Zero counts as failure only when the helper flags an error. Example: helper
                // returns 0 with its flag false, so the result is 0, ErrorFlag false and the log
                // empty. Helper returns 0 with its flag true and log "X", so the result is 0,
                // ErrorFlag true and ErrorLog "GetBudgetCatMasterId :X". A caller that needs a
                // real id must test for 0 itself.
                if (lcResult == 0)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetCatMasterId :" + ex.Message;
                // Zero is also the failure sentinel, so after any 0 result, ErrorFlag is what
                // separates an error from a plain zero answer.
                return 0;
            }
        }

        #endregion GetBudgetCatMasterId

        #region Add BudgetCatMaster

        /// <summary>
        ///  This function is used to Add BudgetCatMaster
        /// </summary>
        /// <param>string vCatName, int vParentId, decimal vAmount, int vEventId, DateTime vPaymentReminderDate, int vUserId, DateTime vCreatedOn</param>
        public bool StoreBudgetCatMaster(string vCatName, int vParentId, decimal vAmount, int vEventId, DateTime vPaymentReminderDate, int vUserId, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();

                bool lcResult = ocBDH.StoreBudgetCatMaster(vCatName, vParentId, vAmount, vEventId, vPaymentReminderDate, vUserId, vCreatedOn);
                // Lenient false check, as in DeleteBudgetPaymentByBgtItsId: without a helper error
                // this method returns true although the helper returned false.
                if (lcResult == false)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                // True comes back both for helper success and for an unflagged helper false. Only
                // a flagged false or an exception produces false.
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetCatMaster :" + ex.Message;
                return false;
            }
        }
        #endregion Add BudgetCatMaster

        #region GetOccName

        /// <summary>
        /// This function is used to get Occasion Name
        /// </summary>
        /// <param>int vOccId</param>
        public string GetOccName(int vOccId)
        {
            try
            {
                ClearErrors();

                string lcResult = ocBDH.GetOccName(vOccId);
                // The equality test is only against the empty string. A null from the helper is
                // not equal to String.Empty, so it is passed back as null with no error recorded.
                // An empty name counts as failure only when the helper flags an error.
                if (lcResult == string.Empty)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccName :" + ex.Message;
                // Failure yields String.Empty, the same value an unflagged empty result produces,
                // so check ErrorFlag to tell them apart.
                return string.Empty;
            }
        }
        #endregion GetOccName

        #region StoreBudgetName

        /// <summary>
        ///  This function is used to Store the  Budget Name.
        /// </summary>
        /// <param>string vBudgetName, int vCreatedBy, DateTime vCreatedOn, int vEventId</param>
        public bool StoreBudgetName(string vBudgetName, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();

                bool lcResult = ocBDH.StoreBudgetName(vBudgetName, vCreatedBy, vCreatedOn, vEventId);
                // Strict: any false from the helper is an error, so a true return always means the
                // helper reported success.
                if (lcResult == false)
                {
                    // The exception message is whatever the helper's ErrorLog currently holds. The
                    // failure is recorded with this method's prefix even when that text is empty.
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetName :" + ex.Message;
                return false;
            }
        }

        #endregion StoreBudgetName

        #region GetBudgetNameId

        /// <summary>
        ///  This function is used to get the  Budget Name Id.
        /// </summary>
        /// <param>string vBudgetName, int vCreatedBy, DateTime vCreatedOn, int vEventId</param> 
        public int GetBudgetNameId(string vBudgetName, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();

                int lcResult = ocBDH.GetBudgetNameId(vBudgetName, vCreatedBy, vCreatedOn, vEventId);
                // Strict zero check, unlike GetBudgetCatMasterId: a 0 id always sets ErrorFlag, so
                // a successful return is never 0.
                if (lcResult == 0)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetNameId :" + ex.Message;
                // Returning 0 matches the value that triggered the error above, so callers may
                // test either the result or ErrorFlag.
                return 0;
            }
        }

        #endregion GetBudgetNameId

        #region StoreBudgetMgnt

        /// <summary>
        ///  This function is used to store Budget Table
        /// </summary>
        /// <param>int vBudgetId, double vBudgetAmount, int vItemId, double vActualAmount, int vCreatedBy, 
        ///  DateTime vCreatedOn, int vEventId, string vNote, double vUnpaidAmount, DateTime vPaymentReminderDate</param>
        public bool StoreBudgetMgnt(int vBudgetId, double vBudgetAmount, int vItemId, double vActualAmount, int vCreatedBy,
        DateTime vCreatedOn, int vEventId, string vNote, double vUnpaidAmount, DateTime vPaymentReminderDate)
        {
            try
            {
                ClearErrors();

                // Ten values are forwarded in the helper's parameter order. The three double
                // amounts (budget, actual, unpaid) are passed through without being compared or
                // validated in this layer.
                bool lcResult = ocBDH.StoreBudgetMgnt(vBudgetId, vBudgetAmount, vItemId, vActualAmount, vCreatedBy,
                                                      vCreatedOn, vEventId, vNote, vUnpaidAmount, vPaymentReminderDate);
                // Strict false check. A true result from this method therefore always reflects a
                // true result from the helper.
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetMgnt :" + ex.Message;
                return false;
            }
        }

        #endregion StoreBudgetMgnt

        #region GetBudgetData

        /// <summary>
        ///  This function is used to get Budget Data
        /// </summary>
        /// <param>int vEventId</param>
        public DataTable GetBudgetData(int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetBudgetData(vEventId);
                // Strict null rule: ErrorFlag false after this call guarantees a non-null table,
                // though it may have no rows.
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                // The method-name prefix lets a caller reading the shared ErrorLog see which
                // operation failed, e.g. "GetBudgetData :" plus the helper's message.
                cErrorLog = "GetBudgetData :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetData

        #region GetBudgetDataById

        /// <summary>
        ///  This function is used to get Budget Data By Id
        /// </summary>
        /// <param>int vBudgetId, int vEventId</param>
        public DataTable GetBudgetDataById(int vBudgetId, int vEventId)
        {
            try
            {
                ClearErrors();

                // Arguments are forwarded as (budget id, event id). GetBudgetDataWeb and
                // GetBudgetItemDetails take the same two ints in the reverse order, and a swapped
                // call still compiles.
                DataTable lcResult = ocBDH.GetBudgetDataById(vBudgetId, vEventId);
                // Strict null rule, so callers get either a table or ErrorFlag true, never a
                // silent null.
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetDataById :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetDataById

        #region GetBudgetDataById New
        /// <summary>
        ///  This function is used to get Budget Data By Id for sum amount
        /// </summary>
        /// <param>int vBudgetId, int vEventId</param>
        public DataTable GetBudgetDataByIdNew(int vBudgetId, int vEventId)
        {
            try
            {
                ClearErrors();

                // Same arguments and strict null handling as GetBudgetDataById, but calls the
                // helper's GetBudgetDataByIdNew. Any difference in the returned rows comes from
                // the helper, not from this layer.
                DataTable lcResult = ocBDH.GetBudgetDataByIdNew(vBudgetId, vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                // The prefix names the New variant, so its failures can be told apart from
                // GetBudgetDataById's in the log.
                cErrorLog = "GetBudgetDataByIdNew :" + ex.Message;
                return null;
            }
        }
        #endregion GetBudgetDataById New
        #region GetItemMaster

        /// <summary>
        /// This function is used to get ItemMaster.
        /// </summary>
        /// <param>No parameter because it get the General  Item master.</param>
        public DataTable GetItemMaster()
        {
            try
            {
                ClearErrors();

                // No arguments are passed, so the result does not depend on an event id or user id
                // supplied here.
                DataTable lcResult = ocBDH.GetItemMaster();
                if (lcResult == null)
                {
                    // Strict: a null table is always an error here, even though no arguments could
                    // be at fault.
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetItemMaster :" + ex.Message;
                return null;
            }
        }

        #endregion GetItemMaster

        #region StoreItemMaster

        /// <summary>
        /// This function is used to Store the 'Add item' in the master table.
        /// </summary>
        /// <param>string vItemName, int vCreatedBy</param>
        public bool StoreItemMaster(string vItemName, int vCreatedBy)
        {
            try
            {
                ClearErrors();

                // Only the name and the creator id are forwarded. The name is not trimmed,
                // null-checked or compared with existing items here, so an empty or repeated name
                // reaches the helper as given.
                bool lcResult = ocBDH.StoreItemMaster(vItemName, vCreatedBy);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreItemMaster :" + ex.Message;
                return false;
            }
        }

        #endregion StoreItemMaster

        #region UpdateItemMaster

        /// <summary>
        /// This function is used to update the  Item to the table .
        /// </summary>
        /// <parameters>int vItemId, string vItemName, int vUpdatedBy.</parameters>
        public bool UpdateItemMaster(int vItemId, string vItemName, int vUpdatedBy)
        {
            try
            {
                ClearErrors();

                // No update timestamp is produced in this layer, unlike UpdateBudgetName; only the
                // id, name and updater are forwarded.
                bool lcResult = ocBDH.UpdateItemMaster(vItemId, vItemName, vUpdatedBy);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateItemMaster :" + ex.Message;
                return false;
            }
        }

        #endregion UpdateItemMaster

        #region StoreBudgetPayment

        /// <summary>
        /// Forwards nine payment values for a budget item to the helper's StoreBudgetPayment. The
        /// payment method, payment status and reminder flag are plain ints passed through without
        /// range checks. The false check is strict, so a true return always reflects helper
        /// success, and any failure is logged with the "StoreBudgetPayment :" prefix.
        /// </summary>
        public bool StoreBudgetPayment(int vBudgetItemId, double vBAmount, DateTime vBDateOfPayment, int vBPayMethod, int vCreatedBy,
       int vEventId, string vPaymentName, int vPaymentStatus, int vReminderFlag)
        {
            try
            {
                ClearErrors();

                bool lcResult = ocBDH.StoreBudgetPayment(vBudgetItemId, vBAmount, vBDateOfPayment, vBPayMethod, vCreatedBy,
                                                         vEventId, vPaymentName, vPaymentStatus, vReminderFlag);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetPayment :" + ex.Message;
                return false;
            }
        }

        #endregion StoreBudgetPayment

        #region GetBudgetActualAmt

        /// <summary>
        /// This function is used to get Budget Actual Amt.
        /// </summary>
        public DataTable GetBudgetActualAmt(int vBudgetItemId, int vEventId)
        {
            try
            {
                ClearErrors();

                // Takes the same (budget item id, event id) pair as GetBudgetPayment and
                // GetBudgetPaymentweb; a null from the helper is always an error.
                DataTable lcResult = ocBDH.GetBudgetActualAmt(vBudgetItemId, vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetActualAmt :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetActualAmt

        #region UpdateBudgetActualAmt

        /// <summary>
        ///  This function is used to update Budget Actual Amt
        /// </summary>
        /// <param>int vBudgetItemId, int vEventId, double vActualAmt, double vUnpaidAmt</param>
        public bool UpdateBudgetActualAmt(int vBudgetItemId, int vEventId, double vActualAmt, double vUnpaidAmt)
        {
            try
            {
                ClearErrors();

                // The actual and unpaid amounts are written as supplied. Nothing here derives one
                // from the other or reads GetBudgetActualAmt first, so any such calculation must
                // happen before this call.
                bool lcResult = ocBDH.UpdateBudgetActualAmt(vBudgetItemId, vEventId, vActualAmt, vUnpaidAmt);
                if (lcResult == false)
                {
                    // Strict false check: a true return means the helper reported the update as
                    // done.
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateBudgetActualAmt :" + ex.Message;
                return false;
            }
        }

        #endregion UpdateBudgetActualAmt

        #region GetBudgetName

        /// <summary>
        ///  This function is used to get Budget Name
        /// </summary>
        /// <param>int vBudgetId</param>
        public DataTable GetBudgetName(int vBudgetId)
        {
            try
            {
                ClearErrors();

                // Returns a DataTable, where GetOccName returns a string. A null from the helper
                // is always treated as an error here.
                DataTable lcResult = ocBDH.GetBudgetName(vBudgetId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetName :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetName

        #region UpdateBudgetName

        /// <summary>
        ///  This function is used to update Budget Name
        /// </summary>
        /// <param>int vBudgetId, string vBudgetName, int vUpdatedBy</param>
        public bool UpdateBudgetName(int vBudgetId, string vBudgetName, int vUpdatedBy)
        {
            try
            {
                ClearErrors();

                // The update time comes from the machine's local clock through DateTime.Now
                // instead of a parameter. It therefore reflects the server's time zone and the
                // moment of the call, and callers cannot pass their own time.
                DateTime vUpdatedOn = DateTime.Now;

                // The timestamp is passed to the helper as the fourth argument, after the updater
                // id.
                bool lcResult = ocBDH.UpdateBudgetName(vBudgetId, vBudgetName, vUpdatedBy, vUpdatedOn);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateBudgetName :" + ex.Message;
                return false;
            }
        }

        #endregion UpdateBudgetName

        #region UpdateBudgetItem

        /// <summary>
        /// This function is used to update Budget Item
        /// </summary>
        /// <param>int vBudgetItemId, int vBudgetId, int vItemId, double vBudgetAmount, string vNote, int vUpdatedBy,
        ///  DateTime vUpdatedOn, int vEventId, DateTime vPaymentReminderDate</param>
        public bool UpdateBudgetItem(int vBudgetItemId, int vBudgetId, int vItemId, double vBudgetAmount, string vNote, int vUpdatedBy,
        DateTime vUpdatedOn, int vEventId, DateTime vPaymentReminderDate)
        {
            try
            {
                ClearErrors();

                // Here the update time vUpdatedOn comes from the caller, unlike UpdateBudgetName,
                // which stamps DateTime.Now itself.
                bool lcResult = ocBDH.UpdateBudgetItem(vBudgetItemId, vBudgetId, vItemId, vBudgetAmount, vNote, vUpdatedBy,
                                                        vUpdatedOn, vEventId, vPaymentReminderDate);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateBudgetItem :" + ex.Message;
                return false;
            }
        }

        #endregion UpdateBudgetItem

        #region StoreBudgetItemLog

        /// <summary>
        /// This function is used to Store BudgetItem Log
        /// </summary>
        /// <parameters>int vBudgetItemId, int vBudgetId, int vItemId, double vBudgetAmount, string vNote, int vCreatedBy,
        /// DateTime vCreatedOn, int vEventId, DateTime vPaymentReminderDate</parameters>
        public bool StoreBudgetItemLog(int vBudgetItemId, int vBudgetId, int vItemId, double vBudgetAmount, string vNote, int vCreatedBy,
        DateTime vCreatedOn, int vEventId, DateTime vPaymentReminderDate)
        {
            try
            {
                ClearErrors();

                // Takes the same nine values, in the same order, as UpdateBudgetItem, with a
                // creator in place of an updater, so the arguments of an update call can be reused
                // for this call.
                bool lcResult = ocBDH.StoreBudgetItemLog(vBudgetItemId, vBudgetId, vItemId, vBudgetAmount, vNote, vCreatedBy,
                                                        vCreatedOn, vEventId, vPaymentReminderDate);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                // lcResult can only be true at this point, because false was thrown above. This
                // returns the same value as the "return true" used by the other store methods.
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetItemLog :" + ex.Message;
                return false;
            }
        }

        #endregion StoreBudgetItemLog

        #region GetBudgetPayment

        /// <summary>
        /// This function is used to Get Budget Payment
        /// </summary>
        /// <param>int vBudgetItemId, int vEventId</param>
        public DataTable GetBudgetPayment(int vBudgetItemId, int vEventId)
        {
            try
            {
                ClearErrors();

                // Keyed by budget item and event; GetEventBudgetPayment instead returns payments
                // for a whole event.
                DataTable lcResult = ocBDH.GetBudgetPayment(vBudgetItemId, vEventId);
                if (lcResult == null)
                {
                    // Strict null rule: ErrorFlag false means a usable, non-null table.
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPayment :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetPayment

        #region GetBPaymentDetails

        /// <summary>
        ///  This function is used to get BPayment Details
        /// </summary>
        /// <param>int vBPaymentId, int vBudgetItemId, int vEventId</param>
        public DataTable GetBPaymentDetails(int vBPaymentId, int vBudgetItemId, int vEventId)
        {
            try
            {
                ClearErrors();
                // Takes three keys: the payment id plus the budget item id and event id it is
                // looked up under.
                DataTable lcResult = ocBDH.GetBPaymentDetails(vBPaymentId, vBudgetItemId, vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                // This log is the bare exception message with no method-name prefix, unlike the
                // other operations, so a reader of ErrorLog sees only the helper's text.
                cErrorLog = ex.Message;
                return null;
            }
        }

        #endregion GetBPaymentDetails

        #region UpdateBudgetPayment

        /// <summary>
        /// This function is used to Update Budget Payment
        /// </summary>
        /// <param>int vBPaymentId, int vBudgetItemId, int vEventId, double vBAmount, DateTime vBDateOfPayment,
        /// string vPaymentName, int vPaymentStatus, int vCreatedBy, DateTime vCreatedOn, int vReminderFlag</param>
        public bool UpdateBudgetPayment(int vBPaymentId, int vBudgetItemId, int vEventId, double vBAmount, DateTime vBDateOfPayment,
        string vPaymentName, int vPaymentStatus, int vCreatedBy, DateTime vCreatedOn, int vReminderFlag)
        {
            try
            {
                ClearErrors();

                // Ten values are forwarded in the helper's parameter order. Many share the types
                // int or double, so swapped arguments compile silently. Keep calls in step with
                // this signature.
                bool lcResult = ocBDH.UpdateBudgetPayment(vBPaymentId, vBudgetItemId, vEventId, vBAmount, vBDateOfPayment,
                                                           vPaymentName, vPaymentStatus, vCreatedBy, vCreatedOn, vReminderFlag);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateBudgetPayment :" + ex.Message;
                return false;
            }
        }

        #endregion UpdateBudgetPayment

        #region StoreBPaymentLog

        /// <summary>
        /// This function is used to StoreBPayment Log
        /// </summary>
        /// <param>int vBPaymentId, double vBAmount, DateTime vBDateOfPayment, string vPaymentName,
        ///  int vPaymentStatus, int vEventId, int vCreatedBy, DateTime vCreatedOn</param>
        public bool StoreBPaymentLog(int vBPaymentId, double vBAmount, DateTime vBDateOfPayment, string vPaymentName,
        int vPaymentStatus, int vEventId, int vCreatedBy, DateTime vCreatedOn)
        {
            try
            {
                ClearErrors();

                // The argument order differs from UpdateBudgetPayment. Here vEventId comes after
                // vPaymentStatus, while UpdateBudgetPayment takes it third. Reusing arguments
                // between the two calls needs care.
                bool lcResult = ocBDH.StoreBPaymentLog(vBPaymentId, vBAmount, vBDateOfPayment, vPaymentName, vPaymentStatus, vEventId, vCreatedBy,
                                                        vCreatedOn);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBPaymentLog :" + ex.Message;
                return false;
            }
        }

        #endregion StoreBPaymentLog

        #region DeleteBudget

        /// <summary>
        /// Forwards the budget id with the updater id, update time and event id to the helper. The
        /// false check is strict, so every false from the helper is logged as an error. On success,
        /// lcResult, which can only be true here, is returned.
        /// </summary>
        public bool DeleteBudget(int vBudgetId, int vUpdatedBy, DateTime vUpdatedOn, int vEventId)
        {
            try
            {
                ClearErrors();

                bool lcResult = ocBDH.DeleteBudget(vBudgetId, vUpdatedBy, vUpdatedOn, vEventId);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteBudget :" + ex.Message;
                return false;
            }
        }
        #endregion DeleteBudget
        #region GetWeddingBudAmt

        /// <summary>
        /// Reads a double amount for an event. Because 0 can be a real amount, 0 counts as failure
        /// only when the helper flags an error. Helper 0 with no error gives 0 and ErrorFlag false;
        /// helper 0 with an error gives 0 and ErrorFlag true. Callers must check ErrorFlag rather
        /// than the value.
        /// </summary>
        public double GetWeddingBudAmt(int vEventId)
        {
            try
            {
                ClearErrors();

                double lcResult = ocBDH.GetWeddingBudAmt(vEventId);
                // The comparison is an exact double equality, so only a result of exactly zero
                // reaches the helper-flag test; any nonzero value is returned at once.
                if (lcResult == 0)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetWeddingBudAmt :" + ex.Message;
                return 0;
            }
        }
        #endregion  GetWeddingBudAmt

        #region UpdateWeddingBudget

        /// <summary>
        /// Sends the event's budget amount and a country id to the helper in one call. The amount
        /// is not range-checked here, so zero or negative values pass through. The false check is
        /// strict, so any false result is logged as an error.
        /// </summary>
        public bool UpdateWeddingBudget(int vEventId, double vBudgetAmt, int vCountryId)
        {
            try
            {
                ClearErrors();
                bool lcResult = ocBDH.UpdateWeddingBudget(vEventId, vBudgetAmt, vCountryId);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateWeddingBudget :" + ex.Message;
                return false;
            }
        }
        #endregion UpdateWeddingBudget

        #region GetBudgetItemAmt

        /// <summary>
        /// Same lenient zero rule as GetWeddingBudAmt: 0 with no helper error is returned as a
        /// valid 0 with ErrorFlag false. The first argument is forwarded to the helper unchanged.
        /// </summary>
        public double GetBudgetItemAmt(int BudgetId, int vEventId)
        {
            try
            {
                ClearErrors();

                double lcResult = ocBDH.GetBudgetItemAmt(BudgetId, vEventId);
                if (lcResult == 0)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetItemAmt :" + ex.Message;
                return 0;
            }
        }

        #endregion GetBudgetItemAmt

        #region GetBudAmtEstiAmt

        /// <summary>
        /// This function is used to get BudAmtEstiAmt.
        /// </summary>
        public DataTable GetBudAmtEstiAmt(int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetBudAmtEstiAmt(vEventId);
                // Strict null rule: a table is returned only when the helper produced one.
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudAmtEstiAmt :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudAmtEstiAmt

        #region GetBudgetMaster

        /// <summary>
        /// This function is used to Get Budget Master Data
        /// </summary>
        /// <parameters>int vEventId</parameters>
        public DataTable GetBudgetMaster(int vEventId)
        {
            try
            {
                ClearErrors();
                // The event id is the only key, and any null from the helper is logged as an
                // error.
                DataTable lcResult = ocBDH.GetBudgetMaster(vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetMaster :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetMaster

        #region GetBudgetDataWeb
        /// <summary>
        /// This function is used to GetBudgetDataWeb
        /// </summary>
        /// <param>int vEventId, int BudgetId.</param>
        public DataTable GetBudgetDataWeb(int vEventId, int BudgetId)
        {
            try
            {
                ClearErrors();

                // Arguments are forwarded as (event id, budget id), the reverse of
                // GetBudgetDataById's order. Both are ints, so a swapped call still compiles.
                DataTable lcResult = ocBDH.GetBudgetDataWeb(vEventId, BudgetId);
                // Lenient null rule: a null with no helper error is returned with ErrorFlag false,
                // so callers must null-check the table.
                if (lcResult == null)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetDataWeb :" + ex.Message;
                return null;
            }
        }
        #endregion GetBudgetDataWeb

        #region GetBudgetPaymentbyid

        /// <summary>
        /// Forwards to the helper's GetBudgetPaymentById, with a budget item id and the payid value
        /// passed unchanged. Any null result is logged as an error under this method's own
        /// spelling, "GetBudgetPaymentbyid :".
        /// </summary>
        public DataTable GetBudgetPaymentbyid(int vBudgetItemId, int payid)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetBudgetPaymentById(vBudgetItemId, payid);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPaymentbyid :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetPaymentbyid

        #region GetBudgetDataByIdweb

        /// <summary>
        /// Calls the helper's GetBudgetDataByIdweb with (budget id, event id), the same order as
        /// GetBudgetDataById, under a strict null rule.
        /// </summary>
        public DataTable GetBudgetDataByIdweb(int vBudgetId, int vEventId)
        {

            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetBudgetDataByIdweb(vBudgetId, vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                // The prefix is "GetBudgetDataById :", the same as GetBudgetDataById uses, so the
                // prefix alone does not show which of the two methods failed.
                cErrorLog = "GetBudgetDataById :" + ex.Message;
                return null;
            }
        }
        #endregion GetBudgetDataByIdweb

        #region GetBudgetPaymentweb

        /// <summary>
        /// Calls the helper's GetBudgetPaymentweb with (budget item id, event id), the same key
        /// pair as GetBudgetPayment. Any null from the helper is logged as an error.
        /// </summary>
        public DataTable GetBudgetPaymentweb(int vBudgetItemId, int vEventId)
        {

            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetBudgetPaymentweb(vBudgetItemId, vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPaymentweb :" + ex.Message;
                return null;
            }

        }

        #endregion GetBudgetPaymentweb

        #region AddBudgetMaster

        /// <summary>
        /// This function is used to Store the  Budget Name.
        /// </summary>
        /// <param>string vBudgetName, int vEventId,int vCreatedBy, string vColorName)</param>
        public bool AddBudgetMaster(string vBudgetName, int vEventId, int vCreatedBy, string vColorName)
        {
            try
            {
                ClearErrors();

                // A colour name string is forwarded with the budget name, event and creator.
                // Neither string is validated or trimmed here.
                bool lcResult = ocBDH.AddBudgetMaster(vBudgetName, vEventId, vCreatedBy, vColorName);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "AddBudgetMaster :" + ex.Message;
                return false;
            }
        }

        #endregion AddBudgetMaster

        #region GetItemNameDefault

        /// <summary>
        /// This function is used to get ItemMaster.
        /// </summary>
        /// <param>int vEventType.</param>
        public DataTable GetItemNameDefault(int vEventType)
        {
            try
            {
                ClearErrors();

                // Keyed by an event-type value, not an event id. The int is forwarded unchanged,
                // and a null result is always an error.
                DataTable lcResult = ocBDH.GetItemNameDefault(vEventType);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetItemNameDefault :" + ex.Message;
                return null;
            }
        }

        #endregion GetItemNameDefault

        #region GetBudgetItemDetails

        /// <summary>
        /// Takes (event id, budget id), the same order as GetBudgetDataWeb, and forwards them in
        /// that order. The null check is strict, so a non-null table comes back whenever ErrorFlag
        /// is false.
        /// </summary>
        public DataTable GetBudgetItemDetails(int vEventId, int vBudgetId)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetBudgetItemDetails(vEventId, vBudgetId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetItemDetails :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetItemDetails

        #region GetEventBudgetPayment

        /// <summary>
        /// Keyed only by event id, unlike GetBudgetPayment, which also takes a budget item id. The
        /// null check is strict.
        /// </summary>
        public DataTable GetEventBudgetPayment(int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetEventBudgetPayment(vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventBudgetPayment :" + ex.Message;
                return null;
            }
        }

        #endregion GetEventBudgetPayment

        #region GetBEstimatedAmt
        /// <summary>
        /// Same lenient zero rule as GetWeddingBudAmt and GetBudgetItemAmt: a zero estimate without
        /// a helper error is a valid result with ErrorFlag false.
        /// </summary>
        public double GetBEstimatedAmt(int BudgetItemId, int vEventId)
        {
            try
            {
                ClearErrors();

                double lcResult = ocBDH.GetBEstimatedAmt(BudgetItemId, vEventId);
                if (lcResult == 0)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBEstimatedAmt :" + ex.Message;
                return 0;
            }
        }
        #endregion GetBEstimatedAmt

        #region DeleteBudgetPayment

        /// <summary>
        /// Forwards a single payment id with the event id, where DeleteBudgetPaymentByBgtItsId
        /// works from a budget item id. This method is strict: any false from the helper is an
        /// error, so a true return always reflects helper success.
        /// </summary>
        public bool DeleteBudgetPayment(int vPaymentId, int vEventId)
        {
            try
            {
                ClearErrors();

                bool lcResult = ocBDH.DeleteBudgetPayment(vPaymentId, vEventId);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteBudgetPayment :" + ex.Message;
                return false;
            }
        }

        #endregion DeleteBudgetPayment

        #region GetCurrencyId

        /// <summary>
        /// This function is used to  Get Currency Id
        /// </summary>
        /// <param>string vCountryCode</param>
        public int GetCurrencyId(string vCountryCode)
        {
            try
            {
                ClearErrors();

                // The country code string is forwarded unchanged: it is not trimmed, case-folded
                // or null-checked here.
                int lcResult = ocBDH.GetCurrencyId(vCountryCode);
                // Strict zero check: a 0 id is always an error, so a successful return is never 0.
                if (lcResult == 0)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCurrencyId :" + ex.Message;
                return 0;
            }
        }

        #endregion GetCurrencyId

        #region GetCurrencySymbol

        /// <summary>
        /// This function is used to Get Currency Symbol
        /// </summary>
        /// <param>int vEventId</param>
        public String GetCurrencySymbol(int vEventId)
        {
            try
            {
                ClearErrors();

                string lcResult = ocBDH.GetCurrencySymbol(vEventId);
                // Lenient check: an empty symbol is an error only when the helper flags one. As in
                // GetOccName, a null from the helper is not equal to String.Empty and is returned
                // as null with no error.
                if (lcResult == String.Empty)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCurrencySymbol :" + ex.Message;
                return String.Empty;
            }
        }

        #endregion GetCurrencySymbol

        #region GetBudgetRemiderPayment

        public DataTable GetBudgetRemiderPayment(DateTime vCurDate, int vEventId)
        {
            try
            {
                ClearErrors();

                // .Date truncates the time to midnight of the same day and keeps the DateTime's
                // Kind, so a value at 2 p.m. is sent as 00:00 of that day. The helper always
                // receives a date with a zero time part.
                DataTable lcResult = ocBDH.GetBudgetRemiderPayment(vCurDate.Date, vEventId);
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetRemiderPayment :" + ex.Message;
                return null;
            }
        }

        #endregion GetBudgetRemiderPayment

        #region StorePaymentNotiLog

        /// <summary>
        ///  This function is used to Store Payment Noti Log
        /// </summary>
        /// <param>int vPaymentId, DateTime vPaymentLogDate</param>
        public bool StorePaymentNotiLog(int vPaymentId, DateTime vPaymentLogDate)
        {
            try
            {
                ClearErrors();

                // The log date is forwarded with its time part intact, unlike
                // GetBudgetRemiderPayment, which truncates to the date. CheckPaymentNotiLog takes
                // day, month and year as separate ints, so the time part here is not among that
                // method's arguments.
                bool lcResult = ocBDH.StorePaymentNotiLog(vPaymentId, vPaymentLogDate);
                if (lcResult == false)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StorePaymentNotiLog :" + ex.Message;
                return false;
            }
        }

        #endregion StorePaymentNotiLog

        #region CheckPaymentNotiLog

        /// <summary>
        /// This function is used to Check Payment Noti Log
        /// </summary>
        /// <param>int vPaymentId, int vPaymentDay, int vPaymentMonth, int vPaymentYear</param>
        public bool CheckPaymentNotiLog(int vPaymentId, int vPaymentDay, int vPaymentMonth, int vPaymentYear)
        {
            try
            {
                ClearErrors();

                bool lcResult = ocBDH.CheckPaymentNotiLog(vPaymentId, vPaymentDay, vPaymentMonth, vPaymentYear);
                // False is an ordinary answer here and counts as an error only when the helper
                // flags one. False with ErrorFlag false is a valid negative result; false with
                // ErrorFlag true means the check itself failed. Day, month and year are separate
                // ints and are not validated as a real date here.
                if (lcResult == false)
                {
                    if (ocBDH.ErrorFlag)
                    {
                        throw new System.Exception(ocBDH.ErrorLog);
                    }
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckPaymentNotiLog :" + ex.Message;
                // The failure sentinel false equals the valid negative answer, so callers must
                // read ErrorFlag before acting on a false result.
                return false;
            }
        }
        #endregion CheckPaymentNotiLog

        #region GetCurrCodeSymbol
        /// <summary>
        ///  This function is used to get Currency symbol and code
        /// </summary>
        /// <param>int vEventId</param>
        public DataTable GetCurrCodeSymbol(int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable lcResult = ocBDH.GetCurrCodeSymbol(vEventId);
                // Strict, unlike GetCurrencySymbol's lenient empty-string rule: a null table here
                // is always logged as an error.
                if (lcResult == null)
                {
                    throw new System.Exception(ocBDH.ErrorLog);
                }
                return lcResult;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCurrCodeSymbol :" + ex.Message;
                return null;
            }
        }
        #endregion GetCurrCodeSymbol
    }
}
