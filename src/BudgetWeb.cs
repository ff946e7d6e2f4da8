/*
 * Exports budget, budget item and payment data for one event as XML files on disk. Each public
 * method clears the shared error state, pulls one or more DataTables from the BudgetMgnt instance
 * made in the constructor, builds an XmlDocument with a UTF-8 declaration and one root element,
 * and saves it to the caller's path. A null table from BudgetMgnt becomes an exception carrying
 * BudgetMgnt's ErrorLog. Any exception is caught and reported through ErrorFlag and ErrorLog with
 * a false return. Several methods join payment rows to budget item rows in memory to work out
 * paid, pending, spent and remaining amounts.
 */
using System;
using System.Data;
using System.Xml;
namespace Budgets
{
    public class BudgetWeb
    {
        /// <summary>
        /// Set to true by whichever export fails; ClearErrors resets it at the start of each
        /// export, so it reflects only the latest call.
        /// </summary>
        bool cErrorFlag;
        /// <summary>
        /// Holds the failing method's label followed by the exception message, such as
        /// "GetBudgetPaymentXML :" plus the text; it is empty after ClearErrors.
        /// </summary>
        string cErrorLog;
        /// <summary>
        /// One BudgetMgnt instance shared by every export method. Its ErrorLog, and in one case its
        /// ErrorFlag, are read after a call to build the exception message when a result comes back
        /// null or flagged.
        /// </summary>
        BudgetMgnt ocBudget = null;
        /// <summary>
        /// Each export calls this first, so an error from an earlier call does not leak into the
        /// result of the current one.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        /// <summary>
        /// Callers check this after a false return. The setter lets outside code reset or force the
        /// flag, and the next export clears it again.
        /// </summary>
        public Boolean ErrorFlag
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
        /// Creates the data source once; every export method reuses it for all of its lookups.
        /// </summary>
        public BudgetWeb()
        {
            ocBudget = new BudgetMgnt();
        }
        /// <summary>
        /// Writes the payment rows for one budget item of an event as a PaymentDetails document: a
        /// TotalCount element with the row count, then one PaymentDetail element per row. Values
        /// are copied as text with Convert.ToString, so a DBNull column becomes an empty element
        /// and PaymentDate keeps the default string form of its value rather than a fixed format.
        /// Returns true after saving, or false with ErrorFlag and ErrorLog set.
        /// </summary>
        public Boolean GetBudgetPaymentXML(int vBudgetItemId, int vEventId, string pfilepath)
        {
            try
            {
                ClearErrors();
                // Only null signals failure; an empty table is valid and yields TotalCount 0 with
                // no PaymentDetail elements.
                DataTable dt = ocBudget.GetBudgetPaymentweb(vBudgetItemId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // The document is saved only at the end, so an exception raised before the Save
                // call leaves the target path unwritten.
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("PaymentDetails");
                doc.AppendChild(root);
                XmlElement el = doc.CreateElement("TotalCount");
                // Counts every row and is appended before the loop, so TotalCount is the first
                // child of the root.
                el.InnerText = dt.Rows.Count.ToString();
                root.AppendChild(el);
                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement paymentDetail = doc.CreateElement("PaymentDetail");
                    root.AppendChild(paymentDetail);
                    XmlElement e1 = doc.CreateElement("PaymentId");
                    e1.InnerText = Convert.ToString(dr["PaymentId"]);
                    paymentDetail.AppendChild(e1);
                    XmlElement e2 = doc.CreateElement("BudgetItemId");
                    e2.InnerText = Convert.ToString(dr["BudgetItemId"]);
                    paymentDetail.AppendChild(e2);
                    XmlElement e3 = doc.CreateElement("pAmount");
                    e3.InnerText = Convert.ToString(dr["pAmount"]);
                    paymentDetail.AppendChild(e3);
                    // Child order follows the order of the AppendChild calls: PaymentId,
                    // BudgetItemId, pAmount, PaymentDate, PaymentName, PaymentStatus. The
                    // numbering of the variables does not match this order.
                    XmlElement e6 = doc.CreateElement("PaymentDate");
                    e6.InnerText = Convert.ToString(dr["PaymentDate"]);
                    paymentDetail.AppendChild(e6);
                    XmlElement e4 = doc.CreateElement("PaymentName");
                    e4.InnerText = Convert.ToString(dr["PaymentName"]);
                    paymentDetail.AppendChild(e4);
                    XmlElement e5 = doc.CreateElement("PaymentStatus");
                    e5.InnerText = Convert.ToString(dr["PaymentStatus"]);
                    paymentDetail.AppendChild(e5);
                }
                // XmlDocument.Save creates or overwrites the file; an I/O error such as a missing
                // directory is caught below like any other failure.
                doc.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetPaymentXML :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Writes one budget's data. An ItemDetails element lists every item master row (ItemId,
        /// ItemName). The fields of each row from GetBudgetDataByIdweb are then appended directly
        /// under the root with no per-row wrapper, so with several rows the BudGetItemId through
        /// PayRemainDate groups follow one another as flat siblings. Failures are logged under the
        /// label "GetBudgetDataById :".
        /// </summary>
        public Boolean GetBudgetDataByIdXML(int vBudgetId, int vEventId, string pfilepath)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocBudget.GetBudgetDataByIdweb(vBudgetId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // Both tables are loaded before any XML is built; a null from either call aborts
                // with BudgetMgnt's log.
                DataTable masterItems = ocBudget.GetItemMaster();
                if (masterItems == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("BudgetDetails");
                doc.AppendChild(root);
                XmlElement el = doc.CreateElement("ItemDetails");
                root.AppendChild(el);
                // The item list does not depend on the budget rows. Every master item is written
                // even if the budget uses none of them.
                foreach (DataRow dr in masterItems.Rows)
                {
                    XmlElement itm = doc.CreateElement("Item");
                    el.AppendChild(itm);
                    XmlElement e1 = doc.CreateElement("ItemId");
                    e1.InnerText = Convert.ToString(dr["ItemId"]);
                    itm.AppendChild(e1);
                    XmlElement e2 = doc.CreateElement("ItemName");
                    e2.InnerText = Convert.ToString(dr["ItemName"]);
                    itm.AppendChild(e2);
                }
                int vBudGetItemId = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    vBudGetItemId = Convert.ToInt32(dr["BudGetItemId"]);
                    XmlElement budGetItemId = doc.CreateElement("BudGetItemId");
                    budGetItemId.InnerText = Convert.ToString(dr["BudGetItemId"]);
                    root.AppendChild(budGetItemId);
                    XmlElement e1 = doc.CreateElement("BudgetId");
                    e1.InnerText = Convert.ToString(dr["BudgetId"]);
                    root.AppendChild(e1);
                    XmlElement e3 = doc.CreateElement("BudgetName");
                    e3.InnerText = Convert.ToString(dr["BudgetName"]);
                    root.AppendChild(e3);
                    XmlElement e6 = doc.CreateElement("ItemId");
                    e6.InnerText = Convert.ToString(dr["ItemId"]);
                    root.AppendChild(e6);
                    XmlElement e4 = doc.CreateElement("ItemName");
                    e4.InnerText = Convert.ToString(dr["ItemName"]);
                    root.AppendChild(e4);
                    XmlElement e2 = doc.CreateElement("BudgetAmt");
                    e2.InnerText = Convert.ToString(dr["BudgetAmt"]);
                    root.AppendChild(e2);
                    double vBudgetAmt = Convert.ToDouble(dr["BudgetAmt"]);
                    XmlElement e7 = doc.CreateElement("ActualAmt");
                    e7.InnerText = Convert.ToString(dr["ActualAmt"]);
                    root.AppendChild(e7);
                    double vActualAmt = Convert.ToDouble(dr["ActualAmt"]);
                    XmlElement e5 = doc.CreateElement("Note");
                    e5.InnerText = Convert.ToString(dr["Note"]);
                    root.AppendChild(e5);
                    XmlElement e8 = doc.CreateElement("UpdatedOn");
                    e8.InnerText = Convert.ToString(dr["UpdatedOn"]);
                    root.AppendChild(e8);
                    double vUnpaidAmt = Convert.ToDouble(dr["UnpaidAmount"]);
                    double vRemainAmt = Math.Round((vBudgetAmt - (vActualAmt + vUnpaidAmt)), 2);
                    XmlElement e15 = doc.CreateElement("PayRemainDate");
                    e15.InnerText = Convert.ToString(dr["PayRemainDate"]);
                    root.AppendChild(e15);
                }
                doc.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetDataById :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Writes an event-level summary: the currency symbol, code and country, the overall budget
        /// amount, the total paid, an estimated total, and an Items list with one entry per item
        /// master row. An item with saved budget rows uses the sum of their BudgetAmt (Flag 1) and
        /// the payments matched to those rows. An item without any saved rows uses ItemPersen
        /// percent of the event budget (Flag 0) and SpentAmt 0.00.
        /// </summary>
        public Boolean GetBudgetTotalDetailsAndBudgetDataXML(int vEventId, string pFilepath)
        {
            try
            {
                ClearErrors();
                // The root is created before the data lookups, but nothing reaches disk unless
                // every lookup succeeds and Save runs at the end.
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("BudgetDetails");
                doc.AppendChild(root);
                DataTable dtCurrCode = ocBudget.GetCurrCodeSymbol(vEventId);
                if (dtCurrCode == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string strCurrSymb = string.Empty;
                string strCurrCode = string.Empty; int vCountryId = 0;
                // Each row overwrites the previous values, so the last row wins. An empty table
                // leaves an empty symbol and code and CountryId 0.
                foreach (DataRow dr in dtCurrCode.Rows)
                {
                    strCurrSymb = Convert.ToString(dr["CurSymbol"]);
                    strCurrCode = Convert.ToString(dr["CurrencyCode"]);
                    vCountryId = Convert.ToInt32(dr["CountryId"]);
                }
                XmlElement el = doc.CreateElement("CurrencySymbol");
                el.InnerText = strCurrSymb;
                root.AppendChild(el);
                XmlElement currcode = doc.CreateElement("CurrencyCode");
                currcode.InnerText = strCurrCode;
                root.AppendChild(currcode);
                XmlElement countryid = doc.CreateElement("CountryId");
                countryid.InnerText = vCountryId.ToString();
                root.AppendChild(countryid);
                // A zero budget counts as a valid result unless BudgetMgnt's ErrorFlag is also
                // set, in which case it is treated as a failure. A non-zero value skips the flag
                // check.
                double vBudgetAmt = ocBudget.GetWeddingBudAmt(vEventId);
                if (vBudgetAmt == 0) { if (ocBudget.ErrorFlag) { throw new Exception(ocBudget.ErrorLog); } }
                DataTable dt = ocBudget.GetItemMaster();
                if (dt == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                DataTable BudgetData = ocBudget.GetBudgetData(vEventId);
                if (BudgetData == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // Example: with an event budget of 10000, an item with saved rows of 800 and 400
                // adds 1200, and an item with no rows and ItemPersen 12.5 adds 1250.00, giving an
                // EstimatedAmt of 2450.00.
                double vEstimatedAmt = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    int vItemId = Convert.ToInt32(dr["ItemId"]);
                    double vItemPer = Convert.ToDouble(dr["ItemPersen"]);
                    // The filter is built by putting the integer inside a quoted literal, for
                    // example ItemId='7'. A match of any number of rows takes the saved-rows
                    // branch.
                    DataRow[] drw = BudgetData.Select("ItemId='" + vItemId + "'");
                    if (drw.Length != 0)
                    {
                        foreach (DataRow drds in drw)
                        {
                            vEstimatedAmt = vEstimatedAmt + Convert.ToDouble(drds["BudgetAmt"]);
                        }
                    }
                    else
                    {
                        // Each percentage share is rounded to two places before it is added, so
                        // the total is a sum of rounded shares.
                        vEstimatedAmt = vEstimatedAmt + Math.Round((vBudgetAmt * vItemPer) / 100, 2);
                    }
                }
                DataTable dtBudgetPaid = ocBudget.GetEventBudgetPayment(vEventId);
                if (dtBudgetPaid == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                double vTotalPaidAmt = 0;
                // Every payment row for the event is added, whatever its status. Paid and pending
                // amounts are not told apart here, unlike in the item-level exports.
                foreach (DataRow dr in dtBudgetPaid.Rows)
                {
                    vTotalPaidAmt = vTotalPaidAmt + Convert.ToDouble(dr["Amount"]);
                }
                // The result is rounded to two places, for example 10000 minus 3250.5 gives
                // 6749.5.
                double vRemAmt = Math.Round((vBudgetAmt - vTotalPaidAmt), 2);
                XmlElement e1 = doc.CreateElement("BudgetAmt");
                // The "0.00" format always writes two decimals and uses the current culture's
                // decimal separator.
                e1.InnerText = vBudgetAmt.ToString("0.00");
                root.AppendChild(e1);
                // Readers of the file look this value up under the element name SpentAmtAmt,
                // exactly as spelled.
                XmlElement e8 = doc.CreateElement("SpentAmtAmt");
                e8.InnerText = vTotalPaidAmt.ToString("0.00");
                root.AppendChild(e8);
                XmlElement e2 = doc.CreateElement("EstimatedAmt");
                e2.InnerText = vEstimatedAmt.ToString("0.00");
                root.AppendChild(e2);
                XmlElement e3 = doc.CreateElement("Items");
                root.AppendChild(e3);
                // The item master is fetched again. The Items rule below mirrors the estimate
                // loop, so when both calls return the same rows, the per-item BudgetAmt values add
                // up to EstimatedAmt.
                DataTable dtItem = ocBudget.GetItemMaster();
                if (dtItem == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                foreach (DataRow dr in dtItem.Rows)
                {
                    int vItemId = Convert.ToInt32(dr["ItemId"]);
                    string vItemName = Convert.ToString(dr["ItemName"]);
                    double vItemPer = Convert.ToDouble(dr["ItemPersen"]);
                    double vItemBudAmt = 0;
                    double vSpentBudAmt = 0;
                    int vFlag = 0;
                    DataRow[] drw = BudgetData.Select("ItemId='" + vItemId + "'");
                    if (drw.Length != 0)
                    {
                        foreach (DataRow drds in drw)
                        {
                            vItemBudAmt = vItemBudAmt + Convert.ToDouble(drds["BudgetAmt"]);
                            int vBudGetItemId = Convert.ToInt32(drds["BudGetItemId"]);
                            // Payments are joined through each saved row's BudGetItemId, so an
                            // item's SpentAmt adds up across all of its budget rows. For example,
                            // rows 11 and 12 with payments of 100, and of 250 and 50, give 400.00.
                            DataRow[] drspent = dtBudgetPaid.Select("BudgetItemId='" + vBudGetItemId + "'");
                            if (drspent.Length != 0)
                            {
                                foreach (DataRow drpaid in drspent)
                                {
                                    vSpentBudAmt = vSpentBudAmt + Convert.ToDouble(drpaid["Amount"]);
                                }
                            }
                        }
                        // Flag 1 marks an item backed by saved budget rows. Flag 0 marks an item
                        // whose amount is a percentage estimate.
                        vFlag = 1;
                    }
                    else
                    {
                        vItemBudAmt = Math.Round((vBudgetAmt * vItemPer) / 100, 2);
                        vFlag = 0;
                    }
                    XmlElement itm = doc.CreateElement("Item");
                    e3.AppendChild(itm);
                    XmlElement f1 = doc.CreateElement("ItemId");
                    f1.InnerText = Convert.ToString(vItemId);
                    itm.AppendChild(f1);
                    XmlElement f2 = doc.CreateElement("ItemName");
                    f2.InnerText = vItemName;
                    itm.AppendChild(f2);
                    XmlElement f3 = doc.CreateElement("BudgetAmt");
                    f3.InnerText = vItemBudAmt.ToString("0.00");
                    itm.AppendChild(f3);
                    XmlElement f4 = doc.CreateElement("Flag");
                    f4.InnerText = Convert.ToString(vFlag);
                    itm.AppendChild(f4);
                    XmlElement f5 = doc.CreateElement("SpentAmt");
                    f5.InnerText = vSpentBudAmt.ToString("0.00");
                    itm.AppendChild(f5);
                }
                doc.Save(pFilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetTotalDetailsAndBudgetDataXML :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// For one item of an event, writes one Budget element per row from GetBudgetItemDetails.
        /// Each element holds the copied fields plus PaidAmt, PanddingAmt and SpentAmt, worked out
        /// from the event's payments matched on BudGetItemId. PayStatus 1 counts as paid; any other
        /// value counts as pending.
        /// </summary>
        public Boolean GetBudgetItemDataXML(int vEventId, int vItemId, string filepath)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocBudget.GetBudgetItemDetails(vEventId, vItemId);
                if (dt == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // All of the event's payments are loaded once and then filtered per budget row in
                // memory.
                DataTable dtBudgetPaym = ocBudget.GetEventBudgetPayment(vEventId);
                if (dtBudgetPaym == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("BudgetDetails");
                doc.AppendChild(root);
                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement budgetItem = doc.CreateElement("Budget");
                    root.AppendChild(budgetItem);
                    XmlElement e1 = doc.CreateElement("BudGetItemId");
                    e1.InnerText = Convert.ToString(dr["BudGetItemId"]);
                    budgetItem.AppendChild(e1);
                    // Convert.ToInt32 throws on DBNull, so a row without a BudGetItemId fails the
                    // export even though the Convert.ToString just above would accept it.
                    int BudGetItemId = Convert.ToInt32(dr["BudGetItemId"]);
                    XmlElement e6 = doc.CreateElement("BudgetId");
                    e6.InnerText = Convert.ToString(dr["BudgetId"]);
                    budgetItem.AppendChild(e6);
                    XmlElement e4 = doc.CreateElement("BudgetName");
                    e4.InnerText = Convert.ToString(dr["BudgetName"]);
                    budgetItem.AppendChild(e4);
                    XmlElement e7 = doc.CreateElement("ItemId");
                    e7.InnerText = Convert.ToString(dr["ItemId"]);
                    budgetItem.AppendChild(e7);
                    XmlElement e3 = doc.CreateElement("ItemName");
                    e3.InnerText = Convert.ToString(dr["ItemName"]);
                    budgetItem.AppendChild(e3);
                    XmlElement e2 = doc.CreateElement("BudgetAmt");
                    e2.InnerText = Convert.ToString(dr["BudgetAmt"]);
                    budgetItem.AppendChild(e2);
                    double vPaidAmt = 0;
                    double vPendingAmt = 0;
                    // Example: payments of 200 with PayStatus 1 and 50 with PayStatus 0 give
                    // PaidAmt 200.00, PanddingAmt 50.00 and SpentAmt 250.00. A row with no
                    // matching payments writes 0.00 for all three.
                    DataRow[] drw = dtBudgetPaym.Select("BudgetItemId='" + BudGetItemId + "'");
                    if (drw.Length != 0)
                    {
                        foreach (DataRow drp in drw)
                        {
                            // A DBNull PayStatus or Amount throws here and ends the export through
                            // the catch.
                            int vPayStatus = Convert.ToInt32(drp["PayStatus"]);
                            if (vPayStatus == 1)
                            {
                                vPaidAmt = vPaidAmt + Convert.ToDouble(drp["Amount"]);
                            }
                            else
                            {
                                vPendingAmt = vPendingAmt + Convert.ToDouble(drp["Amount"]);
                            }
                        }
                    }
                    double vTotalSpentAmt = vPaidAmt + vPendingAmt;
                    XmlElement e8 = doc.CreateElement("PaidAmt");
                    e8.InnerText = vPaidAmt.ToString("0.00");
                    budgetItem.AppendChild(e8);
                    XmlElement e9 = doc.CreateElement("PanddingAmt");
                    e9.InnerText = vPendingAmt.ToString("0.00");
                    budgetItem.AppendChild(e9);
                    XmlElement ea = doc.CreateElement("SpentAmt");
                    ea.InnerText = vTotalSpentAmt.ToString("0.00");
                    budgetItem.AppendChild(ea);
                }
                doc.Save(filepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBudgetItemDataXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes a Data document with three parts. BudgetDetails holds one Budget per budget row,
        /// with paid, pending, spent and remaining amounts. CurrencySymbol follows, then
        /// PaymentDetails listing payments. The payment list is fetched once after the loop, for
        /// the BudGetItemId of the last row processed; with no budget rows the id stays 0.
        /// </summary>
        public Boolean GetBudgetItemDetailsXML(int vBudgetId, int vEventId, string filepath)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocBudget.GetEventBudgetPayment(vEventId);
                if (dt == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                DataTable dtBudget = ocBudget.GetBudgetDataById(vBudgetId, vEventId);
                if (dtBudget == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                // Declared outside the loop, so its value after the loop is what selects the
                // payments listed under PaymentDetails.
                int BudGetItemId = 0;
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("Data");
                doc.AppendChild(root);
                // BudgetDetails is attached now and filled later. CurrencySymbol and
                // PaymentDetails are appended after it, so the document order is BudgetDetails,
                // CurrencySymbol, PaymentDetails.
                XmlElement budget = doc.CreateElement("BudgetDetails");
                root.AppendChild(budget);
                DataTable dtCurrCode = ocBudget.GetCurrCodeSymbol(vEventId);
                if (dtCurrCode == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                string strCurrSymb = string.Empty;
                string strCurrCode = string.Empty; int vCountryId = 0;
                // Each row overwrites the previous values, so the last row wins. An empty table
                // writes an empty CurrencySymbol.
                foreach (DataRow dr in dtCurrCode.Rows)
                {
                    strCurrSymb = Convert.ToString(dr["CurSymbol"]);
                    strCurrCode = Convert.ToString(dr["CurrencyCode"]);
                    vCountryId = Convert.ToInt32(dr["CountryId"]);
                }
                XmlElement el = doc.CreateElement("CurrencySymbol");
                el.InnerText = strCurrSymb;
                root.AppendChild(el);
                XmlElement el1 = doc.CreateElement("PaymentDetails");
                root.AppendChild(el1);
                foreach (DataRow dr in dtBudget.Rows)
                {
                    XmlElement budgetItem = doc.CreateElement("Budget");
                    budget.AppendChild(budgetItem);
                    XmlElement e1 = doc.CreateElement("BudGetItemId");
                    e1.InnerText = Convert.ToString(dr["BudGetItemId"]);
                    budgetItem.AppendChild(e1);
                    BudGetItemId = Convert.ToInt32(dr["BudGetItemId"]);
                    XmlElement e2 = doc.CreateElement("BudgetId");
                    e2.InnerText = Convert.ToString(dr["BudgetId"]);
                    budgetItem.AppendChild(e2);
                    XmlElement e3 = doc.CreateElement("BudgetName");
                    e3.InnerText = Convert.ToString(dr["BudgetName"]);
                    budgetItem.AppendChild(e3);
                    XmlElement e4 = doc.CreateElement("ItemId");
                    e4.InnerText = Convert.ToString(dr["ItemId"]);
                    budgetItem.AppendChild(e4);
                    XmlElement e5 = doc.CreateElement("ItemName");
                    e5.InnerText = Convert.ToString(dr["ItemName"]);
                    budgetItem.AppendChild(e5);
                    XmlElement e6 = doc.CreateElement("BudgetAmt");
                    e6.InnerText = Convert.ToString(dr["BudgetAmt"]);
                    budgetItem.AppendChild(e6);
                    XmlElement e7 = doc.CreateElement("Note");
                    e7.InnerText = Convert.ToString(dr["Note"]);
                    budgetItem.AppendChild(e7);
                    double vBudgetAmt = Convert.ToDouble(dr["BudgetAmt"]);
                    double vPaidAmt = 0;
                    double vPendingAmt = 0;
                    // The same paid and pending split as in GetBudgetItemDataXML: PayStatus 1 adds
                    // to paid, and any other status adds to pending.
                    DataRow[] drw = dt.Select("BudgetItemId='" + BudGetItemId + "'");
                    if (drw.Length != 0)
                    {
                        foreach (DataRow drp in drw)
                        {
                            int vPayStatus = Convert.ToInt32(drp["PayStatus"]);
                            if (vPayStatus == 1)
                            {
                                vPaidAmt = vPaidAmt + Convert.ToDouble(drp["Amount"]);
                            }
                            else
                            {
                                vPendingAmt = vPendingAmt + Convert.ToDouble(drp["Amount"]);
                            }
                        }
                    }
                    double vTotalSpentAmt = vPaidAmt + vPendingAmt;
                    // Not rounded before formatting and can go negative. For example, a budget of
                    // 1000 with 200 paid and 50 pending gives RemAmt 750.00, while 1300 spent
                    // against it gives -300.00.
                    double vRemAmt = vBudgetAmt - vTotalSpentAmt;
                    XmlElement e8 = doc.CreateElement("PaidAmt");
                    e8.InnerText = vPaidAmt.ToString("0.00");
                    budgetItem.AppendChild(e8);
                    XmlElement e9 = doc.CreateElement("PanddingAmt");
                    e9.InnerText = vPendingAmt.ToString("0.00");
                    budgetItem.AppendChild(e9);
                    XmlElement ea = doc.CreateElement("SpentAmt");
                    ea.InnerText = vTotalSpentAmt.ToString("0.00");
                    budgetItem.AppendChild(ea);
                    XmlElement eb = doc.CreateElement("RemAmt");
                    eb.InnerText = vRemAmt.ToString("0.00");
                    budgetItem.AppendChild(eb);
                }
                // Called once, after all budget rows are written, with the id left by the last
                // row.
                DataTable dtPayment = ocBudget.GetBudgetPayment(BudGetItemId, vEventId);
                if (dtPayment == null)
                {
                    throw new Exception(ocBudget.ErrorLog);
                }
                foreach (DataRow dr in dtPayment.Rows)
                {
                    XmlElement payment = doc.CreateElement("Payment");
                    el1.AppendChild(payment);
                    XmlElement e1 = doc.CreateElement("PaymentId");
                    e1.InnerText = Convert.ToString(dr["PaymentId"]);
                    payment.AppendChild(e1);
                    XmlElement e2 = doc.CreateElement("BudgetItemId");
                    e2.InnerText = Convert.ToString(dr["BudgetItemId"]);
                    payment.AppendChild(e2);
                    XmlElement e3 = doc.CreateElement("pAmount");
                    e3.InnerText = Convert.ToString(dr["pAmount"]);
                    payment.AppendChild(e3);
                    XmlElement e6 = doc.CreateElement("PaymentDate");
                    // Unlike GetBudgetPaymentXML, the date is reformatted as a two-digit day,
                    // two-digit month and four-digit year, joined by hyphens. A DBNull value
                    // throws in Convert.ToDateTime.
                    e6.InnerText = Convert.ToDateTime(dr["PaymentDate"]).ToString("dd-MM-yyyy");
                    payment.AppendChild(e6);
                    XmlElement e4 = doc.CreateElement("PaymentName");
                    e4.InnerText = Convert.ToString(dr["PaymentName"]);
                    payment.AppendChild(e4);
                    XmlElement e5 = doc.CreateElement("PaymentStatus");
                    e5.InnerText = Convert.ToString(dr["PaymentStatus"]);
                    payment.AppendChild(e5);
                    XmlElement e7 = doc.CreateElement("RemainderFlag");
                    e7.InnerText = Convert.ToString(dr["RemainderFlag"]);
                    payment.AppendChild(e7);
                }
                doc.Save(filepath);
                return true;
            }
            catch (Exception ex)
            {
                // Failures from this method are logged under the label "GetBudgetItemDetails :".
                cErrorFlag = true;
                cErrorLog = "GetBudgetItemDetails :" + ex.Message;
                return false;
            }
        }
    }
}
