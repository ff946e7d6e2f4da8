/*
 * Tests how BudgetMgntXML turns budget data into JSON responses, against a live database. Each
 * test makes its own event through TestDb, calls ocXml, and reads the response with the Json and
 * Get helpers from PageCallTests. ocBudget reads stored state back, so tests can check that a
 * refused call left the data unchanged. The error tests swap one stored procedure for a version
 * that raises an error. They then check that the error text reaches the response, with Success "0"
 * and ErrorFlag set.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.Json;
using Xunit;
using static Budgets.Tests.PageCallTests;

namespace Budgets.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the page calls rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Acting user id passed to the update and delete calls.
        /// </summary>
        private const int User = 7;
        /// <summary>
        /// xUnit builds a new class instance for each test, so ErrorFlag starts fresh every time
        /// and is not left over from an earlier call.
        /// </summary>
        private readonly BudgetMgntXML ocXml = new BudgetMgntXML();
        private readonly BudgetMgnt ocBudget = new BudgetMgnt();

        [Fact]
        public void Default_lines_split_by_the_categories_percentages_and_the_event_occasions()
        {
            int eventId = TestDb.CreateEvent("INR", null, "Mehendi", "Reception");

            // Success "1" has to come back first, because the default lines are only checked after
            // the update has stored them.
            Assert.Equal("1", Get(Json(ocXml.UpdateWeddingBudget(eventId, 100000, "INR", User, 1)), "Success"));

            // Venue's 40% is split across the two occasions; each other category's share is split
            // by the percentages of its default names.
            var lines = ocBudget.GetBudgetData(eventId).Rows.Cast<DataRow>().Select(r => r["BudgetName"] + " " + r["BudgetAmt"]);
            // From 100000: Venue 40% is 40000, split 20000 per occasion. Food and Drinks share
            // 25000 as 17500 and 7500. The order of the array is asserted too. The amounts add up
            // to the full 100000.
            Assert.Equal(new[]
            {
                "Mehendi Venue 20000", "Reception Venue 20000", "Food 17500", "Drinks 7500", "Flowers 6000", "Lighting 4000",
                "Photographer 6000", "Videographer 4000", "Bride Attire 5000", "Groom Attire 5000", "Invitation Cards 5000"
            }, lines);
        }

        [Fact]
        public void Rupee_amounts_use_Indian_digit_grouping_and_other_currencies_the_plain_format()
        {
            // Both events store the same amount, so any difference in the output comes only from
            // the currency.
            int rupees = TestDb.CreateEvent("INR", 1234567.5);
            int pounds = TestDb.CreateEvent("GBP", 1234567.5);

            // Indian grouping puts a comma after the last three digits, then after every two. The
            // fraction .5 is kept as is, not padded.
            Assert.Equal("12,34,567.5", Get(Json(ocXml.GetBudgetTotalDetails(rupees)), "BudgetAmt"));
            Assert.Equal("1,234,567.5", Get(Json(ocXml.GetBudgetTotalDetails(pounds)), "BudgetAmt"));
        }

        [Fact]
        public void GetBudgetFullDetails_and_GetBudgetDetails_count_the_payments_of_the_budget_line()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 10000);
            // The flag 1 payment counts as paid and the flag 0 payment as pending, as the
            // BudgetPaid and BudgetPending checks show.
            AddPayment(eventId, line, 3000, 1, new DateTime(2027, 1, 5));
            AddPayment(eventId, line, 2000, 0, new DateTime(2027, 1, 9));

            JsonElement full = Json(ocXml.GetBudgetFullDetails(eventId));
            JsonElement details = Json(ocXml.GetBudgetDetails(budget, eventId));

            // Spent adds both payments whatever their flag: 3000 + 2000 = 5000.
            Assert.Equal("5000.00", Get(full.GetProperty("Budgets")[0], "BudgetSpnt"));
            Assert.Equal("5000.00", Get(full, "BudgetSpent"));
            Assert.Equal("3000.00", Get(details, "BudgetPaid"));
            Assert.Equal("2000.00", Get(details, "BudgetPending"));
            Assert.Equal("5000.00", Get(details, "BudgetReaming"));
            Assert.Equal(line.ToString(), Get(details, "BudgetIemId"));
            // BalAmt is a running balance in date order: 10000 - 3000 = 7000, then 7000 - 2000 =
            // 5000.
            Assert.Equal(new[] { "7000.00", "5000.00" }, details.GetProperty("BudgetPayments").EnumerateArray().Select(p => Get(p, "BalAmt")));
        }

        [Fact]
        public void A_remaining_amount_in_exponent_form_is_still_shown_in_rupees()
        {
            // 100.30 - (50.10 + 50.20) is -1.4E-14 in doubles.
            (int eventId, int budget, int line) = EventWithLine("INR", 100.30);
            AddPayment(eventId, line, 50.10, 1, DateTime.Today);
            AddPayment(eventId, line, 50.20, 0, DateTime.Today);

            JsonElement details = Json(ocXml.GetBudgetItemDetails(budget, eventId)).GetProperty("BudgetDetails")[0];

            // The tiny negative remainder is shown as "-0", and no error is flagged.
            Assert.Equal("-0", Get(details, "RemAmt"));
            Assert.False(ocXml.ErrorFlag);
        }

        [Fact]
        public void An_unknown_currency_code_is_refused_and_changes_nothing()
        {
            int eventId = TestDb.CreateEvent("INR", 5000);

            JsonElement json = Json(ocXml.UpdateWeddingBudget(eventId, 9000, "XYZ", User, 1));

            Assert.Equal("0", Get(json, "Success"));
            // The message prefix shows the failure came from the currency lookup inside
            // UpdateWeddingBudget.
            Assert.StartsWith("UpdateWeddingBudget :GetCurrencyId :", Get(json, "Data"));
            Assert.True(ocXml.ErrorFlag);
            // The stored budget is still the 5000 from CreateEvent.
            Assert.Equal(5000, ocBudget.GetWeddingBudAmt(eventId));
        }

        [Fact]
        public void A_budget_id_that_is_not_a_number_stops_DeleteBudget()
        {
            (int eventId, int budget, int line) = EventWithLine("INR", 1500);

            // The "x_" prefix makes the id fail to parse as a number.
            JsonElement json = Json(ocXml.DeleteBudget("x_" + budget, User, eventId));

            Assert.Equal("0", Get(json, "Success"));
            // DeleteBudget puts its message under the lowercase key data.
            Assert.StartsWith("DeleteBudget: ", Get(json, "data"));
            Assert.True(ocXml.ErrorFlag);
            // The single master row is still there after the refused delete.
            Assert.Single(ocBudget.GetBudgetMaster(eventId).Rows);
        }

        [Fact]
        public void A_failure_while_storing_default_lines_is_reported_by_UpdateWeddingBudget()
        {
            // One occasion gives the update default lines to store.
            int eventId = TestDb.CreateEvent("INR", null, "Mehendi");
            JsonElement json = default;

            // The header and body must match the real procedure, because WithFailingProcedure puts
            // this definition back afterwards.
            TestDb.WithFailingProcedure(
                "spStoreBudgetMgnt(IN BudgetId BIGINT, IN ItemId BIGINT, IN BudgetAmount DECIMAL(18,2), IN ActualAmount DECIMAL(18,2), " +
                "IN CreatedBy BIGINT, IN CreatedOn DATETIME, IN EventId BIGINT, IN Note VARCHAR(100), IN UnpaidAmount DECIMAL(18,2), IN PaymentReminderDate DATETIME)",
                "INSERT INTO BudgetItem (Budget_Id, Item_Id, Budget_Amount, Actual_Amount, Unpaid_Amount, Note, Payment_Reminder_Date, CreatedBy, CreatedOn, Event_Id, UpdatedOn) " +
                "VALUES (BudgetId, ItemId, BudgetAmount, ActualAmount, UnpaidAmount, Note, PaymentReminderDate, CreatedBy, CreatedOn, EventId, CreatedOn)",
                "line store failed",
                () => json = Json(ocXml.UpdateWeddingBudget(eventId, 100000, "INR", User, 1)));

            Assert.Equal("0", Get(json, "Success"));
            Assert.Contains("line store failed", Get(json, "Data"));
        }

        [Fact]
        public void A_failed_read_of_the_event_type_reports_the_database_message()
        {
            int eventId = TestDb.CreateEvent("INR");
            JsonElement json = default;

            // The last argument is 0 here, and the update still reaches the event type read.
            TestDb.WithFailingProcedure(
                "spGetEventTypeAndSubTypeById(IN EventId BIGINT)",
                "SELECT e.EventType_Id, e.EventSubTypeId FROM Event e WHERE e.Id = EventId",
                "event type unavailable",
                () => json = Json(ocXml.UpdateWeddingBudget(eventId, 100000, "INR", User, 0)));

            Assert.Equal("0", Get(json, "Success"));
            Assert.Contains("event type unavailable", Get(json, "Data"));
        }
    }
}
