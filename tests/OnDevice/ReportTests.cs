/*
 * Seeds the server's Timecard table, signs the field user in, and opens the Submitted Time and
 * Expense Report entries from the drawer's Reports group. Four rows are seeded: the field user's
 * submitted time card, the field user's submitted expense, the approver's submitted card and the
 * field user's unsubmitted card. Each drawer entry is checked twice. The device's screen dump must
 * name ReportFragment and the report URL. The HTML of the WebView that is reportLayout's first
 * child must show only the rows that report should list.
 */
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using CALBETOR.Mobile.FL.Android;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>The report screens load the server's report pages for the signed-in user in their web view.</summary>
    public class ReportTests : AppSession
    {
        [Fact]
        public void Submitted_time_report_loads_the_users_submitted_time_cards_from_the_server_and_hides_the_progress_bar()
        {
            // Job 1002 and 7.5 hours are the cells expected in the time report. The 7.5 must also
            // be absent from the expense report.
            Store.Upsert("Timecard", new JObject
            {
                ["ID"] = "report-tc-1", ["UserNo"] = FieldUser, ["JobNo"] = "1002", ["PhaseNo"] = "01", ["CostCodeNo"] = "100",
                ["EarnTypeNo"] = "1", ["Hours"] = 7.5, ["TimecardDate"] = "2026-12-01T00:00:00", ["IsSubmitted"] = true, ["IsDeleted"] = true
            });
            // TimecardType 2 with an amount and a description is the expense row. Its description
            // and amount must appear as adjacent cells in the expense report.
            Store.Upsert("Timecard", new JObject
            {
                ["ID"] = "report-ex-1", ["UserNo"] = FieldUser, ["TimecardType"] = 2, ["JobNo"] = "1002", ["ExpenseCategoryID"] = 2,
                ["TCDescription"] = "Drive to site", ["Amount"] = 28.48, ["TimecardDate"] = "2026-12-02T00:00:00", ["IsSubmitted"] = true, ["IsDeleted"] = true
            });
            // This card is submitted but belongs to Approver, so job 1003 must not reach the field
            // user's report.
            Store.Upsert("Timecard", new JObject { ["ID"] = "report-tc-2", ["UserNo"] = Approver, ["JobNo"] = "1003", ["IsSubmitted"] = true, ["IsDeleted"] = true });
            // A time card still being worked on is no submitted time.
            Store.Upsert("Timecard", new JObject { ["ID"] = "report-tc-3", ["UserNo"] = FieldUser, ["JobNo"] = "1001", ["IsSubmitted"] = false, ["IsDeleted"] = false });
            SignInToDashboard(FieldUser, FieldUserPassword);

            // The first call expands the Reports group at the position Drawer gives. Child 1 of
            // that group opens Submitted Time, and child 3 opens Expense Report below.
            var reports = Drawer("Reports");
            Device.Execute("item expandableListView " + reports);
            var screen = Device.Execute("item expandableListView " + reports + " 1");
            Assert.Contains("fragments: ReportFragment", screen);
            Assert.Contains("/Reports/SubmittedTime?access_token=", screen);

            var layout = AndroidHost.CurrentActivity.FindViewById<RelativeLayout>(Resource.Id.reportLayout);
            var page = Assert.IsType<WebView>(layout.GetChildAt(0));
            // No load error was recorded for the page.
            Assert.Null(page.LoadError);
            Assert.Contains("<td>1002</td>", page.Content);
            Assert.Contains("<td>7.5</td>", page.Content);
            Assert.DoesNotContain("<td>1003</td>", page.Content);
            Assert.DoesNotContain("<td>1001</td>", page.Content);
            // The page-finished callback hid the progress bar.
            Assert.Equal(ViewStates.Gone, AndroidHost.CurrentActivity.FindViewById(Resource.Id.reportProgressBar).Visibility);

            // The Expense Report entry lists the submitted expenses, not the time.
            Assert.Contains("/Reports/SubmittedExpense?access_token=", Device.Execute("item expandableListView " + Drawer("Reports") + " 3"));
            // The WebView is looked up again rather than reusing page, so these checks read the
            // view shown after the Expense Report entry opens.
            page = Assert.IsType<WebView>(AndroidHost.CurrentActivity.FindViewById<RelativeLayout>(Resource.Id.reportLayout).GetChildAt(0));
            Assert.Contains("<td>Drive to site</td><td>28.48</td>", page.Content);
            Assert.DoesNotContain("<td>7.5</td>", page.Content);
        }
    }
}
