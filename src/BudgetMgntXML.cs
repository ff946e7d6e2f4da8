/*
 * Wraps a budget data-layer object for events. It reads the item master, budget lines, payments
 * and currency data as DataTables, works out per-item estimates and paid, pending and spent
 * totals, and returns them as JSON strings built from dictionaries or writes them to XML files.
 * The write methods store, update or delete budget names, lines and payments through the same
 * object and answer with a JSON envelope carrying a Success value. Errors flow through shared
 * state: a failure reported by the data layer's ErrorFlag or ErrorLog is rethrown as an exception.
 * Each catch then records it in this class's own flag and log, prefixed with the method name.
 * Composite methods call sibling methods and read the shared flag right after each call, so that
 * call-then-check order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Budgets;
using System.Data;
using ErrorHandler;
using Jayrock.Json;
using System.Xml;
using System.Globalization;

namespace Budgets
{
    /// <summary>
    /// One data-layer instance and one flag and log pair serve every method. Each call overwrites
    /// them, so ErrorFlag and ErrorLog describe only the most recent call that set or cleared them.
    /// </summary>
    public class BudgetMgntXML
    {
        /// <summary>
        /// Every catch block in this class sets this to true. Composite methods read it immediately
        /// after calling a sibling to decide whether that call failed.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Holds the failing method's prefix plus the exception message. For example, a data-layer
        /// failure inside StoreBudget yields "StoreBudget :" followed by the data layer's own
        /// ErrorLog text.
        /// </summary>
        private string cErrorLog;
        /// <summary>
        /// Created once in the constructor and reused by all methods. When one of its calls returns
        /// null, false or zero, its ErrorFlag and ErrorLog are what this class turns into an
        /// exception.
        /// </summary>
        private BudgetMgnt ocBudget;
        /// <summary>
        /// Only StoreBudgetDefault's catch uses this, handing it the logged text.
        /// </summary>
        ErrorHandlerClass ocErr = new ErrorHandlerClass();

        /// <summary>
        /// Most public methods call this first, so a failure left over from an earlier call does
        /// not make the next call look failed. GetBudgetAllData, GetBudgetAllDataNew and
        /// UpdateWeddingBudget skip it and rely on the sibling methods they call to clear the
        /// state.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        /// <summary>
        /// The setter lets a caller reset or force the flag directly, without going through
        /// ClearErrors.
        /// </summary>
        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        /// <summary>
        /// The data-layer object must exist before any method runs, because every method
        /// dereferences it without a null check.
        /// </summary>
        public BudgetMgntXML()
        {
            ocBudget = new BudgetMgnt();
        }

        /// <summary>
        /// Get Budget Info master
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetAllDataNew(int vEventId)
        {
            // Builds the event totals and one row per master item, and nests each item's budget
            // lines inside its row. The success result is
            // {"Success":"1","Data":[{"TotalDetails":...},{"BudgetData":[...]}]}. Any failure
            // produces {"Success":"0","Data":<log text>} instead.
            try
            {
                // data is the outer envelope. details keeps its two entries in a fixed order, with
                // totals first and item rows second, because they are added in that order further
                // down.
                Dictionary<string, object> data = new Dictionary<string, object>();
                List<Dictionary<string, object>> details = new List<Dictionary<string, object>>();
                Dictionary<string, object> TotalDetails = new Dictionary<string, object>();


                // The totals come back as a JSON string and are nested as a string value. On
                // failure, that method sets ErrorFlag and returns its error text, which stops here.
                string tdetails = GetBudgetTotalDetails(vEventId);
                if (cErrorFlag)
                {
                    // The message rethrown here already carries its own prefix, so the final log
                    // reads "GetBudgetAllDataNewGetBudgetTotalDetails :..." with no separator
                    // between the two names.
                    throw new Exception(cErrorLog);
                }
                TotalDetails.Add("TotalDetails", tdetails);
                // An empty symbol counts as a failure only when the data layer also raised its
                // flag. Otherwise the event simply has no symbol, and the amounts below fall back
                // to the "#,##0.##" format.
                string curSymbol = ocBudget.GetCurrencySymbol(vEventId);
                if (curSymbol == "")
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }
                // The event's budget lines carry ItemId, BudgetAmt and BudGetItemId. Each is read
                // per item below through in-memory filtering rather than with one query per item.
                DataTable dTbudget = ocBudget.GetBudgetData(vEventId);
                if (dTbudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // Each master row supplies ItemId, ItemName and ItemPersen. ItemPersen is used
                // below as a percentage of the event total when an item has no lines.
                DataTable dTItemms = ocBudget.GetItemMaster();
                if (dTItemms == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // A zero total with no error flag is accepted. Items without lines then get a
                // default estimate of zero.
                double dBugAmt = ocBudget.GetWeddingBudAmt(vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                // All payments of the event are loaded once and filtered per line in memory. Rows
                // from this call carry Amount and PayStatus, unlike the per-line payment call,
                // whose rows use pAmount and PaymentStatus.
                DataTable dTbpayment = ocBudget.GetEventBudgetPayment(vEventId);
                if (dTbpayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
                // This starting dictionary is replaced on every iteration, so each output row is a
                // separate object.
                Dictionary<string, string> item = new Dictionary<string, string>();

                // Exactly one output row is produced per master item, in the master table's order,
                // whether or not the event has any lines for that item.
                foreach (DataRow drItem in dTItemms.Rows)
                {
                    // In both branches below, itemWiseBudAmt and BudetAmt receive the same values,
                    // so BudgetAmt and TotalEstimateAmt in the output always carry the same
                    // number.
                    double itemWiseBudAmt = 0;
                    int itemId = Convert.ToInt32(drItem["ItemId"]);
                    string itemName = Convert.ToString(drItem["ItemName"]);
                    double itemPersen = Convert.ToDouble(drItem["ItemPersen"]);
                    double BudetAmt = 0;
                    double ActualAmt = 0;
                    int flag = 0;
                    // Selects the lines entered for this item. For itemId 4 the filter text is
                    // ItemId='4'.
                    DataRow[] drBudgetData = dTbudget.Select("ItemId='" + itemId + "'");
                    // Entered lines take priority over the default percentage. If any exist, their
                    // amounts are summed, their payments are added to the spent figure, and flag 1
                    // marks the item as user-set.
                    if (drBudgetData.Length != 0)
                    {
                        foreach (DataRow drBudget in drBudgetData)
                        {
                            double tmpAmt = Convert.ToDouble(drBudget["BudgetAmt"]);
                            BudetAmt = BudetAmt + Convert.ToDouble(drBudget["BudgetAmt"]);
                            itemWiseBudAmt = itemWiseBudAmt + tmpAmt;
                            int budgetitem = Convert.ToInt32(drBudget["BudGetItemId"]);
                            // Payments are matched to each line by its BudGetItemId. Every payment
                            // status counts toward the spent amount here; the paid and pending
                            // split appears only in the nested line data.
                            DataRow[] drBpayment = dTbpayment.Select("BudgetItemId='" + budgetitem + "'");
                            if (drBpayment.Length != 0)
                            {
                                foreach (DataRow drpayment in drBpayment)
                                {
                                    ActualAmt = ActualAmt + Convert.ToDouble(drpayment["Amount"]);
                                }
                            }
                        }
                        flag = 1;
                    }
                    else
                    {
                        // With no lines, the estimate is the event total times the item percentage
                        // divided by 100, rounded to two places. For example, 333333 × 7 / 100
                        // gives 23333.31. Spent stays at 0.
                        BudetAmt = Math.Round((dBugAmt * itemPersen / 100), 2);
                        flag = 0;
                        itemWiseBudAmt = itemWiseBudAmt + BudetAmt;
                    }
                    item = new Dictionary<string, string>();
                    item.Add("ItemId", Convert.ToString(itemId));
                    item.Add("ItemName", itemName);
                    // Amounts for the rupee symbol go through IndAmount for Indian digit grouping.
                    // Other symbols use "#,##0.##" with the current culture, so 1234567.5 becomes
                    // "1,234,567.5" under a culture that groups by threes with commas.
                    if (curSymbol == "₹")
                    {
                        string bamt = IndAmount(BudetAmt);
                        item.Add("BudgetAmt", bamt);
                        string itemamt = IndAmount(itemWiseBudAmt);
                        item.Add("TotalEstimateAmt", itemamt);
                        string spentamt = IndAmount(ActualAmt);
                        item.Add("SpentAmt", spentamt);
                    }
                    else
                    {
                        item.Add("BudgetAmt", BudetAmt.ToString("#,##0.##"));
                        item.Add("TotalEstimateAmt", itemWiseBudAmt.ToString("#,##0.##"));
                        item.Add("SpentAmt", ActualAmt.ToString("#,##0.##"));
                    }
                    // Flag is "1" when the amount came from entered lines and "0" when it is the
                    // percentage default.
                    item.Add("Flag", Convert.ToString(flag));

                    // The nested lines arrive as a JSON string and stay an escaped string value
                    // inside this row. GetBudgetItemData clears the flag at its start, so the
                    // check below sees only the outcome of this call.
                    string ItemBudgetData = GetBudgetItemData(vEventId, itemId);
                    if (cErrorFlag)
                    {
                        throw new Exception(cErrorLog);
                    }
                    item.Add("BudgetItemData", ItemBudgetData);

                    items.Add(item);
                }
                Dictionary<string, object> bdata = new Dictionary<string, object>();

                bdata.Add("BudgetData", items);

                details.Add(TotalDetails);
                details.Add(bdata);

                data.Add("Success", "1");
                data.Add("Data", details);
                // Jayrock writes the dictionaries as JSON objects and the lists as arrays.
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The prefix has no separator, so a data-layer message "x" is logged as
                // "GetBudgetAllDataNewx".
                cErrorLog = "GetBudgetAllDataNew" + ex.Message;

                // The error envelope keeps the Success key, but Data holds the log text instead of
                // the array.
                Dictionary<string, string> data = new Dictionary<string, string>();

                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                return giveJson(data);
            }
        }

        /// <summary>
        /// Get Budget Info master
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetAllData(int vEventId)
        {
            // Returns the same envelope as GetBudgetAllDataNew, but BudgetData holds
            // GetBudgetData's whole JSON as one string rather than an array, and its item rows
            // carry no nested lines.
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> TotalDetails = new Dictionary<string, string>();


                // GetBudgetTotalDetails clears the shared flag before doing its work, so any flag
                // left by an earlier call cannot trip the check that follows.
                string tdetails = GetBudgetTotalDetails(vEventId);
                if (cErrorFlag)
                {
                    throw new Exception(cErrorLog);
                }
                TotalDetails.Add("TotalDetails", tdetails);
                // GetBudgetData clears the flag again and returns an empty string on failure. That
                // makes the flag, not the returned text, the signal checked next.
                string bdetails = GetBudgetData(vEventId);
                if (cErrorFlag)
                {
                    throw new Exception(cErrorLog);
                }
                // TotalDetails and bdata are separate one-key objects, so the serialized Data is
                // an array of two objects rather than a single merged object.
                Dictionary<string, string> bdata = new Dictionary<string, string>();
                bdata.Add("BudgetData", bdetails);

                details.Add(TotalDetails);
                details.Add(bdata);

                data.Add("Success", "1");
                data.Add("Data", details);
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // As in the newer method, no separator is added, so the log reads
                // "GetBudgetAllData" directly followed by the inner prefix and message.
                cErrorLog = "GetBudgetAllData" + ex.Message;

                Dictionary<string, string> data = new Dictionary<string, string>();

                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                return giveJson(data);
            }
        }

        /// <summary>
        /// Store Budget Info
        /// </summary>
        /// <param name="vBudgetName"></param>
        /// <param name="vBudgetAmount"></param>
        /// <param name="vItemId"></param>
        /// <param name="vActualAmount"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vEventId"></param>
        /// <param name="vNote"></param>
        /// <returns></returns>
        public string StoreBudget(string vBudgetName, double vBudgetAmount, int vItemId, double vActualAmount, int vCreatedBy, int vEventId, string vNote, double vUnpaidAmount, DateTime vPaymentReminderDate)
        {
            // Creates a new budget in three data-layer steps that must run in this order: store
            // the name, look up the id it was given, then store a line under that id.
            try
            {
                ClearErrors();

                // One timestamp is captured and passed to both StoreBudgetName and
                // GetBudgetNameId, so the lookup matches the exact name, user, time and event that
                // were just written.
                DateTime curDate = DateTime.Now;

                bool bResult = ocBudget.StoreBudgetName(vBudgetName, vCreatedBy, curDate, vEventId);
                if (!bResult)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                int vBudgetId = ocBudget.GetBudgetNameId(vBudgetName, vCreatedBy, curDate, vEventId);
                // A zero id without an error flag is not treated as a failure and is passed on to
                // StoreBudgetMgnt unchanged.
                if (vBudgetId == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                // The name step has already succeeded by this point, so a failure here is reported
                // after the name was written.
                bResult = ocBudget.StoreBudgetMgnt(vBudgetId, vBudgetAmount, vItemId, vActualAmount, vCreatedBy, curDate, vEventId, vNote, vUnpaidAmount, vPaymentReminderDate);
                if (!bResult)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                // On success the caller receives {"Success":"1","Data":""}.
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("Data", "");
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudget :" + ex.Message;

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                return giveJson(data);
            }
        }

        /// <summary>
        /// Get Budget Data
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetData(int vEventId)
        {
            // Produces {"BudgetDetails":[...]} with one row per master item, following the same
            // estimate and spent rules as GetBudgetAllDataNew. There is no Success key; on failure
            // it returns an empty string with ErrorFlag set.
            try
            {
                ClearErrors();
                // The symbol only picks the number format. An empty symbol with no data-layer
                // error simply selects the non-rupee format.
                string curSymbol = ocBudget.GetCurrencySymbol(vEventId);
                if (curSymbol == "")
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }
                DataTable dTbudget = ocBudget.GetBudgetData(vEventId);
                if (dTbudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                DataTable dTItemms = ocBudget.GetItemMaster();
                if (dTItemms == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // Used only for items without entered lines. A zero total without an error flag
                // makes those defaults zero.
                double dBugAmt = ocBudget.GetWeddingBudAmt(vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                DataTable dTbpayment = ocBudget.GetEventBudgetPayment(vEventId);
                if (dTbpayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                // For example, an item with lines of 15000 and 5000 that received payments of 3000
                // and 2000 yields BudgetAmt 20000, TotalEstimateAmt 20000, SpentAmt 5000 and Flag
                // 1.
                foreach (DataRow drItem in dTItemms.Rows)
                {
                    double itemWiseBudAmt = 0;
                    int itemId = Convert.ToInt32(drItem["ItemId"]);
                    string itemName = Convert.ToString(drItem["ItemName"]);
                    double itemPersen = Convert.ToDouble(drItem["ItemPersen"]);
                    double BudetAmt = 0;
                    double ActualAmt = 0;
                    int flag = 0;
                    DataRow[] drBudgetData = dTbudget.Select("ItemId='" + itemId + "'");
                    if (drBudgetData.Length != 0)
                    {
                        foreach (DataRow drBudget in drBudgetData)
                        {
                            double tmpAmt = Convert.ToDouble(drBudget["BudgetAmt"]);
                            BudetAmt = BudetAmt + Convert.ToDouble(drBudget["BudgetAmt"]);
                            itemWiseBudAmt = itemWiseBudAmt + tmpAmt;
                            int budgetitem = Convert.ToInt32(drBudget["BudGetItemId"]);
                            // Each line's payments are looked up in the event-wide payment table
                            // by BudgetItemId, and their Amount values are added regardless of
                            // PayStatus.
                            DataRow[] drBpayment = dTbpayment.Select("BudgetItemId='" + budgetitem + "'");
                            if (drBpayment.Length != 0)
                            {
                                foreach (DataRow drpayment in drBpayment)
                                {
                                    ActualAmt = ActualAmt + Convert.ToDouble(drpayment["Amount"]);
                                }
                            }
                        }
                        flag = 1;
                    }
                    else
                    {
                        // The percentage default is rounded to two places. For instance, 250000 ×
                        // 8 / 100 gives 20000 with Flag 0 and SpentAmt 0.
                        BudetAmt = Math.Round((dBugAmt * itemPersen / 100), 2);
                        flag = 0;
                        itemWiseBudAmt = itemWiseBudAmt + BudetAmt;
                    }
                    detail = new Dictionary<string, string>();
                    detail.Add("ItemId", Convert.ToString(itemId));
                    detail.Add("ItemName", itemName);
                    if (curSymbol == "₹")
                    {
                        string budAmt = IndAmount(BudetAmt);
                        detail.Add("BudgetAmt", budAmt);
                        string totalBudAmt = IndAmount(itemWiseBudAmt);
                        detail.Add("TotalEstimateAmt", totalBudAmt);
                        string spentAnt = IndAmount(ActualAmt);
                        detail.Add("SpentAmt", spentAnt);
                    }
                    else
                    {
                        detail.Add("BudgetAmt", BudetAmt.ToString("#,##0.##"));
                        detail.Add("TotalEstimateAmt", itemWiseBudAmt.ToString("#,##0.##"));
                        detail.Add("SpentAmt", ActualAmt.ToString("#,##0.##"));
                    }
                    detail.Add("Flag", Convert.ToString(flag));

                    // Each item's dictionary is added once, after all of its keys are filled, so
                    // every row has the same six keys.
                    details.Add(detail);
                }

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("BudgetDetails", details);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetData :" + ex.Message;
                // Unlike the envelope methods, failure here yields an empty string, so callers
                // must read ErrorFlag or test for empty text.
                return string.Empty;
            }
        }

        /// <summary>
        /// Get Budget Info by Id
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetDataById(int vBudgetId, int vEventId)
        {
            // Lists the lines of one budget and the full item master. The master lets each line's
            // item be compared against, or swapped for, any other item id.
            try
            {
                ClearErrors();
                // If the currency table has several rows, the loop keeps the last one. Only the
                // symbol affects formatting below.
                DataTable dTCurrency = ocBudget.GetCurrCodeSymbol(vEventId);
                if (dTCurrency == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string curSymbol = string.Empty;
                string curCode = string.Empty;
                int Countryid = 0;
                foreach (DataRow drcur in dTCurrency.Rows)
                {
                    curSymbol = Convert.ToString(drcur["CurSymbol"]);
                    curCode = Convert.ToString(drcur["CurrencyCode"]);
                    Countryid = Convert.ToInt32(drcur["CountryId"]);
                }

                DataTable dTBudget = ocBudget.GetBudgetDataById(vBudgetId, vEventId);
                if (dTBudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                DataTable dTItemms = ocBudget.GetItemMaster();
                if (dTItemms == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                // One entry is produced per line of the budget. UpdatedOn and PayRemainDate are
                // rendered by Convert.ToString, which follows the current culture's date format.
                foreach (DataRow drBudget in dTBudget.Rows)
                {
                    detail = new Dictionary<string, string>();
                    detail.Add("BudGetItemId", Convert.ToString(drBudget["BudGetItemId"]));
                    detail.Add("BudgetId", Convert.ToString(drBudget["BudgetId"]));
                    detail.Add("BudgetName", Convert.ToString(drBudget["BudgetName"]));
                    detail.Add("ItemId", Convert.ToString(drBudget["ItemId"]));
                    detail.Add("ItemName", Convert.ToString(drBudget["ItemName"]));
                    double bamt = Convert.ToDouble(drBudget["BudgetAmt"]);
                    if (curSymbol == "₹")
                    {
                        // Rupee amounts get Indian grouping, and other currencies the plain
                        // "0.##" form.
                        string indbamt =  IndAmount(bamt);
                        detail.Add("BudgetAmt", indbamt);
                    }
                    else
                    {
                        // The non-rupee format has no grouping: 12345.678 becomes "12345.68" and
                        // 500 becomes "500".
                        detail.Add("BudgetAmt",string.Format("{0:0.##}", bamt)); 
                    }
                    detail.Add("Note", Convert.ToString(drBudget["Note"]));
                    detail.Add("UpdatedOn", Convert.ToString(drBudget["UpdatedOn"]));
                    detail.Add("PayRemainDate", Convert.ToString(drBudget["PayRemainDate"]));

                    details.Add(detail);
                }

                List<Dictionary<string, string>> itemdatas = new List<Dictionary<string, string>>();

                // Every master item is listed, including ones that this budget does not use.
                foreach (DataRow drItem in dTItemms.Rows)
                {
                    Dictionary<string, string> itemdata = new Dictionary<string, string>();
                    itemdata.Add("ItemId", Convert.ToString(drItem["ItemId"]));
                    itemdata.Add("ItemName", Convert.ToString(drItem["ItemName"]));
                    itemdatas.Add(itemdata);
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("BudgetDetails", details);
                data.Add("ItemDetails", itemdatas);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetDataById :" + ex.Message;
                // Returns an empty string on failure; ErrorFlag and ErrorLog carry the reason.
                return string.Empty;
            }
        }

        private string giveJson(object convertme)
        {
            // Dictionaries serialize as JSON objects, lists as arrays and strings as escaped JSON
            // strings. A JSON string nested as a value therefore stays a string, not an embedded
            // object.
            string json = Jayrock.Json.Conversion.JsonConvert.ExportToString(convertme);
            return json;

        }

        /// <summary>
        /// Store Payment Info
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vAmount"></param>
        /// <param name="vDateOfPayment"></param>
        /// <param name="vPayMethod"></param>
        /// <param name="vCreatedBy"></param>
        public string StoreBudgetPayment(int vBudgetItemId, double vBAmount, DateTime vBDateOfPayment, int vBPayMethod, int vCreatedBy, int vEventId, string vPaymentName, int vPaymentStatus, int vReminderFlag)
        {
            // Stores one payment against a line, then returns that line's freshly recomputed paid,
            // pending, spent and remaining amounts.
            try
            {
                ClearErrors();

                bool bResult = ocBudget.StoreBudgetPayment(vBudgetItemId, vBAmount, vBDateOfPayment, vBPayMethod, vCreatedBy, vEventId, vPaymentName, vPaymentStatus, vReminderFlag);

                if (!bResult)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                // The payments are re-read after the store so that the totals below include the
                // payment just written.
                DataTable dTBPayment = ocBudget.GetEventBudgetPayment(vEventId);
                if (dTBPayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                // This is the line's estimate. Zero without an error flag is accepted, in which
                // case RemAmt becomes the negative of the spent total.
                double dBugAmt = ocBudget.GetBEstimatedAmt(vBudgetItemId, vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                double ActualAmtPaid = 0;
                double ActualAmtPandding = 0;
                // Only payments of this line are kept. PayStatus 1 counts as paid, and any other
                // status counts as pending.
                DataRow[] drBpayment = dTBPayment.Select("BudgetItemId='" + vBudgetItemId + "'");
                if (drBpayment.Length != 0)
                {
                    foreach (DataRow drpayment in drBpayment)
                    {
                        int pstatus = Convert.ToInt32(drpayment["PayStatus"]);
                        if (pstatus == 1)
                        {
                            ActualAmtPaid = ActualAmtPaid + Convert.ToDouble(drpayment["Amount"]);
                        }
                        else
                        {
                            ActualAmtPandding = ActualAmtPandding + Convert.ToDouble(drpayment["Amount"]);
                        }
                    }
                }

                // For example, an estimate of 10000 with 4000 paid and 1500 pending gives SpentAmt
                // 5500.00 and RemAmt 4500.00. RemAmt goes negative when spending exceeds the
                // estimate.
                double ActualAmt = ActualAmtPaid + ActualAmtPandding;
                double remAmt = dBugAmt - ActualAmt;


                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("Data", "");
                // "0.00" always shows two decimals and no grouping, so 1234.5 becomes "1234.50".
                data.Add("PaidAmt", ActualAmtPaid.ToString("0.00"));
                data.Add("PanddingAmt", ActualAmtPandding.ToString("0.00"));
                data.Add("SpentAmt", ActualAmt.ToString("0.00"));
                data.Add("RemAmt", remAmt.ToString("0.00"));
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetPayment :" + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                // The error envelope keeps all six keys, with zero amounts, so callers can read it
                // the same way as a success.
                data.Add("PaidAmt", "0");
                data.Add("PanddingAmt", "0");
                data.Add("SpentAmt", "0");
                data.Add("RemAmt", "0");
                return giveJson(data);
            }
        }
        /// <summary>
        /// Update Budget Master
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vBudgetId"></param>
        /// <param name="vBudgetName"></param>
        /// <returns></returns>
        public string UpdateBudgetMaster(int vBudgetId, string vBudgetName, int vItemId, double vBudgetAmount, int vCreatedBy, int vEventId, string vNote, DateTime vPaymentReminderDate)
        {
            // Renames the budget only if the name changed, and rewrites its line only if the item,
            // amount, note or reminder date changed. Before a line rewrite, the prior line values
            // are logged.
            try
            {
                ClearErrors();
                // When several rows come back, the last one's name is kept. With no rows the name
                // stays empty, so any non-empty new name triggers a rename.
                DataTable dTBudName = ocBudget.GetBudgetName(vBudgetId);
                if (dTBudName == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string budgetName = string.Empty;
                foreach (DataRow drName in dTBudName.Rows)
                {
                    budgetName = Convert.ToString(drName["BudgetName"]);
                }

                // The comparison is ordinal and case-sensitive, so changing "Decor" to "decor"
                // still calls UpdateBudgetName.
                if(budgetName != vBudgetName)
                {
                    bool res = ocBudget.UpdateBudgetName(vBudgetId, vBudgetName, vCreatedBy);
                    if (!res)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                // If the budget has several lines, only the last row's values are compared and
                // updated below.
                DataTable dTBudgetItem = ocBudget.GetBudgetDataByIdNew(vBudgetId, vEventId);
                if (dTBudgetItem == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                int BudgetItemId = 0;
                int itemId = 0;
                double Budgetamt = 0;
                string Note = string.Empty;
                // 1900-01-01 is the starting value when no line row exists. It is kept only until
                // the loop overwrites it.
                DateTime payDate = new DateTime(1900, 1, 1);
                foreach (DataRow drBudgetItem in dTBudgetItem.Rows)
                {
                    BudgetItemId = Convert.ToInt32(drBudgetItem["BudGetItemId"]);
                    itemId = Convert.ToInt32(drBudgetItem["ItemId"]);
                    Budgetamt = Convert.ToDouble(drBudgetItem["BudgetAmt"]);
                    Note = Convert.ToString(drBudgetItem["Note"]);
                    payDate = Convert.ToDateTime(drBudgetItem["PayRemainDate"]);
                }

                // The doubles and DateTimes are compared exactly, time of day included. A stored
                // reminder with a time component never equals a date-only argument, so such a pair
                // always triggers the update.
                if (itemId != vItemId || Budgetamt != vBudgetAmount || Note != vNote || payDate != vPaymentReminderDate)
                {
                    // One timestamp is shared by the update and its log entry, so the two records
                    // carry the same time.
                    DateTime updatedOn = DateTime.Now;

                    // The line id comes from the stored row, not from the caller, and is 0 if the
                    // budget had no line row.
                    bool ress = ocBudget.UpdateBudgetItem(BudgetItemId, vBudgetId, vItemId, vBudgetAmount, vNote, vCreatedBy, updatedOn, vEventId, vPaymentReminderDate);
                    if (!ress)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }

                    // The log is written after the update and receives the item, amount, note and
                    // reminder date read before it, so it keeps the prior values of those fields.
                    bool resss = ocBudget.StoreBudgetItemLog(BudgetItemId, vBudgetId, itemId, Budgetamt, Note, vCreatedBy, updatedOn, vEventId, payDate);
                    if (!resss)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                 
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                // This envelope uses the lowercase key "data", unlike the "Data" key returned by
                // StoreBudget.
                data.Add("data", "");
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateBudgetMaster: " + ex.Message;

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", cErrorLog);
                return giveJson(data);
            }
        }
        /// <summary>
        /// Get Budget Payment Amount
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetPayment(int vBudgetItemId, int vEventId)
        {
            // Returns {"PaymentDetails":[...]} for one line, with amounts, dates and statuses
            // copied as raw text. On failure it returns an empty string.
            try
            {
                ClearErrors();
                DataTable dTBudgetPay = ocBudget.GetBudgetPayment(vBudgetItemId, vEventId);
                if (dTBudgetPay == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                foreach (DataRow drBPay in dTBudgetPay.Rows)
                {
                    detail = new Dictionary<string, string>();
                    // Rows from this call use the pAmount and PaymentStatus columns, not Amount
                    // and PayStatus.
                    detail.Add("PaymentId", Convert.ToString(drBPay["PaymentId"]));
                    detail.Add("BudgetItemId", Convert.ToString(drBPay["BudgetItemId"]));
                    detail.Add("pAmount", Convert.ToString(drBPay["pAmount"]));
                    detail.Add("PaymentDate", Convert.ToString(drBPay["PaymentDate"]));
                    detail.Add("PaymentName", Convert.ToString(drBPay["PaymentName"]));
                    detail.Add("PaymentStatus", Convert.ToString(drBPay["PaymentStatus"]));

                    details.Add(detail);
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("PaymentDetails", details);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPayment :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// To Update Budget Payment
        /// </summary>
        /// <param name="vBPaymentId"></param>
        /// <param name="vBudgetItemId"></param>
        /// <param name="vBAmount"></param>
        /// <param name="vBDateOfPayment"></param>
        /// <param name="vBPayMethod"></param>
        /// <param name="vPaymentName"></param>
        /// <param name="vPaymentStatus"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string UpdateBudgetPayment(int vBPaymentId, int vBudgetItemId, double vBAmount, DateTime vBDateOfPayment, int vBPayMethod, string vPaymentName, int vPaymentStatus, int vCreatedBy, int vEventId, int vRemainderFlag)
        {
            // Updates a payment and writes a log entry only when at least one compared field
            // differs. In every successful case it then returns the line's recomputed totals, as
            // StoreBudgetPayment does.
            try
            {
                ClearErrors();
                // The stored amount is read from the BAmount column. When several rows come back,
                // the last one wins.
                DataTable dTBPaymentDetails = ocBudget.GetBPaymentDetails(vBPaymentId, vBudgetItemId, vEventId);
                if (dTBPaymentDetails == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                double BAmount = 0;
                // With no stored row, the date stays at 1900-01-01 and the amount at 0, so almost
                // any input differs and triggers the update.
                DateTime BPDate = new DateTime(1900, 1, 1);
                string BPName = string.Empty;
                int BPstatus = 0;
                int BRFlag = 0;
                foreach (DataRow drBp in dTBPaymentDetails.Rows)
                {
                    BAmount = Convert.ToDouble(drBp["BAmount"]);
                    BPDate = Convert.ToDateTime(drBp["PaymentDate"]);
                    BPName = Convert.ToString(drBp["PaymentName"]);
                    BPstatus = Convert.ToInt32(drBp["PaymentStatus"]);
                    BRFlag = Convert.ToInt32(drBp["ReminderFlag"]);
                }

                // Five fields are compared. vBPayMethod takes no part in this comparison or in
                // either call below, so a change only to the pay method does nothing.
                if (BAmount != vBAmount || BPDate != vBDateOfPayment || BPName != vPaymentName || BPstatus != vPaymentStatus || BRFlag != vRemainderFlag)
                {
                    DateTime updatedOn = DateTime.Now;
                    bool bResult = ocBudget.UpdateBudgetPayment(vBPaymentId, vBudgetItemId, vEventId, vBAmount, vBDateOfPayment, vPaymentName, vPaymentStatus, vCreatedBy, updatedOn, vRemainderFlag);
                    if (!bResult)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                    // The log receives the new values passed in by the caller.
                    // UpdateBudgetMaster's log instead records the values from before its update.
                    bool bResults = ocBudget.StoreBPaymentLog(vBPaymentId, vBAmount, vBDateOfPayment, vPaymentName, vPaymentStatus, vEventId, vCreatedBy, updatedOn);
                    if (!bResults)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }

                }

                // The payments are re-read after the optional update so that the totals reflect
                // it.
                DataTable dTBPayment = ocBudget.GetEventBudgetPayment(vEventId);
                if (dTBPayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                double dBugAmt = ocBudget.GetBEstimatedAmt(vBudgetItemId, vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                double ActualAmtPaid = 0;
                double ActualAmtPandding = 0;                
                // PayStatus 1 is summed as paid and any other value as pending. The remainder is
                // the line estimate minus both sums.
                DataRow[] drBpayment = dTBPayment.Select("BudgetItemId='" + vBudgetItemId + "'");
                if (drBpayment.Length != 0)
                {
                    foreach (DataRow drpayment in drBpayment)
                    {
                        int pstatus = Convert.ToInt32(drpayment["PayStatus"]);
                        if (pstatus == 1)
                        {
                            ActualAmtPaid = ActualAmtPaid + Convert.ToDouble(drpayment["Amount"]);
                        }
                        else
                        {
                            ActualAmtPandding = ActualAmtPandding + Convert.ToDouble(drpayment["Amount"]);
                        }
                    }
                }

                double ActualAmt = ActualAmtPaid + ActualAmtPandding;
                double remAmt = dBugAmt - ActualAmt;

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                // Success and error envelopes here both use the lowercase "data" key.
                data.Add("data", "");
                data.Add("PaidAmt", ActualAmtPaid.ToString("0.00"));
                data.Add("PanddingAmt", ActualAmtPandding.ToString("0.00"));
                data.Add("SpentAmt", ActualAmt.ToString("0.00"));
                data.Add("RemAmt", remAmt.ToString("0.00"));
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateBudgetPayment: " + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", cErrorLog);
                data.Add("PaidAmt", "0");
                data.Add("PanddingAmt", "0");
                data.Add("SpentAmt", "0");
                data.Add("RemAmt", "0");
                return giveJson(data);
            }
        }
        /// <summary>
        /// To Delete Budget
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vUpdatedBy"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string DeleteBudget(string vBudgetIds, int vUpdatedBy, int vEventId)
        {
            // Deletes one or more budgets, each given as an id in an underscore-joined list. For
            // every budget it first deletes the payments of each of its lines, then the budget
            // itself.
            try
            {
                ClearErrors();
                // "12_15" splits into "12" and "15". Split always returns at least one element, so
                // the length check always passes. An empty segment, from "" or a trailing
                // underscore as in "12_", makes Convert.ToInt32 throw, giving Success "0" after
                // the earlier ids were processed.
                string[] budids = vBudgetIds.Split('_');
                if (budids.Length != 0)
                {
                    for (int i = 0; i <= (budids.Length - 1) ; i++)
                    {
                        int vBudgetId = Convert.ToInt32(budids[i]);

                        // Rows from this call expose the line id as BudgetItemId.
                        DataTable dTBgtItem = ocBudget.GetBudgetItemDataByBgtId(vBudgetId, vEventId);
                        if (dTBgtItem == null)
                        {
                            if (ocBudget.ErrorFlag)
                            {
                                throw new Exception(ocBudget.ErrorLog);
                            }
                        }
                        // Payments are removed line by line before the budget is deleted, so the
                        // budget deletion runs only after every line's payments are gone.
                        foreach (DataRow drBudItem in dTBgtItem.Rows)
                        {
                            int vBudgetItemId = Convert.ToInt32(drBudItem["BudgetItemId"]);
                            bool res = ocBudget.DeleteBudgetPaymentByBgtItsId(vBudgetItemId, vEventId);
                            // False without an error flag is tolerated and the loop moves on to
                            // the next line.
                            if (!res)
                            {
                                if (ocBudget.ErrorFlag)
                                {
                                    throw new Exception(ocBudget.ErrorLog);
                                }
                            }
                        }
            
                        DateTime deletedOn = DateTime.Now;
            
                        // Each budget gets its own deletion timestamp, taken just before its
                        // delete call.
                        bool bResult = ocBudget.DeleteBudget(vBudgetId, vUpdatedBy, deletedOn, vEventId);
                        if (!bResult)
                        {
                            throw new Exception(ocBudget.ErrorLog);
                        }
                    }
                }

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("data", "");
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteBudget: " + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", cErrorLog);
                return giveJson(data);
            }
        }

        /// <summary>
        /// Get Budget Details For Piechart
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetPersenDetails(int vEventId)
        {
            // Works in two passes over the item master. The first totals the event's effective
            // budget from entered lines or percentage defaults, and the second reports each item's
            // amount and share of that total for a chart, with its ColorName.
            try
            {
                ClearErrors();
                // Only the symbol from the last currency row is used, both for formatting and as
                // the returned CurrencySymbol.
                DataTable dTCurrency = ocBudget.GetCurrCodeSymbol(vEventId);
                if (dTCurrency == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string curSymbol = string.Empty;
                string curCode = string.Empty;
                int Countryid = 0;
                foreach (DataRow drcur in dTCurrency.Rows)
                {
                    curSymbol = Convert.ToString(drcur["CurSymbol"]);
                    curCode = Convert.ToString(drcur["CurrencyCode"]);
                    Countryid = Convert.ToInt32(drcur["CountryId"]);
                }
                //calculate wedding budget amount
                DataTable dTbudget = ocBudget.GetBudgetData(vEventId);
                if (dTbudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                DataTable dTItemms = ocBudget.GetItemMaster();
                if (dTItemms == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                double dBugAmt = ocBudget.GetWeddingBudAmt(vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                // For example, item A has lines of 30000 and 20000, and item B has none with a 25
                // percent default on a 200000 total. The first pass gives 50000 + 50000 = 100000.
                double WedBudGetAmount = 0;
                foreach (DataRow drItem in dTItemms.Rows)
                {
                    int itemId = Convert.ToInt32(drItem["ItemId"]);
                    double itemPersen = Convert.ToDouble(drItem["ItemPersen"]);
                    DataRow[] drBudgetData = dTbudget.Select("ItemId='" + itemId + "'");
                    if (drBudgetData.Length != 0)
                    {
                        foreach (DataRow drBudget in drBudgetData)
                        {
                            WedBudGetAmount = WedBudGetAmount + Convert.ToDouble(drBudget["BudgetAmt"]);
                        }
                    }
                    else
                    {
                        WedBudGetAmount = WedBudGetAmount + Math.Round((dBugAmt * itemPersen / 100), 2);
                    }
                }

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                foreach (DataRow drItem in dTItemms.Rows)
                {
                    int itemId = Convert.ToInt32(drItem["ItemId"]);
                    string itemName = Convert.ToString(drItem["ItemName"]);
                    string colorName = Convert.ToString(drItem["ColorName"]);
                    double itemPersen = Convert.ToDouble(drItem["ItemPersen"]);
                    detail = new Dictionary<string, string>();
                    detail.Add("ItemId", Convert.ToString(itemId));
                    detail.Add("ItemName", itemName);
                    detail.Add("ColorName", colorName);
                    double itemwiseBudAmt = 0;
                    DataRow[] drBudgetData = dTbudget.Select("ItemId='" + itemId + "'");
                    if (drBudgetData.Length != 0)
                    {
                        foreach (DataRow drBudget in drBudgetData)
                        {
                            itemwiseBudAmt = itemwiseBudAmt + Convert.ToDouble(drBudget["BudgetAmt"]);
                        }
                    }
                    else
                    {
                        itemwiseBudAmt = itemwiseBudAmt + Math.Round((dBugAmt * itemPersen / 100), 2);
                    }

                    // A zero item amount leaves the share at 0 and skips the division.
                    double ItemPersen = 0;

                    if(itemwiseBudAmt != 0)
                    {
                        // The share is amount × 100 / total, rounded to two places. For example,
                        // 50000 of 180000 gives 27.78.
                        ItemPersen = Math.Round(((itemwiseBudAmt * 100) / WedBudGetAmount),2);
                    }
                    // The share is formatted with the current culture's default double format, for
                    // example "27.78", and is not grouped.
                    detail.Add("ItemPersen", ItemPersen.ToString());
                    if (curSymbol == "₹")
                    {
                        // The cast truncates the fraction, so 20833.33 is shown as 20833, which
                        // the Indian format renders as "20,833". A value of 1234567 becomes
                        // "12,34,567".
                        int iamt = (int)itemwiseBudAmt;
                        string indbamt = IndAmount(iamt);
                        detail.Add("ItemAmt", indbamt);
                    }
                    else
                    {
                        int iamt = (int)itemwiseBudAmt;                        
                        detail.Add("ItemAmt", iamt.ToString("#,##0.##"));
                    }   
                    details.Add(detail);
                }

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("ItemDetails", details);
                data.Add("CurrencySymbol", curSymbol);
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPersenDetails :" + ex.Message;
                // This method returns the log as plain text, not JSON, so callers cannot parse the
                // failure as an envelope.
                return cErrorLog;
            }
        }

        public bool StoreBudgetDefault(double vBudgetAmt,int vUserId,int vEventId,string OccList,int vEventType)
        {
            // Seeds default budgets when the event total is non-zero. Each master item's share of
            // the total goes to the default-name rows for the event type, except item 1, whose
            // share is split evenly across the event's occasions, with one "<occasion> Venue"
            // budget per occasion.
            try
            {
                ClearErrors();

                // A zero total skips all seeding and still returns true.
                if (vBudgetAmt != 0)
                {
                    DataTable dtitem = ocBudget.GetItemMaster();
                    if (dtitem == null)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }

                    // The default rows for the event type carry ItemId, DefaultName and
                    // Percentage.
                    DataTable dtItemDefName = ocBudget.GetItemNameDefault(vEventType);
                    if (dtItemDefName == null)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                    foreach (DataRow drDefault in dtitem.Rows)
                    {
                        int ItemId = Convert.ToInt32(drDefault["ItemId"]);
                        string ItemName = Convert.ToString(drDefault["ItemName"]);
                        double ItemPersen = Convert.ToDouble(drDefault["ItemPersen"]);
                        string ColorName = Convert.ToString(drDefault["ColorName"]);

                        double CalAmt = 0;

                        // Item share: for example, a 100000 total with ItemPersen 20 gives 20000.
                        CalAmt = Math.Round((vBudgetAmt * ItemPersen / 100), 2);
                        // Items without default rows for this event type get no budgets at all.
                        DataRow[] Rows = dtItemDefName.Select("ItemId='" + ItemId + "'");
                        if (Rows.Length != 0)
                        {
                            int RLength = Rows.Length;
                            // For item 1, the count of default rows is replaced by the number of
                            // comma-separated occasions.
                            if(ItemId == 1)
                            {
                                RLength = 0;
                                // Split always yields at least one entry, so an empty list counts
                                // as one occasion.
                                string[] OccListNew = OccList.Split(',');
                                if (OccListNew.Length != 0)
                                {
                                    // This loop only counts, so RLength ends equal to
                                    // OccListNew.Length.
                                    for (int t = 0; t <= (OccListNew.Length - 1) ; t++)
                                    {
                                        RLength++;
                                    }
                                }

                            }

                            double CalAmts = 0;
                            // Only item 1 reaches this split with a count above 1 in practice,
                            // because other items overwrite CalAmts below. For instance, 20000
                            // over 3 occasions gives 6666.67 each.
                            if (RLength > 1)
                            {
                                CalAmts = Math.Round((CalAmt / RLength), 2);
                            }
                            else
                            {
                                CalAmts = CalAmt;
                            }
                            
                            foreach (DataRow drDefaultRow in Rows)
                            {
                                if(ItemId == 1)
                                { 
                                    // The occasion loop runs once for each default row of item 1.
                                    // Two default rows and three occasions therefore store six
                                    // venue budgets.
                                    string[] OccListNew = OccList.Split(',');
                                    if (OccListNew.Length != 0)
                                    {
                                        for (int j = 0; j <= (OccListNew.Length - 1) ; j++)
                                        {
                                            string IName = Convert.ToString(OccListNew[j]);
                                            // The budget name is the occasion text followed by "
                                            // Venue". An empty occasion list produces a single
                                            // budget named " Venue".
                                            string ItsName = IName + " Venue";

                                            // A fresh timestamp is taken for each budget, and the
                                            // same value is used to look the new id up again.
                                            DateTime curDate = DateTime.Now;                   

                                            bool bResult = ocBudget.StoreBudgetName(ItsName, vUserId, curDate, vEventId);
                                            if (!bResult)
                                            {
                                                throw new Exception(ocBudget.ErrorLog);
                                            }

                                            int vBudgetId = ocBudget.GetBudgetNameId(ItsName, vUserId, curDate, vEventId);
                                            if (vBudgetId == 0)
                                            {
                                                if (ocBudget.ErrorFlag)
                                                {
                                                    throw new Exception(ocBudget.ErrorLog);
                                                }
                                            }
                                            DateTime pDate = new DateTime(1900, 1, 1);
                                            // The seeded line gets zero actual, an empty note,
                                            // zero unpaid, and a 1900-01-01 reminder date.
                                            bResult = ocBudget.StoreBudgetMgnt(vBudgetId, CalAmts, ItemId, 0, vUserId, curDate, vEventId, "",0,pDate.Date);
                                            if (!bResult)
                                            {
                                                throw new Exception(ocBudget.ErrorLog);
                                            }
                                        }
                                    }
                                }
                                else
                                { 
                                    string ItsName = Convert.ToString(drDefaultRow["DefaultName"]);
                                    double ItPersen = Convert.ToDouble(drDefaultRow["Percentage"]);

                                    // Non-venue items take their default row's Percentage of the
                                    // item share, replacing the even split. For example, 20000 ×
                                    // 40 / 100 gives 8000.
                                    CalAmts = Math.Round((CalAmt * ItPersen / 100), 2);
                                    DateTime curDate = DateTime.Now;

                                    bool bResult = ocBudget.StoreBudgetName(ItsName, vUserId, curDate, vEventId);
                                    if (!bResult)
                                    {
                                        throw new Exception(ocBudget.ErrorLog);
                                    }

                                    int vBudgetId = ocBudget.GetBudgetNameId(ItsName, vUserId, curDate, vEventId);
                                    if (vBudgetId == 0)
                                    {
                                        if (ocBudget.ErrorFlag)
                                        {
                                            throw new Exception(ocBudget.ErrorLog);
                                        }
                                    }
                                    DateTime pDate = new DateTime(1900, 1, 1);
                                    bResult = ocBudget.StoreBudgetMgnt(vBudgetId, CalAmts, ItemId, 0, vUserId, curDate, vEventId, "",0,pDate.Date);
                                    if (!bResult)
                                    {
                                        throw new Exception(ocBudget.ErrorLog);
                                    }
                                }
                            }
                        }
                    }
                }
                // True means every seeded budget name and line was stored.
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetDefault :" + ex.Message;
                // The log text is passed to the error handler with the "Budget" label before false
                // is returned.
                ocErr.GetErrorMessage("cErrorLog :"+cErrorLog,"Budget");
                return false;
            }
        }

        /// <summary>
        /// Convert Decimal to Ind money format
        /// </summary>
        /// <param name="vAmount"></param>
        /// <returns></returns>
        private string IndAmount(double vAmount)
        {
            // The hi-IN culture groups three digits and then twos, so 1234567.891 becomes
            // "12,34,567.89". The ".##" part drops trailing zeros, so 500 becomes "500".
            try
            {
                CultureInfo hindi = new CultureInfo("hi-IN");
                string mon = String.Format(hindi, "{0:#,0.##}", vAmount);
                return mon;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "IndAmount :" + ex.Message;
                // On failure it returns an empty string and sets the shared flag, which the caller
                // may not check before using the text.
                return "";
            }
        }

        /// <summary>
        /// Get Budget Amt and spent amt
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetTotalDetails(int vEventId)
        {
            // Returns {"BudgetAmt","SpentAmt","EstimatedAmt"} for the event. Here BudgetAmt is the
            // stored event total, SpentAmt sums every payment regardless of status, and
            // EstimatedAmt sums the per-item amounts, using entered lines or percentage defaults.
            try
            {
                ClearErrors();


                double dBugAmt = ocBudget.GetWeddingBudAmt(vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                string curSymbol = ocBudget.GetCurrencySymbol(vEventId);
                if (curSymbol == "")
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                DataTable dTItemms = ocBudget.GetItemMaster();
                if (dTItemms == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                DataTable dTbudget = ocBudget.GetBudgetData(vEventId);
                if (dTbudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                // This is the same per-item rule as GetBudgetData: entered lines are summed when
                // they exist, otherwise the rounded percentage default is used.
                double BudetAmt = 0;
                foreach (DataRow drItem in dTItemms.Rows)
                {
                    int itemId = Convert.ToInt32(drItem["ItemId"]);
                    double itemPersen = Convert.ToDouble(drItem["ItemPersen"]);
                    DataRow[] drBudgetData = dTbudget.Select("ItemId='" + itemId + "'");
                    if (drBudgetData.Length != 0)
                    {
                        foreach (DataRow drBudget in drBudgetData)
                        {
                            BudetAmt = BudetAmt + Convert.ToDouble(drBudget["BudgetAmt"]);
                        }
                    }
                    else
                    {
                        BudetAmt = BudetAmt + Math.Round((dBugAmt * itemPersen / 100), 2);
                    }
                }

                DataTable dTbpayment = ocBudget.GetEventBudgetPayment(vEventId);
                if (dTbpayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                double ActualAmt = 0;

                // Every payment of the event counts toward spent, whatever its status.
                foreach (DataRow drPayment in dTbpayment.Rows)
                {
                    ActualAmt = ActualAmt + Convert.ToDouble(drPayment["Amount"]);
                }

                Dictionary<string, string> data = new Dictionary<string, string>();
                if (curSymbol == "₹")
                {
                    // BudgetAmt shows the stored total, not the sum of lines. The two differ
                    // whenever entered lines stray from their percentages.
                    string bamt = IndAmount(dBugAmt);
                    data.Add("BudgetAmt", bamt);
                    string spamt = IndAmount(ActualAmt);
                    data.Add("SpentAmt", spamt);
                    // The estimate is rounded to a whole number with Math.Round's default to-even
                    // rule, so 123456.78 becomes 123457 and 123456.5 becomes 123456.
                    double estAmt = Math.Round(BudetAmt,0);
                    string estamt = IndAmount(estAmt);
                    data.Add("EstimatedAmt", estamt);
                }
                else
                {
                    data.Add("BudgetAmt", dBugAmt.ToString("#,##0.##"));
                    data.Add("SpentAmt", ActualAmt.ToString("#,##0.##"));
                    double estAmt = Math.Round(BudetAmt,0);
                    data.Add("EstimatedAmt", estAmt.ToString("#,##0.##"));
                }

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetTotalDetails :" + ex.Message;
                // On failure the error text itself is returned, with ErrorFlag set, which callers
                // that nest this string check.
                return cErrorLog;
            }
        }

        /// <summary>
        /// Get Wedding Budget Details
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetFullDetails(int vEventId)
        {
            // Returns the event's stored total and estimate, then one entry per budget with its
            // line amount and payments. BudgetSpent adds up those payments across all budgets.
            try
            {
                ClearErrors();
                //To Get Wedding Budget Amount and Estimated amount
                DataTable dTbudgetAmt = ocBudget.GetBudAmtEstiAmt(vEventId);
                if (dTbudgetAmt == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                double BudgetAmt = 0;
                double EstimatedAmt = 0;
                // The total and estimate come from the last row if several are returned.
                foreach (DataRow drbAmt in dTbudgetAmt.Rows)
                {
                    BudgetAmt = Convert.ToDouble(drbAmt["BudgetAmt"]);
                    EstimatedAmt = Convert.ToDouble(drbAmt["EstimatedAmt"]);
                }

                //To Get Budget Master
                DataTable dTbudMaster = ocBudget.GetBudgetMaster(vEventId);
                if (dTbudMaster == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, object>> budDetails = new List<Dictionary<string, object>>();

                double BudgetSpent = 0;
                // Each budget costs two data-layer calls, one for its lines and one for its line's
                // payments.
                foreach (DataRow drBudget in dTbudMaster.Rows)
                {
                    int BudgetId = Convert.ToInt32(drBudget["BudgetId"]);
                    string BudgetName = Convert.ToString(drBudget["BudgetName"]);

                    double BudAmt = 0;
                    double BSpentAmt = 0;
                    //for To Get Wedding Budget Details
                    DataTable dTbudgetData = ocBudget.GetBudgetDataById(BudgetId, vEventId);
                    if (dTbudgetData == null)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }

                    int BudGetItemId = 0;
                    string ItemName = string.Empty;

                    // Only the last item row of each budget is kept, for its line id, name and
                    // amount.
                    foreach (DataRow drBudData in dTbudgetData.Rows)
                    {
                        BudGetItemId = Convert.ToInt32(drBudData["BudGetItemId"]);
                        ItemName = Convert.ToString(drBudData["ItemName"]);
                        BudAmt = Convert.ToDouble(drBudData["BudgetAmt"]);
                    }

                    //for To Get Budget Payment Details
                    DataTable dtBudgetPayment = ocBudget.GetBudgetPayment(BudGetItemId, vEventId);
                    if (dtBudgetPayment == null)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }

                    // Payments are filtered by BudgetItemId against the line id taken above, then
                    // summed both per budget and for the whole event.
                    DataRow[] drBudPament = dtBudgetPayment.Select("BudgetItemId='" + BudGetItemId + "'", "PaymentDate ASC");
                    if (drBudPament.Length != 0)
                    {
                        foreach (DataRow drBudPayment in drBudPament)
                        {
                            BSpentAmt = BSpentAmt + Convert.ToDouble(drBudPayment["pAmount"]);
                            BudgetSpent = BudgetSpent + Convert.ToDouble(drBudPayment["pAmount"]);
                        }
                    }

                    Dictionary<string, object> details = new Dictionary<string, object>();
                    details.Add("BudgetId", Convert.ToString(BudgetId));
                    details.Add("BudgetName", BudgetName);
                    // Per-budget amounts use "0.00", giving two decimals and no grouping.
                    details.Add("BudgetAmt", BudAmt.ToString("0.00"));
                    details.Add("BudgetSpnt", BSpentAmt.ToString("0.00"));
                    budDetails.Add(details);
                }


                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("Budgets", budDetails);
                data.Add("EstimatedAmt", EstimatedAmt.ToString("0.00"));
                data.Add("BudgetAmt", BudgetAmt.ToString("0.00"));
                data.Add("BudgetSpent", BudgetSpent.ToString("0.00"));

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetFullDetails :" + ex.Message;
                // On failure the log text itself is returned rather than JSON.
                return cErrorLog;
            }
        }

        /// <summary>
        /// Get Budget Payment and Paid Amt
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetDetails(int vBudgetId, int vEventId)
        {
            // Reports one budget's line amount, paid and pending totals, the remainder, and each
            // payment with a running balance.
            try
            {
                ClearErrors();
                //Get BudgetName
                DataTable dTBudName = ocBudget.GetBudgetName(vBudgetId);
                if (dTBudName == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string BudName = string.Empty;
                // When several rows come back, the last row's name is used.
                foreach (DataRow drName in dTBudName.Rows)
                {
                    BudName = Convert.ToString(drName["BudgetName"]);
                }

                DataTable dTbudgetData = ocBudget.GetBudgetDataById(vBudgetId, vEventId);
                if (dTbudgetData == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                int BudGetItemId = 0;
                string ItemName = string.Empty;
                double BudAmt = 0;
                // Only the last line's id, name and amount are kept. A budget with no lines keeps
                // id 0 and amount 0.
                foreach (DataRow drBudData in dTbudgetData.Rows)
                {
                    BudGetItemId = Convert.ToInt32(drBudData["BudGetItemId"]);
                    ItemName = Convert.ToString(drBudData["ItemName"]);
                    BudAmt = Convert.ToDouble(drBudData["BudgetAmt"]);
                }

                //for To Get Budget Payment Details
                DataTable dtBudgetPayment = ocBudget.GetBudgetPayment(BudGetItemId,vEventId);
                if (dtBudgetPayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, object>> budDetails = new List<Dictionary<string, object>>();
                // Payments are sorted by PaymentDate ascending so that each BalAmt is the balance
                // after that payment in date order.
                DataRow[] drBudPament = dtBudgetPayment.Select("BudgetItemId='" + BudGetItemId + "'","PaymentDate ASC");
                double BSpentAmt = 0;
                double BPaidAmt = 0;
                double BPanddigAmt = 0;
                if (drBudPament.Length != 0)
                {
                    // The running balance starts at the line amount. For example, 10000 followed
                    // by payments of 3000 and 2000 gives BalAmt 7000.00 and then 5000.00.
                    double balAmt = BudAmt;
                    foreach (DataRow drBudPayment in drBudPament)
                    {
                        double amount = Convert.ToDouble(drBudPayment["pAmount"]);
                        DateTime PayDate = Convert.ToDateTime(drBudPayment["PaymentDate"]);
                        int PayStatus = Convert.ToInt32(drBudPayment["PaymentStatus"]);
                        string PS = string.Empty;
                        // Here status 0 means pending and every other value means paid, the
                        // reverse of the test used by the totals methods. The two agree only for
                        // statuses 0 and 1.
                        if (PayStatus == 0)
                        {
                            PS = "Pending";
                            BPanddigAmt = BPanddigAmt + amount;
                            balAmt = balAmt - amount;
                        }
                        else
                        {
                            PS = "Paid";
                            BPaidAmt = BPaidAmt + amount;
                            balAmt = balAmt - amount;
                        }
                        BSpentAmt = BSpentAmt + amount;

                        Dictionary<string, object> details = new Dictionary<string, object>();
                        // Payment dates are shown day first, as in "05-11-2023", regardless of
                        // culture.
                        details.Add("PaymentDate", PayDate.ToString("dd-MM-yyyy"));
                        details.Add("PayStatus", PS);
                        details.Add("Amount", amount.ToString("0.00"));
                        details.Add("BalAmt", balAmt.ToString("0.00"));
                        budDetails.Add(details);
                    }
                }

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("BudgetName", BudName);
                data.Add("BudgetAmt", BudAmt.ToString("0.00"));
                data.Add("BudgetPaid", BPaidAmt.ToString("0.00"));
                data.Add("BudgetPending", BPanddigAmt.ToString("0.00"));
                // The remainder subtracts paid and pending alike, so in the example above it is
                // 5000.00.
                double BReaming = BudAmt - BSpentAmt;
                data.Add("BudgetReaming", BReaming.ToString("0.00"));
                // The key is spelled "BudgetIemId", and callers must read it under that spelling.
                data.Add("BudgetIemId", Convert.ToString(BudGetItemId));
                data.Add("BudgetPayments", budDetails);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log holds only the message, while the returned text carries the prefix. This
                // is the reverse of the other methods.
                cErrorLog = ex.Message;
                return "GetBudgetDetails :" + cErrorLog;
            }
        }

        /// <summary>
        /// To get Total Wedding Budget with Item Wise Budget amt and Unpaid amt
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="pFilepath"></param>
        /// <returns></returns>

        public bool GetBudgetTotalDetailsAndBudgetDataXML(int vEventId, string pFilepath)
        {
            // Writes an XML file with a BudgetDetails root holding BudgetAmt, SpentAmtAmt and
            // RemAmt, followed by Items with one Item per budget line. It returns true on success,
            // or false with the flag set.
            try
            {
                ClearErrors();
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                XmlElement BudgetDetails = xmlDoc.CreateElement("BudgetDetails");

                xmlDoc.AppendChild(BudgetDetails);

                double dBugAmt = ocBudget.GetWeddingBudAmt(vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                DataTable dTbudget = ocBudget.GetBudgetData(vEventId);
                if (dTbudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                // Spent here is the sum of the lines' ActualAmt column, not of the payments table.
                double dAcutalAmt = 0;
                foreach (DataRow drData in dTbudget.Rows)
                {
                    double ActualAmt = Convert.ToDouble(drData["ActualAmt"]);
                    dAcutalAmt = dAcutalAmt + ActualAmt;
                }

                // For example, a 500000 total with 120000.5 spent gives RemAmt 379999.50.
                double btot = Math.Round((dBugAmt - dAcutalAmt), 2);

                XmlElement el1 = xmlDoc.CreateElement("BudgetAmt");
                el1.InnerText = dBugAmt.ToString("0.00");
                BudgetDetails.AppendChild(el1);

                XmlElement el2 = xmlDoc.CreateElement("SpentAmtAmt");
                el2.InnerText = dAcutalAmt.ToString("0.00");
                BudgetDetails.AppendChild(el2);

                XmlElement el3 = xmlDoc.CreateElement("RemAmt");
                el3.InnerText = btot.ToString("0.00");
                BudgetDetails.AppendChild(el3);

                XmlElement Items = xmlDoc.CreateElement("Items");

                BudgetDetails.AppendChild(Items);

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                foreach (DataRow drData in dTbudget.Rows)
                {
                    XmlElement ItemDet = xmlDoc.CreateElement("Item");
                    Items.AppendChild(ItemDet);

                    XmlElement BItemId = xmlDoc.CreateElement("BudGetItemId");
                    BItemId.InnerText = Convert.ToString(drData["BudGetItemId"]);
                    ItemDet.AppendChild(BItemId);

                    XmlElement BId = xmlDoc.CreateElement("BudgetId");
                    BId.InnerText = Convert.ToString(drData["BudgetId"]);
                    ItemDet.AppendChild(BId);

                    XmlElement BudgetName = xmlDoc.CreateElement("BudgetName");
                    BudgetName.InnerText = Convert.ToString(drData["BudgetName"]);
                    ItemDet.AppendChild(BudgetName);

                    XmlElement ItemId = xmlDoc.CreateElement("ItemId");
                    ItemId.InnerText = Convert.ToString(drData["ItemId"]);
                    ItemDet.AppendChild(ItemId);

                    XmlElement ItemName = xmlDoc.CreateElement("ItemName");
                    ItemName.InnerText = Convert.ToString(drData["ItemName"]);
                    ItemDet.AppendChild(ItemName);

                    XmlElement BudgetAmt = xmlDoc.CreateElement("BudgetAmt");
                    // BudgetAmt and ActualAmt are written as raw text through the current culture,
                    // while RemainingAmt uses fixed two decimals.
                    BudgetAmt.InnerText = Convert.ToString(drData["BudgetAmt"]);
                    ItemDet.AppendChild(BudgetAmt);

                    XmlElement ActualAmt = xmlDoc.CreateElement("ActualAmt");
                    ActualAmt.InnerText = Convert.ToString(drData["ActualAmt"]);
                    ItemDet.AppendChild(ActualAmt);

                    Dictionary<string, string> detail = new Dictionary<string, string>();
                    detail.Add("BudGetItemId", Convert.ToString(drData["BudGetItemId"]));
                    detail.Add("BudgetId", Convert.ToString(drData["BudgetId"]));
                    detail.Add("BudgetName", Convert.ToString(drData["BudgetName"]));
                    detail.Add("ItemId", Convert.ToString(drData["ItemId"]));
                    detail.Add("ItemName", Convert.ToString(drData["ItemName"]));
                    detail.Add("BudgetAmt", Convert.ToString(drData["BudgetAmt"]));
                    detail.Add("ActualAmt", Convert.ToString(drData["ActualAmt"]));

                    double dBAmt = Convert.ToDouble(drData["BudgetAmt"]);
                    double dRAmt = Convert.ToDouble(drData["ActualAmt"]);
                    // The remaining amount per line is its budget amount minus its actual amount;
                    // 8000 − 2500 is written as "5500.00".
                    double ItemTot = dBAmt - dRAmt;

                    XmlElement ItemTotAmt = xmlDoc.CreateElement("RemainingAmt");
                    ItemTotAmt.InnerText = ItemTot.ToString("0.00");
                    ItemDet.AppendChild(ItemTotAmt);

                    XmlElement ItemUnPAmt = xmlDoc.CreateElement("UnpaidAmount");
                    ItemUnPAmt.InnerText = Convert.ToString(drData["UnpaidAmount"]);
                    ItemDet.AppendChild(ItemUnPAmt);

                    details.Add(detail);
                }

                // XmlDocument.Save writes to the given path and replaces any existing file there.
                // Failures such as a bad path are caught and reported as false.
                xmlDoc.Save(pFilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetTotalDetailsAndBudgetDataXML :" + ex.Message;
               return false;
            }
        }

        public bool GetBudgetDetailsByIdForEditXML(int vEventId, int BudgetId, string pFilepath)
        {
            // Writes a file whose BudgetDetails root directly holds, for each line, a flat run of
            // Id, BudgetName, ItemId, ItemName, BudgetAmt, Note and PayRemDate elements, followed
            // by Items listing the master.
            try
            {
                ClearErrors();
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);
                
                XmlElement BudgetDetails = xmlDoc.CreateElement("BudgetDetails");
                xmlDoc.AppendChild(BudgetDetails);

                double dBugAmt = ocBudget.GetWeddingBudAmt(vEventId);
                if (dBugAmt == 0)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }

                // This call takes both the event and the budget, so only that budget's lines are
                // written.
                DataTable dTbudget = ocBudget.GetBudgetDataWeb(vEventId,BudgetId);
                if (dTbudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                double dAcutalAmt = 0;
                foreach (DataRow drData in dTbudget.Rows)
                {
                    double ActualAmt = Convert.ToDouble(drData["ActualAmt"]);
                    dAcutalAmt = dAcutalAmt + ActualAmt;
                }

                double btot = Math.Round((dBugAmt - dAcutalAmt), 2);

                // Lines are not wrapped in their own elements. With several lines, the same
                // element names repeat in sequence, and readers must rely on their order.
                foreach (DataRow drData in dTbudget.Rows)
                {                    
                    XmlElement BItemId = xmlDoc.CreateElement("Id");
                    BItemId.InnerText = Convert.ToString(drData["BudGetItemId"]);
                    BudgetDetails.AppendChild(BItemId);

                    XmlElement BudgetName = xmlDoc.CreateElement("BudgetName");
                    BudgetName.InnerText = Convert.ToString(drData["BudgetName"]);
                    BudgetDetails.AppendChild(BudgetName);

                    XmlElement ItemId = xmlDoc.CreateElement("ItemId");
                    ItemId.InnerText = Convert.ToString(drData["ItemId"]);
                    BudgetDetails.AppendChild(ItemId);

                    XmlElement ItemName = xmlDoc.CreateElement("ItemName");
                    ItemName.InnerText = Convert.ToString(drData["ItemName"]);
                    BudgetDetails.AppendChild(ItemName);

                    XmlElement BudgetAmt = xmlDoc.CreateElement("BudgetAmt");
                    BudgetAmt.InnerText = Convert.ToString(drData["BudgetAmt"]);
                    BudgetDetails.AppendChild(BudgetAmt);
                    
                    double dBAmt = Convert.ToDouble(drData["BudgetAmt"]);
                    double dRAmt = Convert.ToDouble(drData["ActualAmt"]);
                    double ItemTot = dBAmt - dRAmt;

                    XmlElement Note = xmlDoc.CreateElement("Note");
                    Note.InnerText = Convert.ToString(drData["Note"]);
                    BudgetDetails.AppendChild(Note);

                    XmlElement PayRemDate = xmlDoc.CreateElement("PayRemDate");
                    // The reminder date is read from the RemDate column but written as PayRemDate.
                    PayRemDate.InnerText = Convert.ToString(drData["RemDate"]);
                    BudgetDetails.AppendChild(PayRemDate);
                }

                DataTable dtItemms = ocBudget.GetItemMaster();
                if (dtItemms == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                XmlElement ItemElement = xmlDoc.CreateElement("Items");
                BudgetDetails.AppendChild(ItemElement);

                foreach (DataRow drdT in dtItemms.Rows)
                {
                    XmlElement ItemDetail = xmlDoc.CreateElement("Item");
                    ItemElement.AppendChild(ItemDetail);
                    
                    // The item id is written in an element named "Item" that is nested inside the
                    // outer "Item" element.
                    XmlElement ItemId = xmlDoc.CreateElement("Item");
                    ItemId.InnerText = Convert.ToString(drdT["ItemId"]);
                    ItemDetail.AppendChild(ItemId);

                    XmlElement ItemName = xmlDoc.CreateElement("ItemName");
                    ItemName.InnerText = Convert.ToString(drdT["ItemName"]);
                    ItemDetail.AppendChild(ItemName);
                }

                xmlDoc.Save(pFilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetDetailsByIdForEditXML :" + ex.Message;
                return false;
            }
        }

        public bool GetBudgetDataByIdXML(int vBudgetId, int vEventId, string pfilepath)
        {
            // Writes a BudgetData root with BudgetDetails holding one Budget per line, and
            // ItemDetails holding the item master. Both tables are fetched before the document is
            // built, so a fetch failure writes nothing.
            try
            {
                ClearErrors();
                DataTable dTBudget = ocBudget.GetBudgetDataByIdweb(vBudgetId,vEventId);                
                if (dTBudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                
                DataTable dTItemms = ocBudget.GetItemMaster();
                if (dTItemms == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                XmlElement BudDetails = xmlDoc.CreateElement("BudgetData");
                xmlDoc.AppendChild(BudDetails);

                XmlElement budget = xmlDoc.CreateElement("BudgetDetails");
                XmlElement itemdata = xmlDoc.CreateElement("ItemDetails");
                
                BudDetails.AppendChild(budget);
                BudDetails.AppendChild(itemdata);

                foreach (DataRow drBudget in dTBudget.Rows)
                {
                    XmlElement etBudget = xmlDoc.CreateElement("Budget");
                    budget.AppendChild(etBudget);

                    XmlElement xmlBudGetItemId = xmlDoc.CreateElement("BudGetItemId");
                    xmlBudGetItemId.InnerText = Convert.ToString(drBudget["BudGetItemId"]);
                    etBudget.AppendChild(xmlBudGetItemId);

                    XmlElement xmlBudgetId = xmlDoc.CreateElement("BudgetId");
                    xmlBudgetId.InnerText = Convert.ToString(drBudget["BudgetId"]);
                    etBudget.AppendChild(xmlBudgetId);

                    XmlElement xmlBudgetName = xmlDoc.CreateElement("BudgetName");
                    xmlBudgetName.InnerText = Convert.ToString(drBudget["BudgetName"]);
                    etBudget.AppendChild(xmlBudgetName);

                    XmlElement xmlItemId = xmlDoc.CreateElement("ItemId");
                    xmlItemId.InnerText = Convert.ToString(drBudget["ItemId"]);
                    etBudget.AppendChild(xmlItemId);

                    XmlElement xmlItemName = xmlDoc.CreateElement("ItemName");
                    xmlItemName.InnerText = Convert.ToString(drBudget["ItemName"]);
                    etBudget.AppendChild(xmlItemName);

                    XmlElement xmlBudgetAmt = xmlDoc.CreateElement("BudgetAmt");
                    xmlBudgetAmt.InnerText =Convert.ToString(drBudget["BudgetAmt"]);
                    etBudget.AppendChild(xmlBudgetAmt);

                    double dBAmt = Convert.ToDouble(drBudget["BudgetAmt"]);

                    XmlElement xmlActualAmt = xmlDoc.CreateElement("ActualAmt");
                    xmlActualAmt.InnerText = Convert.ToString(drBudget["ActualAmt"]);
                    etBudget.AppendChild(xmlActualAmt);

                    double dRAmt = Convert.ToDouble(drBudget["ActualAmt"]);

                    XmlElement xmlNote = xmlDoc.CreateElement("Note");
                    xmlNote.InnerText = Convert.ToString(drBudget["Note"]);
                    etBudget.AppendChild(xmlNote);

                    XmlElement xmlUpdatedOn = xmlDoc.CreateElement("UpdatedOn");
                    xmlUpdatedOn.InnerText = Convert.ToString(drBudget["UpdatedOn"]);
                    etBudget.AppendChild(xmlUpdatedOn);

                    XmlElement xmlUnAmt = xmlDoc.CreateElement("UnpaidAmount");
                    xmlUnAmt.InnerText = Convert.ToString(drBudget["UnpaidAmount"]);
                    etBudget.AppendChild(xmlUnAmt);

                    double dUnAmt = Convert.ToDouble(drBudget["UnpaidAmount"]);

                    // Balance is the budget amount minus actual and unpaid, rounded to two places.
                    // For example, 10000 − (2500 + 1500) gives 6000.
                    double dBalAmt = Math.Round((dBAmt - (dRAmt + dUnAmt)), 2);

                    XmlElement BalAmt = xmlDoc.CreateElement("BalanceAmount");
                    // Convert.ToString uses the current culture with no fixed decimals, so 6000 is
                    // written as "6000".
                    BalAmt.InnerText = Convert.ToString(dBalAmt);
                    etBudget.AppendChild(BalAmt);

                    XmlElement xmlPayRemDate = xmlDoc.CreateElement("PayRemainDate");
                    xmlPayRemDate.InnerText = Convert.ToString(drBudget["PayRemainDate"]);
                    etBudget.AppendChild(xmlPayRemDate);                    
                }

                foreach (DataRow drdT in dTItemms.Rows)
                {
                    XmlElement ItemDetail = xmlDoc.CreateElement("Item");
                    itemdata.AppendChild(ItemDetail);

                    XmlElement ItemId = xmlDoc.CreateElement("ItemId");
                    ItemId.InnerText = Convert.ToString(drdT["ItemId"]);
                    ItemDetail.AppendChild(ItemId);

                    XmlElement ItemName = xmlDoc.CreateElement("ItemName");
                    ItemName.InnerText = Convert.ToString(drdT["ItemName"]);
                    ItemDetail.AppendChild(ItemName);
                }

                xmlDoc.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log prefix is "GetBudgetDataById :", the same prefix the JSON method
                // GetBudgetDataById uses.
                cErrorLog = "GetBudgetDataById :" + ex.Message;
                return false;
            }
        }

        public bool GetBudgetPaymentXML(int vBudgetItemId, int vEventId, string pfilepath)
        {
            // Writes a PaymentDetails root whose first child is TotalCount, followed by one
            // PaymentDetail per payment of the line.
            try
            {
                ClearErrors();
                DataTable dTBudgetPay = ocBudget.GetBudgetPaymentweb(vBudgetItemId, vEventId);
                if (dTBudgetPay == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                XmlElement payment = xmlDoc.CreateElement("PaymentDetails");
                xmlDoc.AppendChild(payment);

                XmlElement totalcount = xmlDoc.CreateElement("TotalCount");
                // The count is the number of rows returned, and it is written before the details
                // it counts.
                totalcount.InnerText = dTBudgetPay.Rows.Count.ToString();
                payment.AppendChild(totalcount);

                foreach (DataRow drBPay in dTBudgetPay.Rows)
                {
                    XmlElement paydetails = xmlDoc.CreateElement("PaymentDetail");
                    payment.AppendChild(paydetails);
                    
                    XmlElement xmlPaymentId = xmlDoc.CreateElement("PaymentId");
                    xmlPaymentId.InnerText =Convert.ToString(drBPay["PaymentId"]);
                    paydetails.AppendChild(xmlPaymentId);

                    XmlElement xmlBudgetItemId = xmlDoc.CreateElement("BudgetItemId");
                    xmlBudgetItemId.InnerText = Convert.ToString(drBPay["BudgetItemId"]);
                    paydetails.AppendChild(xmlBudgetItemId);

                    XmlElement xmlpAmount = xmlDoc.CreateElement("pAmount");
                    xmlpAmount.InnerText = Convert.ToString(drBPay["pAmount"]);
                    paydetails.AppendChild(xmlpAmount);

                    XmlElement xmlPaymentDate= xmlDoc.CreateElement("PaymentDate");
                    xmlPaymentDate.InnerText = Convert.ToString(drBPay["PaymentDate"]);
                    paydetails.AppendChild(xmlPaymentDate);

                    XmlElement xmlPaymentName = xmlDoc.CreateElement("PaymentName");
                    xmlPaymentName.InnerText = Convert.ToString(drBPay["PaymentName"]);
                    paydetails.AppendChild(xmlPaymentName);

                    XmlElement xmlPaymentStatus = xmlDoc.CreateElement("PaymentStatus");
                    xmlPaymentStatus.InnerText = Convert.ToString(drBPay["PaymentStatus"]);
                    paydetails.AppendChild(xmlPaymentStatus);
                }

                xmlDoc.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPaymentXML :" + ex.Message;
                return false;
            }
        }
       

        public bool GetBudgetPaymentbyidXML(int vBudgetItemId, int paymentid, string pfilepath)
        {
            // Writes one payment as the root element. XmlDocument allows only one root, so a
            // second returned row makes AppendChild throw, and the method returns false.
            try
            {
                ClearErrors();
                DataTable dTBudgetPay = ocBudget.GetBudgetPaymentbyid(vBudgetItemId, paymentid);
                if (dTBudgetPay == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                foreach (DataRow drBPay in dTBudgetPay.Rows)
                {
                    XmlElement payment = xmlDoc.CreateElement("PaymentDetail");
                    xmlDoc.AppendChild(payment);

                    XmlElement xmlPaymentId = xmlDoc.CreateElement("PaymentId");
                    xmlPaymentId.InnerText = Convert.ToString(drBPay["PaymentId"]);
                    payment.AppendChild(xmlPaymentId);

                    XmlElement xmlBudgetItemId = xmlDoc.CreateElement("BudgetItemId");
                    xmlBudgetItemId.InnerText = Convert.ToString(drBPay["BudgetItemId"]);
                    payment.AppendChild(xmlBudgetItemId);

                    XmlElement xmlpAmount = xmlDoc.CreateElement("pAmount");
                    xmlpAmount.InnerText = Convert.ToString(drBPay["pAmount"]);
                    payment.AppendChild(xmlpAmount);

                    XmlElement xmlPaymentDate = xmlDoc.CreateElement("PaymentDate");
                    xmlPaymentDate.InnerText = Convert.ToString(drBPay["PaymentDate"]);
                    payment.AppendChild(xmlPaymentDate);

                    XmlElement xmlPaymentName = xmlDoc.CreateElement("PaymentName");
                    xmlPaymentName.InnerText = Convert.ToString(drBPay["PaymentName"]);
                    payment.AppendChild(xmlPaymentName);

                    XmlElement xmlPaymentStatus = xmlDoc.CreateElement("PaymentStatus");
                    xmlPaymentStatus.InnerText = Convert.ToString(drBPay["PaymentStatus"]);
                    payment.AppendChild(xmlPaymentStatus);
                }

                xmlDoc.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPaymentbyidXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Budget Payment Data By Id
        /// </summary>
        /// <param name="vBudgetItemId"></param>
        /// <param name="paymentid"></param>
        /// <returns></returns>
        public string GetBudgetPaymentbyId(int vBudgetItemId, int paymentid)
        {
            // Returns one payment as a flat JSON object. Zero rows give "{}", and a second row
            // would repeat keys, making Add throw, so the method returns an empty string.
            try
            {
                ClearErrors();
                DataTable dTBudgetPay = ocBudget.GetBudgetPaymentbyid(vBudgetItemId, paymentid);
                if (dTBudgetPay == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                
                Dictionary<string, string> data = new Dictionary<string, string>();
                
                foreach (DataRow drBPay in dTBudgetPay.Rows)
                {

                    data.Add("PaymentId", Convert.ToString(drBPay["PaymentId"]));
                    data.Add("BudgetItemId", Convert.ToString(drBPay["BudgetItemId"]));
                    data.Add("pAmount", Convert.ToString(drBPay["pAmount"]));
                    data.Add("PaymentDate", Convert.ToString(drBPay["PaymentDate"]));
                    data.Add("PaymentName", Convert.ToString(drBPay["PaymentName"]));
                    data.Add("PaymentStatus", Convert.ToString(drBPay["PaymentStatus"]));
                    data.Add("ReminderFlag", Convert.ToString(drBPay["ReminderFlag"]));
                }

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPaymentbyId :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Delete Budget
        /// </summary>
        /// <param name="vBudgetIds"></param>
        /// <param name="vUpdatedBy"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string DeleteBudgetWeb(string vBudgetIds, int vUpdatedBy, int vEventId)
        {
            // Deletes the budgets in an underscore-joined list without first deleting their
            // payments. The loop stops before the last segment, so "12_15_" deletes 12 and 15,
            // while "12_15" deletes only 12.
            try
            {
                ClearErrors();
                string[] budids = vBudgetIds.Split('_');
                if (budids.Length != 0)
                {
                    for (int i = 0; i <= (budids.Length - 2) ; i++)
                    {
                        int vBudgetId = Convert.ToInt32(budids[i]);

                        DateTime deletedOn = DateTime.Now;

                        bool bResult = ocBudget.DeleteBudget(vBudgetId, vUpdatedBy, deletedOn, vEventId);
                        if (!bResult)
                        {
                            throw new Exception(ocBudget.ErrorLog);
                        }
                    }
                }

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("data", "");
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // This method logs under the "DeleteBudget: " prefix, the same one DeleteBudget
                // uses.
                cErrorLog = "DeleteBudget: " + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", cErrorLog);
                return giveJson(data);
            }
        }

        public string AddBudgetMaster(string vBudgetName, int vEventId, int vCreatedBy, string vColorName) 
        {
            // Adds one budget master row with a name and colour, and answers with the Success
            // envelope.
            try
            {
                ClearErrors();

                bool bResult = ocBudget.AddBudgetMaster(vBudgetName, vEventId, vCreatedBy, vColorName);
                if (!bResult)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("Data", "");
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "AddBudgetMaster :" + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                return giveJson(data);
            }
        }

        /// <summary>
        /// Store Budget Header Info
        /// </summary>
        /// <param name="vBudgetAmount"></param>
        /// <param name="vItemId"></param>
        /// <param name="vActualAmount"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="vEventId"></param>
        /// <param name="vNote"></param>
        /// <returns></returns>
        public string StoreBudgetNew(int vBudgetId, double vBudgetAmount, int vItemId, double vActualAmount, int vCreatedBy, int vEventId, string vNote, double vUnpaidAmount, DateTime vPaymentReminderDate)
        {
            // Stores a line under an existing budget id. Unlike StoreBudget, it creates no name
            // first.
            try
            {
                ClearErrors();

                DateTime curDate = DateTime.Now;

                // The line's creation time is taken here, just before the store.
                bool bResult = ocBudget.StoreBudgetMgnt(vBudgetId, vBudgetAmount, vItemId, vActualAmount, vCreatedBy, curDate, vEventId, vNote, vUnpaidAmount, vPaymentReminderDate);
                if (!bResult)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("Data", "");
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreBudgetNew :" + ex.Message;

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                return giveJson(data);
            }
        }

        /// <summary>
        /// Get Budget Master
        /// </summary>
        /// <returns></returns>
        public string GetBudgetMaster(int vEventId)
        {
            // Lists the event's budgets under "ItemDetails", with BudgetId and BudgetName placed
            // under the keys ItemId and ItemName.
            try
            {
                ClearErrors();

                DataTable dTimst = ocBudget.GetBudgetMaster(vEventId);
                if (dTimst == null)
                {
                     throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                foreach (DataRow drItem in dTimst.Rows)
                {
                    detail = new Dictionary<string, string>();
                    detail.Add("ItemId", Convert.ToString(drItem["BudgetId"]));
                    detail.Add("ItemName", Convert.ToString(drItem["BudgetName"]));
                    details.Add(detail);
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("ItemDetails", details);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetMaster :" + ex.Message;
                // On failure the log text is returned rather than JSON.
                return cErrorLog;
            }
        }

        public string GetBudgetItemData(int vEventId, int vItemId)
        {
            // Lists one item's lines within an event, each with its amount and its paid, pending
            // and spent payment totals. It returns {"BudgetDetails":[...]}, or an empty string on
            // failure.
            try
            {
                ClearErrors();
                string curSymbol = ocBudget.GetCurrencySymbol(vEventId);
                if (curSymbol == "")
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }
                DataTable dTbudget = ocBudget.GetBudgetItemDetails(vEventId,vItemId);
                if (dTbudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }


                // All event payments are loaded on every call. GetBudgetAllDataNew calls this once
                // per master item, so the same table is reloaded for each item.
                DataTable dTbpayment = ocBudget.GetEventBudgetPayment(vEventId);
                if (dTbpayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                foreach (DataRow drBudget in dTbudget.Rows)
                {
                    detail = new Dictionary<string, string>();
                    detail.Add("BudGetItemId", Convert.ToString(drBudget["BudGetItemId"]));
                    int budgetitem = Convert.ToInt32(drBudget["BudGetItemId"]);
                    detail.Add("BudgetId", Convert.ToString(drBudget["BudgetId"]));
                    detail.Add("BudgetName", Convert.ToString(drBudget["BudgetName"]));
                    detail.Add("ItemId", Convert.ToString(drBudget["ItemId"]));
                    detail.Add("ItemName", Convert.ToString(drBudget["ItemName"]));
                    if (curSymbol == "₹")
                    {
                        double tmpAmt = Convert.ToDouble(drBudget["BudgetAmt"]);
                         string damt = IndAmount(tmpAmt);
                         detail.Add("BudgetAmt", damt);
                    }
                    else
                    {
                        double tmpAmt = Convert.ToDouble(drBudget["BudgetAmt"]);
                        detail.Add("BudgetAmt",tmpAmt.ToString("#,##0.##"));
                    }

                    double PaidAmt = 0;
                    double PendingAmt = 0;
                    // Status 1 counts as paid and any other status as pending.
                    DataRow[] drBpayment = dTbpayment.Select("BudgetItemId='" + budgetitem + "'");
                    if (drBpayment.Length != 0)
                    {
                        foreach (DataRow drpayment in drBpayment)
                        {
                            int pstatus = Convert.ToInt32(drpayment["PayStatus"]);
                            if (pstatus == 1)
                            {
                                PaidAmt = PaidAmt + Convert.ToDouble(drpayment["Amount"]);
                            }
                            else
                            {
                                PendingAmt = PendingAmt + Convert.ToDouble(drpayment["Amount"]);
                            }
                        }
                    }
                    // Spent is paid plus pending. For example, 4000 paid and 1500 pending give
                    // 5500, written as "5,500" in the non-rupee format.
                    double totSpentAmt = PaidAmt + PendingAmt;
                    if (curSymbol == "₹")
                    {
                        string bamt = IndAmount(PaidAmt);
                        detail.Add("PaidAmt", bamt);
                        string pamt = IndAmount(PendingAmt);
                        detail.Add("PanddingAmt", pamt);
                        string spamt = IndAmount(totSpentAmt);
                        detail.Add("SpentAmt", spamt);
                    }
                    else
                    {
                        detail.Add("PaidAmt", PaidAmt.ToString("#,##0.##"));
                        detail.Add("PanddingAmt", PendingAmt.ToString("#,##0.##"));
                        detail.Add("SpentAmt", totSpentAmt.ToString("#,##0.##"));
                    }
                    
                    details.Add(detail);
                }

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("BudgetDetails", details);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetItemData :" + ex.Message;
                return string.Empty;
            }
        }

        public string UpdateWeddingBudget(int vEventId, double vBudgetAmt,string vCurrencyCode,int vUserId,int vDefaultFlag)
        {
            // Gathers the event's occasion list, stores the new total and currency, and seeds
            // default budgets when the flag is 1. It then returns the event's currency symbol,
            // code and country id.
            try
            {
                int vCountryId = 0;

                // An empty currency code skips the lookup and passes country id 0 to the update.
                if (vCurrencyCode != "")
                {
                    vCountryId = ocBudget.GetCurrencyId(vCurrencyCode);
                    if (vCountryId == 0)
                    {
                        if (ocBudget.ErrorFlag)
                        {
                            throw new Exception(ocBudget.ErrorLog);
                        }
                    }
                }
                // The occasion names are joined with commas, so the names "A" and "B" give "A,B".
                // This string feeds the venue budgets in StoreBudgetDefault.
                string Occlist = "";
                DataTable dTOcc = ocBudget.GetEventOcc(vEventId);
                if (dTOcc == null)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }
                foreach (DataRow drOcc in dTOcc.Rows)
                {
                    int OccId = Convert.ToInt32(drOcc["OccId"]);
                    string OccTypeName = Convert.ToString(drOcc["OccName"]);
                    if (Occlist == "")
                    {
                        Occlist = Occlist + OccTypeName;
                    }
                    else
                    {
                        Occlist = Occlist + ",";
                        Occlist = Occlist + OccTypeName;
                    }
                }

                // The total is stored before seeding, and seeding uses the vBudgetAmt argument
                // rather than re-reading the stored value.
                bool bres = ocBudget.UpdateWeddingBudget(vEventId, vBudgetAmt, vCountryId);
                if (!bres)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                int vEventType = 0, vEventSubType = 0;
                DataTable dTEvent = ocBudget.GetEventTypeAndSubTypeById(vEventId);
                if (dTEvent == null)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }
                // If several event rows come back, the last one's type is the one used for
                // seeding.
                foreach (DataRow drEvent in dTEvent.Rows)
                {
                    vEventType = Convert.ToInt32(drEvent["EventType"]);
                    vEventSubType = Convert.ToInt32(drEvent["SubEventType"]);
                }
                // StoreBudgetDefault records its own prefixed log, so a seeding failure ends up
                // logged as "UpdateWeddingBudget :StoreBudgetDefault :...".
                if (vDefaultFlag == 1)
                {
                    bool bresult = StoreBudgetDefault(vBudgetAmt, vUserId, vEventId, Occlist, vEventType);
                    if (!bresult)
                    {
                        throw new Exception(cErrorLog);
                    }
                }

                // The currency is read after the update and seeding steps, and the last row wins.
                DataTable dTCurrency = ocBudget.GetCurrCodeSymbol(vEventId);
                if (dTCurrency == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string curSymbol = string.Empty;
                string curCode = string.Empty;
                int Countryid = 0;
                foreach (DataRow drcur in dTCurrency.Rows)
                {
                    curSymbol = Convert.ToString(drcur["CurSymbol"]);
                    curCode = Convert.ToString(drcur["CurrencyCode"]);
                    Countryid = Convert.ToInt32(drcur["CountryId"]);
                }

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("Data", "");
                data.Add("CurrencySymbol", curSymbol);
                data.Add("CurrencyCode", curCode);
                data.Add("CountryId", Convert.ToString(Countryid));

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateWeddingBudget :" + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                // The error envelope carries an empty CurrencySymbol but omits CurrencyCode and
                // CountryId.
                data.Add("CurrencySymbol", "");
                return giveJson(data);
            }
        }
        /// <summary>
        /// Get Budget Item Details of a budget
        /// </summary>
        /// <param name="vBudgetId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetBudgetItemDetails(int vBudgetId, int vEventId)
        {
            // Lists one budget's lines, each with paid, pending, spent and remaining amounts, plus
            // the payment list of its last line. It returns
            // {"BudgetDetails":[...],"Payment":[...]}, or an empty string on failure.
            try
            {
                ClearErrors();
                DataTable dTCurrency = ocBudget.GetCurrCodeSymbol(vEventId);
                if (dTCurrency == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string curSymbol = string.Empty;
                string curCode = string.Empty;
                int Countryid = 0;
                foreach (DataRow drcur in dTCurrency.Rows)
                {
                    curSymbol = Convert.ToString(drcur["CurSymbol"]);
                    curCode = Convert.ToString(drcur["CurrencyCode"]);
                    Countryid = Convert.ToInt32(drcur["CountryId"]);
                }

                DataTable dTbpayment = ocBudget.GetEventBudgetPayment(vEventId);
                if (dTbpayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                DataTable dTBudget = ocBudget.GetBudgetDataById(vBudgetId, vEventId);
                if (dTBudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // After the loop, this holds the last line's id, which is the only one used to
                // fetch the payment list. It stays 0 if the budget has no lines.
                int BudGetItemId = 0;
                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                foreach (DataRow drBudget in dTBudget.Rows)
                {
                    detail = new Dictionary<string, string>();
                    detail.Add("BudGetItemId", Convert.ToString(drBudget["BudGetItemId"]));
                    BudGetItemId = Convert.ToInt32(drBudget["BudGetItemId"]);
                    detail.Add("BudgetId", Convert.ToString(drBudget["BudgetId"]));
                    detail.Add("BudgetName", Convert.ToString(drBudget["BudgetName"]));
                    detail.Add("ItemId", Convert.ToString(drBudget["ItemId"]));
                    detail.Add("ItemName", Convert.ToString(drBudget["ItemName"]));
                    double tmpAmt = Convert.ToDouble(drBudget["BudgetAmt"]);
                    if (curSymbol == "₹")
                    {
                        string damt = IndAmount(tmpAmt);
                        detail.Add("BudgetAmt", damt);
                    }
                    else
                    {

                        detail.Add("BudgetAmt", tmpAmt.ToString("#,##0.##"));
                    }
                    detail.Add("Note", Convert.ToString(drBudget["Note"]));

                    double PaidAmt = 0;
                    double PendingAmt = 0;
                    DataRow[] drBpayment = dTbpayment.Select("BudgetItemId='" + BudGetItemId + "'");
                    if (drBpayment.Length != 0)
                    {
                        foreach (DataRow drpayment in drBpayment)
                        {
                            // Status 1 is summed as paid into PaidAmt, and anything else as
                            // pending into PendingAmt. Remaining is the line amount minus both.
                            int pstatus = Convert.ToInt32(drpayment["PayStatus"]);
                            if (pstatus == 1)
                            {
                                PaidAmt = PaidAmt + Convert.ToDouble(drpayment["Amount"]);
                            }
                            else
                            {
                                PendingAmt = PendingAmt + Convert.ToDouble(drpayment["Amount"]);
                            }
                        }
                    }
                    double totActAmt = PaidAmt + PendingAmt;
                    // The remainder is the line amount minus paid and pending. For example, 10000
                    // − (4000 + 1500) gives 4500, and it goes negative when payments exceed the
                    // line amount.
                    double totRemAmt = tmpAmt - totActAmt;
                    if (curSymbol == "₹")
                    {
                        string bamt = IndAmount(PaidAmt);
                        detail.Add("PaidAmt", bamt);
                        string pamt = IndAmount(PendingAmt);
                        detail.Add("PanddingAmt", pamt);
                        string spamt = IndAmount(totActAmt);
                        detail.Add("SpentAmt", spamt);
                        string Ramt = IndAmount(totRemAmt);
                        detail.Add("RemAmt", Ramt);
                    }
                    else
                    {
                        detail.Add("PaidAmt", PaidAmt.ToString("#,##0.##"));
                        detail.Add("PanddingAmt", PendingAmt.ToString("#,##0.##"));
                        detail.Add("SpentAmt", totActAmt.ToString("#,##0.##"));
                        detail.Add("RemAmt", totRemAmt.ToString("#,##0.##"));
                    }
                    
                    
                    details.Add(detail);
                }

                //To Get Budget Payments
                DataTable dTBudgetPayment = ocBudget.GetBudgetPayment(BudGetItemId,vEventId);
                if (dTBudgetPayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> budgetpayments = new List<Dictionary<string, string>>();

                foreach (DataRow drbudgetPay in dTBudgetPayment.Rows)
                {
                    Dictionary<string, string> budgetpaymentdetails = new Dictionary<string, string>();
                    budgetpaymentdetails.Add("PaymentId", Convert.ToString(drbudgetPay["PaymentId"]));
                    budgetpaymentdetails.Add("BudgetItemId", Convert.ToString(drbudgetPay["BudgetItemId"]));
                    double pamt = Convert.ToDouble(drbudgetPay["pAmount"]);
                    if (curSymbol == "₹")
                    {
                        string damt = IndAmount(pamt);
                        budgetpaymentdetails.Add("pAmount", damt);
                    }
                    else
                    {

                        budgetpaymentdetails.Add("pAmount", pamt.ToString("#,##0.##"));
                    }
                    // Dates are re-rendered day first as dd-MM-yyyy, while PaymentStatus and
                    // RemainderFlag are copied as raw text.
                    budgetpaymentdetails.Add("PaymentDate", Convert.ToDateTime(drbudgetPay["PaymentDate"]).ToString("dd-MM-yyyy"));
                    budgetpaymentdetails.Add("PaymentName", Convert.ToString(drbudgetPay["PaymentName"]));
                    budgetpaymentdetails.Add("PaymentStatus", Convert.ToString(drbudgetPay["PaymentStatus"]));
                    budgetpaymentdetails.Add("RemainderFlag", Convert.ToString(drbudgetPay["RemainderFlag"]));

                    budgetpayments.Add(budgetpaymentdetails);
                }

                

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("BudgetDetails", details);
                data.Add("Payment", budgetpayments);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetItemDetails :" + ex.Message;
                return string.Empty;
            }
        }

        public string DeleteBudgetPayment(int vPaymentId, int vEventId)
        {
            // Deletes a single payment by id within the event and answers with the Success
            // envelope.
            try
            {
                ClearErrors();
                bool bResult = ocBudget.DeleteBudgetPayment(vPaymentId, vEventId);
                if (!bResult)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("Data", "");
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteBudgetPayment :" + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("Data", cErrorLog);
                return giveJson(data);
            }
        }

        public DataTable GetBudgetRemiderPayment(DateTime vCurDate, int vEventId)
        {
            // Returns the data layer's reminder table as is, or null with the flag set on failure.
            try
            {
                ClearErrors();
                // .Date strips the time of day, so a 17:45 value is passed as midnight of the same
                // day.
                DataTable dTDetails = ocBudget.GetBudgetRemiderPayment(vCurDate.Date, vEventId);
                if (dTDetails == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                return dTDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetRemiderPayment :" + ex.Message;
                return null;
            }
        }

        public bool StorePaymentNotiLog(int vPaymentId, DateTime vPaymentLogDate)
        {
            // Records that a notification was logged for a payment at the given date. It returns
            // false with the flag set on failure.
            try
            {
                ClearErrors();
                bool bResult = ocBudget.StorePaymentNotiLog(vPaymentId, vPaymentLogDate);
                if (!bResult)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StorePaymentNotiLog :" + ex.Message;
                return false;
            }
        }

        public bool CheckPaymentNotiLog(int vPaymentId,int vPaymentDay,int vPaymentMonth,int vPaymentYear)
        {
            // False has two meanings here: false without ErrorFlag is a normal negative answer,
            // while false with ErrorFlag means the check failed. Callers must read ErrorFlag to
            // tell them apart.
            try
            {
                ClearErrors();
                bool bResult = ocBudget.CheckPaymentNotiLog(vPaymentId, vPaymentDay, vPaymentMonth, vPaymentYear);
                if (!bResult)
                {
                    if (ocBudget.ErrorFlag)
                    {
                        throw new Exception(ocBudget.ErrorLog);
                    }
                }
                return bResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckPaymentNotiLog :" + ex.Message;
                return false;
            }
        }

        public string GetItemMaster()
        {
            // Lists the item master under "Categorys", with ItemId and ItemName renamed to
            // CategoryId and CategoryName. It returns an empty string on failure.
            try
            {
                ClearErrors();

                DataTable dTimst = ocBudget.GetItemMaster();
                if (dTimst == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }

                List<Dictionary<string, string>> details = new List<Dictionary<string, string>>();
                Dictionary<string, string> detail = new Dictionary<string, string>();

                foreach (DataRow drItem in dTimst.Rows)
                {
                    detail = new Dictionary<string, string>();
                    detail.Add("CategoryId", Convert.ToString(drItem["ItemId"]));
                    detail.Add("CategoryName", Convert.ToString(drItem["ItemName"]));
                    details.Add(detail);
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("Categorys", details);

                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetItemMaster :" + ex.Message;
                return string.Empty;
            }
        }
    }
}
