/*
 * Runs each call that the pages make on BudgetMgntXML, BudgetMgnt and BudgetWeb against a live
 * database, reading the stored rows back through the library or through TestDb. Most tests build a
 * fresh event with TestDb and the helpers EventWithLine and AddPayment, make one call and check
 * what it returns or stores. JSON answers go through Json and Get, and Get reads each property as
 * a string, so amounts, ids and dates are compared as text in the exact format each method
 * produces, such as "12,500", "12500.00" or "20-01-2027". XML writers run through SaveXml and are
 * checked element by element. Every test except the category test makes its own event.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;

namespace Budgets.Tests
{
    /// <summary>
    /// One test for each call that the pages make, called as they call the library, against the
    /// SQL Server stand-in and MariaDB.
    /// </summary>
    public class PageCallTests
    {
        private const int User = 7;
        /// <summary>
        /// The reminder date stored on every line made here, so the date formats asserted later
        /// ("20-01-2027", "20/01/2027") are known in advance.
        /// </summary>
        private static readonly DateTime Reminder = new DateTime(2027, 1, 20);
        private readonly BudgetMgntXML ocXml = new BudgetMgntXML();
        private readonly BudgetMgnt ocBudget = new BudgetMgnt();

        internal static JsonElement Json(string json)
        {
            return JsonDocument.Parse(json).RootElement;
        }

        internal static string Get(JsonElement e, string name)
        {
            return e.GetProperty(name).GetString();
        }

        // A new event holding one budget "Cake" with one line of the given amount in category 2.
        internal static (int Event, int Budget, int Line) EventWithLine(string currencyCode, double amount)
        {
            // The 100000 is the event's budget, which the overview and percentage tests use to
            // derive the categories that have no stored line.
            int eventId = TestDb.CreateEvent(currencyCode, 100000);
            new BudgetMgntXML().StoreBudget("Cake", amount, 2, 0, User, eventId, "Chocolate", 0, Reminder);
            // The ids of the new budget and its line are taken as the last ones TestDb finds for
            // this event, so nothing else may add rows to the event between the store and these
            // lookups.
            return (eventId, TestDb.LastId("BudgetMaster", eventId), TestDb.LastId("BudgetItem", eventId));
        }

        internal static int AddPayment(int eventId, int line, double amount, int status, DateTime date, string name = "Advance", int reminder = 0)
        {
            // Argument order as the tests use it: line, amount, date, a fixed 1, user, event,
            // name, then the payment status (1 counts as paid, 0 as pending in the sums asserted
            // below) and the reminder flag.
            new BudgetMgntXML().StoreBudgetPayment(line, amount, date, 1, User, eventId, name, status, reminder);
            return TestDb.LastId("BudgetPayment", eventId);
        }

        private static XElement SaveXml(Func<string, bool> write)
        {
            // GetTempFileName creates an empty file, and the writer overwrites it; a writer that
            // returns false fails the test before any load is tried.
            string path = Path.GetTempFileName();
            Assert.True(write(path));
            return XDocument.Load(path).Root;
        }

        [Fact]
        public void UpdateWeddingBudget_sets_the_budget_and_currency()
        {
            int eventId = TestDb.CreateEvent("INR");

            JsonElement json = Json(ocXml.UpdateWeddingBudget(eventId, 250000, "USD", User, 0));

            Assert.Equal("$", Get(json, "CurrencySymbol"));
            Assert.Equal("USD", Get(json, "CurrencyCode"));
            Assert.Equal(250000, ocBudget.GetWeddingBudAmt(eventId));
            // Changing the budget and currency adds no budget lines when the last argument is 0,
            // unlike Program.cs, which passes 1 to get the default lines.
            Assert.Empty(ocBudget.GetBudgetData(eventId).Rows);
        }

        [Fact]
        public void StoreBudget_AddBudgetMaster_and_StoreBudgetNew_add_budgets_and_lines()
        {
            int eventId = TestDb.CreateEvent("INR");
            ocXml.StoreBudget("Cake", 1500, 2, 0, User, eventId, "Chocolate", 0, Reminder);
            ocXml.AddBudgetMaster("Flowers", eventId, User, "Pink");
            int flowers = TestDb.LastId("BudgetMaster", eventId);
            ocXml.StoreBudgetNew(flowers, 800, 3, 0, User, eventId, "Roses", 0, Reminder);

            JsonElement budgets = Json(ocXml.GetBudgetMaster(eventId)).GetProperty("ItemDetails");
            // The budgets come back in the order they were stored: first the one that StoreBudget
            // makes from a name, then the one that AddBudgetMaster makes.
            Assert.Equal(new[] { "Cake", "Flowers" }, budgets.EnumerateArray().Select(b => Get(b, "ItemName")));
            Assert.Equal("Pink", TestDb.Scalar("SELECT Color_Name FROM BudgetMaster WHERE Id = @id", ("@id", flowers)));
            DataTable lines = ocBudget.GetBudgetData(eventId);
            Assert.Equal(new[] { "Cake 2 1500", "Flowers 3 800" },
                lines.Rows.Cast<DataRow>().Select(r => r["BudgetName"] + " " + r["ItemId"] + " " + r["BudgetAmt"]));
        }

        [Fact]
        public void UpdateBudgetMaster_edits_the_line_and_logs_the_old_values()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 1500);

            ocXml.UpdateBudgetMaster(budget, "Big Cake", 3, 2000, User, eventId, "Vanilla", new DateTime(2027, 5, 20));

            DataRow row = ocBudget.GetBudgetDataByIdNew(budget, eventId).Rows[0];
            Assert.Equal("Big Cake", row["BudgetName"]);
            // ItemId is compared as text, while BudgetAmt is converted to a number, because the
            // two columns come back with different types.
            Assert.Equal("3", row["ItemId"]);
            Assert.Equal(2000, Convert.ToDouble(row["BudgetAmt"]));
            Assert.Equal("Vanilla", row["Note"]);
            Assert.Equal(new DateTime(2027, 5, 20), row["PayRemainDate"]);
            // The log row keeps the amount from before the update, so it holds 1500 and not the
            // new 2000.
            Assert.Equal(1500m, TestDb.Scalar("SELECT Budget_Amount FROM BudgetItemLog WHERE Budget_Item_Id = @id", ("@id", line)));
        }

        [Fact]
        public void DeleteBudget_and_DeleteBudgetWeb_remove_budgets_and_their_payments()
        {
            (int eventId, int cake, int line) = EventWithLine("INR", 1500);
            AddPayment(eventId, line, 500, 1, DateTime.Today);
            ocXml.StoreBudget("Music", 900, 3, 0, User, eventId, "", 0, Reminder);
            int music = TestDb.LastId("BudgetMaster", eventId);
            ocXml.StoreBudget("Cards", 300, 6, 0, User, eventId, "", 0, Reminder);
            int cards = TestDb.LastId("BudgetMaster", eventId);

            // Several budget ids go in one string joined by underscores. The Cake line's payment
            // must be gone as well, and only Cards may remain.
            Assert.Equal("1", Get(Json(ocXml.DeleteBudget(cake + "_" + music, User, eventId)), "Success"));
            Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM BudgetPayment WHERE Budget_Item_Id = @id", ("@id", line)));
            Assert.Equal(new[] { "Cards" }, ocBudget.GetBudgetMaster(eventId).Rows.Cast<DataRow>().Select(r => r["BudgetName"]));

            // A single id still carries a trailing underscore, in the form the page sends.
            ocXml.DeleteBudgetWeb(cards + "_", User, eventId);
            Assert.Empty(ocBudget.GetBudgetMaster(eventId).Rows);
        }

        [Fact]
        public void StoreBudgetPayment_returns_paid_pending_spent_and_remaining_sums()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 10000);
            AddPayment(eventId, line, 3000, 1, DateTime.Today);

            JsonElement json = Json(ocXml.StoreBudgetPayment(line, 2000, DateTime.Today, 1, User, eventId, "Balance", 0, 1));

            // Trace: the line is 10000, the earlier 3000 has status 1 and counts as paid, the new
            // 2000 has status 0 and counts as pending, spent is 3000 + 2000 = 5000 and remaining
            // is 10000 - 5000 = 5000.
            Assert.Equal("3000.00", Get(json, "PaidAmt"));
            Assert.Equal("2000.00", Get(json, "PanddingAmt"));
            Assert.Equal("5000.00", Get(json, "SpentAmt"));
            Assert.Equal("5000.00", Get(json, "RemAmt"));
        }

        [Fact]
        public void UpdateBudgetPayment_changes_the_payment_and_logs_it()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 10000);
            int payment = AddPayment(eventId, line, 2000, 0, DateTime.Today);

            JsonElement json = Json(ocXml.UpdateBudgetPayment(payment, line, 2500, DateTime.Today, 1, "Balance", 1, User, eventId, 0));

            // After the update the only payment is 2500 with status 1, so nothing is pending and
            // 10000 - 2500 = 7500 remains. The log holds the new amount 2500.
            Assert.Equal("2500.00", Get(json, "PaidAmt"));
            Assert.Equal("0.00", Get(json, "PanddingAmt"));
            Assert.Equal("7500.00", Get(json, "RemAmt"));
            Assert.Equal(2500m, TestDb.Scalar("SELECT Amount FROM BudgetPaymentLog WHERE Payment_Id = @id", ("@id", payment)));
        }

        [Fact]
        public void DeleteBudgetPayment_removes_the_payment()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 10000);
            int payment = AddPayment(eventId, line, 2000, 0, DateTime.Today);

            Assert.Equal("1", Get(Json(ocXml.DeleteBudgetPayment(payment, eventId)), "Success"));
            Assert.Equal(0, Json(ocXml.GetBudgetPayment(line, eventId)).GetProperty("PaymentDetails").GetArrayLength());
        }

        [Fact]
        public void GetBudgetPayment_and_GetBudgetPaymentbyId_list_the_line_payments()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 10000);
            int payment = AddPayment(eventId, line, 3000, 1, DateTime.Today, "Advance", 1);

            JsonElement listed = Json(ocXml.GetBudgetPayment(line, eventId)).GetProperty("PaymentDetails")[0];
            // The single lookup takes the line id first and the payment id second, the reverse of
            // the order in DeleteBudgetPayment.
            JsonElement single = Json(ocXml.GetBudgetPaymentbyId(line, payment));

            foreach (JsonElement json in new[] { listed, single })
            {
                Assert.Equal(payment.ToString(), Get(json, "PaymentId"));
                Assert.Equal(line.ToString(), Get(json, "BudgetItemId"));
                Assert.Equal("3000.00", Get(json, "pAmount"));
                Assert.Equal("Advance", Get(json, "PaymentName"));
                Assert.Equal("1", Get(json, "PaymentStatus"));
            }
            // Only the single lookup is checked for the date, in day/month/year order, and for the
            // reminder flag.
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), Get(single, "PaymentDate"));
            Assert.Equal("1", Get(single, "ReminderFlag"));
        }

        [Fact]
        public void Budget_overview_sums_stored_lines_and_derives_the_other_categories()
        {
            (int eventId, int budget, int line) = EventWithLine("USD", 1500);
            AddPayment(eventId, line, 500, 1, DateTime.Today);

            JsonElement data = Json(ocXml.GetBudgetAllDataNew(eventId)).GetProperty("Data");
            JsonElement totals = Json(Get(data[0], "TotalDetails"));
            // Index 1 of BudgetData is category 2, the one holding the Cake line, so its amounts
            // come from the stored line and its Flag is "1". Category 1 at index 0 has no line, is
            // derived from the percentage and has Flag "0".
            JsonElement catering = data[1].GetProperty("BudgetData")[1];
            JsonElement olderTotals = Json(Get(Json(ocXml.GetBudgetAllData(eventId)).GetProperty("Data")[0], "TotalDetails"));
            JsonElement budgetData = Json(ocXml.GetBudgetData(eventId)).GetProperty("BudgetDetails");

            // 40000 + 1500 + 10000 + 10000 + 10000 + 5000: category 2 from its line, the others
            // from their percentage of the event's 100000.
            Assert.Equal("100,000", Get(totals, "BudgetAmt"));
            Assert.Equal("500", Get(totals, "SpentAmt"));
            Assert.Equal("76,500", Get(totals, "EstimatedAmt"));
            // GetBudgetAllData, GetBudgetAllDataNew and GetBudgetTotalDetails must give the same
            // totals JSON, character for character.
            Assert.Equal(totals.ToString(), olderTotals.ToString());
            Assert.Equal(totals.ToString(), Json(ocXml.GetBudgetTotalDetails(eventId)).ToString());
            Assert.Equal("1,500", Get(catering, "BudgetAmt"));
            Assert.Equal("500", Get(catering, "SpentAmt"));
            Assert.Equal("1", Get(catering, "Flag"));
            Assert.Equal("Cake", Get(Json(Get(catering, "BudgetItemData")).GetProperty("BudgetDetails")[0], "BudgetName"));
            Assert.Equal("40,000", Get(budgetData[0], "BudgetAmt"));
            Assert.Equal("0", Get(budgetData[0], "Flag"));
            Assert.Equal("500", Get(budgetData[1], "SpentAmt"));
        }

        [Fact]
        public void GetBudgetPersenDetails_gives_each_category_share()
        {
            (int eventId, int budget, int line) = EventWithLine("USD", 1500);

            JsonElement json = Json(ocXml.GetBudgetPersenDetails(eventId));
            JsonElement items = json.GetProperty("ItemDetails");

            // Shares of 76500: 40000 for category 1, the line's 1500 for category 2.
            Assert.Equal("52.29", Get(items[0], "ItemPersen"));
            Assert.Equal("40,000", Get(items[0], "ItemAmt"));
            Assert.Equal("Red", Get(items[0], "ColorName"));
            Assert.Equal("1.96", Get(items[1], "ItemPersen"));
            Assert.Equal("$", Get(json, "CurrencySymbol"));
        }

        [Fact]
        public void Budget_and_line_details_show_the_stored_line()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 12500);

            JsonElement byId = Json(ocXml.GetBudgetDataById(budget, eventId)).GetProperty("BudgetDetails")[0];
            JsonElement full = Json(ocXml.GetBudgetFullDetails(eventId));
            JsonElement details = Json(ocXml.GetBudgetDetails(budget, eventId));
            JsonElement itemDetails = Json(ocXml.GetBudgetItemDetails(budget, eventId)).GetProperty("BudgetDetails")[0];
            JsonElement itemData = Json(ocXml.GetBudgetItemData(eventId, 2)).GetProperty("BudgetDetails")[0];

            Assert.Equal(line.ToString(), Get(byId, "BudGetItemId"));
            Assert.Equal("12,500", Get(byId, "BudgetAmt"));
            Assert.Equal("Chocolate", Get(byId, "Note"));
            // One event read four ways. Note the formats: GetBudgetDataById gives "12,500" and
            // "20-01-2027", while GetBudgetFullDetails and GetBudgetDetails give "12500.00".
            Assert.Equal("20-01-2027", Get(byId, "PayRemainDate"));
            Assert.Equal("12500.00", Get(full.GetProperty("Budgets")[0], "BudgetAmt"));
            Assert.Equal("100000.00", Get(full, "BudgetAmt"));
            Assert.Equal("12500.00", Get(full, "EstimatedAmt"));
            Assert.Equal("Cake", Get(details, "BudgetName"));
            Assert.Equal("12500.00", Get(details, "BudgetReaming"));
            Assert.Equal("Catering", Get(itemDetails, "ItemName"));
            Assert.Equal("12,500", Get(itemDetails, "RemAmt"));
            Assert.Equal(budget.ToString(), Get(itemData, "BudgetId"));
            Assert.Equal("12,500", Get(itemData, "BudgetAmt"));
        }

        [Fact]
        public void Categories_are_listed_stored_and_renamed()
        {
            JsonElement categories = Json(ocXml.GetItemMaster()).GetProperty("Categorys");
            Assert.Equal("Venue", Get(categories[0], "CategoryName"));
            // Six categories are expected before the test adds one, and the new category is then
            // expected at index 6.
            Assert.Equal(6, categories.GetArrayLength());

            Assert.True(ocBudget.StoreItemMaster("Music", User));
            int music = Convert.ToInt32(TestDb.Scalar("SELECT MAX(Id) FROM ItemMaster"));
            try
            {
                Assert.True(ocBudget.UpdateItemMaster(music, "Live Music", User));
                JsonElement last = Json(ocXml.GetItemMaster()).GetProperty("Categorys")[6];
                Assert.Equal(music.ToString(), Get(last, "CategoryId"));
                Assert.Equal("Live Music", Get(last, "CategoryName"));
            }
            finally
            {
                // The added category is deleted even when an assertion fails, so the count of six
                // still holds on the next run.
                TestDb.Scalar("DELETE FROM ItemMaster WHERE Id = @id", ("@id", music));
            }
        }

        [Fact]
        public void Payment_reminders_are_found_and_logged_once_a_day()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 10000);
            int due = AddPayment(eventId, line, 1000, 0, DateTime.Today, "Due", 1);
            AddPayment(eventId, line, 1000, 1, DateTime.Today, "Paid", 1);
            AddPayment(eventId, line, 1000, 0, DateTime.Today.AddDays(1), "Later", 1);
            // Of the four payments only "Due" is today, unpaid and flagged for a reminder: "Paid"
            // has status 1, "Later" is tomorrow and "Silent" has no reminder flag.
            AddPayment(eventId, line, 1000, 0, DateTime.Today, "Silent", 0);

            DataTable reminders = ocXml.GetBudgetRemiderPayment(DateTime.Today, eventId);

            Assert.Equal(new[] { due.ToString() }, reminders.Rows.Cast<DataRow>().Select(r => r["PaymentId"]));
            DateTime today = DateTime.Today;
            // The notification log is empty for the payment until StorePaymentNotiLog runs, and it
            // is found for today's day, month and year right after.
            Assert.False(ocXml.CheckPaymentNotiLog(due, today.Day, today.Month, today.Year));
            Assert.True(ocXml.StorePaymentNotiLog(due, DateTime.Now));
            Assert.True(ocXml.CheckPaymentNotiLog(due, today.Day, today.Month, today.Year));
        }

        [Fact]
        public void BudgetMgntXML_writes_the_XML_files()
        {
            (int eventId, int budget, int line) = EventWithLine("USD", 1500);
            // A fixed payment date, so the "14/02/2027" asserted below does not depend on the day
            // the test runs.
            int payment = AddPayment(eventId, line, 500, 1, new DateTime(2027, 2, 14));

            XElement totals = SaveXml(path => ocXml.GetBudgetTotalDetailsAndBudgetDataXML(eventId, path));
            XElement edit = SaveXml(path => ocXml.GetBudgetDetailsByIdForEditXML(eventId, budget, path));
            XElement byId = SaveXml(path => ocXml.GetBudgetDataByIdXML(budget, eventId, path));
            XElement payments = SaveXml(path => ocXml.GetBudgetPaymentXML(line, eventId, path));
            XElement single = SaveXml(path => ocXml.GetBudgetPaymentbyidXML(line, payment, path));

            Assert.Equal("100000.00", (string)totals.Element("BudgetAmt"));
            Assert.Equal("Cake", (string)totals.Element("Items").Element("Item").Element("BudgetName"));
            Assert.Equal("Chocolate", (string)edit.Descendants("Note").Single());
            Assert.Equal("20/01/2027", (string)edit.Descendants("PayRemDate").Single());
            Assert.Equal(line.ToString(), (string)byId.Descendants("BudGetItemId").Single());
            Assert.Equal("1", (string)payments.Element("TotalCount"));
            Assert.Equal("14/02/2027", (string)payments.Descendants("PaymentDate").Single());
            Assert.Equal(payment.ToString(), (string)single.Descendants("PaymentId").Single());
        }

        [Fact]
        public void BudgetWeb_writes_the_XML_files()
        {
            (int eventId, int budget, int line) = EventWithLine("USD", 1500);
            // Unlike the BudgetMgntXML test, this payment has status 0, so it shows up as pending
            // ("500.00") and the line's remaining amount is 1500 - 500 = 1000.
            int payment = AddPayment(eventId, line, 500, 0, new DateTime(2027, 2, 14));
            BudgetWeb ocWeb = new BudgetWeb();

            XElement payments = SaveXml(path => ocWeb.GetBudgetPaymentXML(line, eventId, path));
            XElement byId = SaveXml(path => ocWeb.GetBudgetDataByIdXML(budget, eventId, path));
            XElement totals = SaveXml(path => ocWeb.GetBudgetTotalDetailsAndBudgetDataXML(eventId, path));
            XElement itemData = SaveXml(path => ocWeb.GetBudgetItemDataXML(eventId, 2, path));
            XElement itemDetails = SaveXml(path => ocWeb.GetBudgetItemDetailsXML(budget, eventId, path));

            Assert.Equal(payment.ToString(), (string)payments.Descendants("PaymentId").Single());
            Assert.Equal("Cake", (string)byId.Element("BudgetName"));
            // 76500.00 is the same sum the JSON overview shows as "76,500", here without grouping
            // and with two decimals.
            Assert.Equal("76500.00", (string)totals.Element("EstimatedAmt"));
            Assert.Equal("500.00", (string)totals.Descendants("Item").ElementAt(1).Element("SpentAmt"));
            Assert.Equal("500.00", (string)itemData.Descendants("PanddingAmt").Single());
            Assert.Equal("1000.00", (string)itemDetails.Descendants("RemAmt").Single());
            Assert.Equal("0", (string)itemDetails.Descendants("PaymentStatus").Single());
        }

        [Fact]
        public void BudgetMgnt_calls_of_the_pages_store_and_read_back()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 1500);
            TestDb.Scalar("INSERT INTO Occasion (Event_Id, Occ_Name, Occ_Date, Occ_Time) VALUES (@event, 'Sangeet', '2027-03-01', '2027-03-01 18:00')",
                ("@event", eventId));
            // A creation day after the 12th, which text in day-month order could not carry.
            DateTime createdOn = new DateTime(2026, 12, 13, 10, 30, 0);

            // The amount is a decimal with a fraction, and the same values are passed to
            // GetBudgetCatMasterId to find the row again.
            Assert.True(ocBudget.StoreBudgetCatMaster("Food", 0, 2500.50m, eventId, Reminder, User, createdOn));
            int category = ocBudget.GetBudgetCatMasterId("Food", 0, 2500.50m, eventId, Reminder, User, createdOn);
            Assert.Equal(createdOn, TestDb.Scalar("SELECT CreatedOn FROM BudgetCatMaster WHERE Id = @id", ("@id", category)));
            Assert.Equal("Sangeet", ocBudget.GetOccName(TestDb.LastId("Occasion", eventId)));
            // Actual and unpaid amounts are stored on the line and must read back as 300 and 1200,
            // while the budget's item amount stays at the 1500 it was created with.
            Assert.True(ocBudget.UpdateBudgetActualAmt(line, eventId, 300, 1200));
            DataRow amounts = ocBudget.GetBudgetActualAmt(line, eventId).Rows[0];
            Assert.Equal(300, Convert.ToDouble(amounts["ActualAmount"]));
            Assert.Equal(1200, Convert.ToDouble(amounts["UnpaidAmount"]));
            Assert.Equal(1500, ocBudget.GetBudgetItemAmt(budget, eventId));
        }
    }
}
