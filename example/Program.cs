// Drives the budget module on one event as the pages do: sets the event's budget and currency
// with default lines, adds a budget line and a payment to it, prints the overview JSON and writes
// the overview XML file. The event id is the first argument, else the sample event in db/Budget.sql.
using System;
using System.IO;
using System.Text.Json;
using Budgets;

int vEventId = args.Length > 0 ? int.Parse(args[0]) : 1;
int vUserId = 1;
BudgetMgntXML ocBudget = new BudgetMgntXML();

Console.WriteLine(ocBudget.UpdateWeddingBudget(vEventId, 500000, "INR", vUserId, 1));
Console.WriteLine(ocBudget.StoreBudget("Wedding Cake", 25000, 2, 0, vUserId, vEventId, "Three tiers", 0, DateTime.Today.AddDays(30)));

// The page finds the new line in the category's list of lines, the newest last.
JsonElement lines = JsonDocument.Parse(ocBudget.GetBudgetItemData(vEventId, 2)).RootElement.GetProperty("BudgetDetails");
int vBudgetItemId = int.Parse(lines[lines.GetArrayLength() - 1].GetProperty("BudGetItemId").GetString());
Console.WriteLine(ocBudget.StoreBudgetPayment(vBudgetItemId, 10000, DateTime.Today, 1, vUserId, vEventId, "Advance", 1, 0));

Console.WriteLine(ocBudget.GetBudgetAllDataNew(vEventId));

string vFilePath = Path.Combine(Path.GetTempPath(), "budget-" + vEventId + ".xml");
BudgetWeb ocWeb = new BudgetWeb();
if (!ocWeb.GetBudgetTotalDetailsAndBudgetDataXML(vEventId, vFilePath))
{
    Console.WriteLine(ocWeb.ErrorLog);
    return 1;
}
Console.WriteLine("Overview XML written to " + vFilePath);
return 0;
