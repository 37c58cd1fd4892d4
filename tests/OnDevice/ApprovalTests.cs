using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FieldLogServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// Time card approvals as the approver walks them on the device: of two time cards the field user sent for
    /// approval, one is approved and one rejected with a note on the approvals screen, both are submitted on the
    /// review screen, the votes reach the server, and the field user finds the rejected card among the submitted ones.
    /// </summary>
    public class ApprovalTests : AppSession
    {
        [Fact]
        public void Approver_approves_one_time_card_and_rejects_another_and_the_field_user_sees_the_rejection()
        {
            var approvedId = PushTimecardForApproval("1001");
            var rejectedId = PushTimecardForApproval("1002");

            SignInToDashboard(Approver, ApproverPassword);
            var screen = Device.Execute("item frag_dashboard_rv 3 card_view_dashboard_item_card_foreground");
            Assert.Contains("fragments: ViewTimeCardApprovalsFragment", screen);
            Assert.Contains("titleTextView=\"1002 - Lakeshore Parking Deck\" detailTextView=\"" + DateTime.Today.ToShortDateString(), screen);

            Device.Execute("item view_expandable_progressable_list_exl " + Row(screen, "1002 - Lakeshore Parking Deck") + " checkBox");
            Device.Execute("tap fragment_viewTimeCardApprovals_button_open");
            Assert.Contains("dialog: RejectionNoteDialogLayout", Device.Execute("tap fragment_viewTimeCardApprovals_button_reject"));
            Device.Execute("type RejectionNote Wrong job");
            screen = Device.Execute("dialog positive");
            Assert.Contains("titleTextView=\"1002 - Lakeshore Parking Deck\" detailTextView=\"" + DateTime.Today.ToShortDateString() + " - " + DateTime.Today.ToString("ddd") + "\" hoursTextView=\"8.00 hrs\" statusTextView=\"Marked Rejected\"", screen);

            Device.Execute("item view_expandable_progressable_list_exl " + Row(screen, "1001 - Main Street Office") + " checkBox");
            Assert.Contains("title: Approve Time Cards", Device.Execute("tap fragment_viewTimeCardApprovals_button_approve"));
            Assert.Contains("statusTextView=\"Marked Approved\"", Device.Execute("dialog positive"));

            // Review lists both marked cards; submitting them syncs the votes.
            screen = Device.Execute("tap fragment_viewTimeCardApprovals_button_review");
            Assert.Contains("ExpandableListView (2 groups)", screen);
            Assert.Contains("popup menu: selectall=\"Select All\"", Device.Execute("tap selectTextView"));
            Device.Execute("menu selectall");
            Device.Execute("tap submitButton");
            Assert.Contains("toast: Approvals submitted.", Device.Execute("dialog positive"));

            const byte approved = 2, rejected = 4;
            using (var database = DeviceDatabase())
            {
                Assert.Equal(approved, database.ExecuteScalar<byte>("select Status from ApprovalGroupApprovalVote where TimecardRecordID = ?", approvedId));
                Assert.Equal(rejected, database.ExecuteScalar<byte>("select Status from ApprovalGroupApprovalVote where TimecardRecordID = ?", rejectedId));
            }
            var votes = Store.Rows("ApprovalGroupApprovalVote");
            var approvedVote = votes.Single(v => (string)v["TimecardRecordID"] == approvedId);
            var rejectedVote = votes.Single(v => (string)v["TimecardRecordID"] == rejectedId);
            Assert.Equal(approved, (byte)approvedVote["Status"]);
            Assert.Equal(Approver, (string)approvedVote["UpdatedBy"]);
            Assert.Equal(rejected, (byte)rejectedVote["Status"]);
            Assert.Equal("Wrong job", (string)rejectedVote["EditNote"]);

            // The approver signs out; the field user signs in (the sign-in syncs) and opens the submitted time cards.
            do
            {
                screen = Device.Execute("back");
            }
            while (!screen.Contains("drawer (open)"));
            Device.Execute("item expandableListView 0");
            Assert.StartsWith("activity: LoginActivity", Device.Execute("dialog positive"));
            SignInToDashboard(FieldUser, FieldUserPassword);
            Device.Execute("back");
            Device.Execute("item expandableListView 2");
            screen = Device.Execute("item expandableListView 2 2");
            Assert.Contains("fragments: ViewTimeCardRejectionsFragment", screen);
            Assert.Contains("ExpandableListView (1 groups)", screen);
            Assert.Contains("titleTextView=\"1002 - Lakeshore Parking Deck\"", screen);
        }

        /// <summary>
        /// The field user's time card sent for approval, pushed through the server's own sync as the field user's
        /// device pushes it (the server opens a vote for each approver of the card's approval group).
        /// </summary>
        private string PushTimecardForApproval(string jobNo)
        {
            var recordId = Guid.NewGuid().ToString();
            var timecard = new JObject
            {
                ["ID"] = recordId, ["RecordID"] = recordId, ["TimecardVersionGUID"] = Guid.NewGuid().ToString(),
                ["ClientNo"] = "DEMO", ["UserNo"] = FieldUser, ["CompanyRowID"] = 1, ["EmployeeNo"] = "200", ["JobNo"] = Seeded("Jobs", "job_no", jobNo),
                ["PhaseNo"] = "01", ["CostCodeNo"] = Seeded("CostCodes", "cost_code_no", "100"), ["EarnTypeNo"] = "REG", ["Hours"] = 8m, ["Amount"] = 0m, ["TimecardType"] = 1,
                ["TimecardDate"] = DateTime.Today.ToString("yyyy-MM-ddT00:00:00", CultureInfo.InvariantCulture),
                ["TimecardTime"] = DateTime.Today.ToString("yyyy-MM-ddT00:00:00", CultureInfo.InvariantCulture),
                ["IsApproval"] = true, ["ApprovalGroupID"] = 1, ["IsDeleted"] = false
            };
            new Sync(Store).SyncTable("Timecard", new JObject { ["Data"] = new JArray(timecard) }, UserContext.Load(Store, 2), null);
            return recordId;
        }

        /// <summary>The printed row number of the approval titled so.</summary>
        private static int Row(string screen, string title)
        {
            return int.Parse(Regex.Match(screen, "#(\\d+) checkBox=\\[.\\] titleTextView=\"" + Regex.Escape(title) + "\"").Groups[1].Value);
        }

        /// <summary>A number as the server's seed writes it (job and cost code numbers in the app's fixed widths).</summary>
        private string Seeded(string table, string column, string number)
        {
            return (string)Store.Rows(table).Single(r => ((string)r[column]).Trim() == number)[column];
        }
    }
}
