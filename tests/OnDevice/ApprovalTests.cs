using System;
using System.Globalization;
using System.Linq;
using FieldLogServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// Time card approvals as the approver walks them on the device: a time card the field user sent for approval
    /// is marked approved on the approvals screen, submitted on the review screen, and the vote reaches the server.
    /// </summary>
    public class ApprovalTests : AppSession
    {
        [Fact]
        public void Approver_approves_the_field_users_submitted_time_card_and_the_vote_reaches_the_server()
        {
            // The field user's time card sent for approval, pushed through the server's own sync as the field user's
            // device pushes it (the server opens a vote for each approver of the card's approval group).
            var recordId = Guid.NewGuid().ToString();
            var timecard = new JObject
            {
                ["ID"] = recordId, ["RecordID"] = recordId, ["TimecardVersionGUID"] = Guid.NewGuid().ToString(),
                ["ClientNo"] = "DEMO", ["UserNo"] = FieldUser, ["CompanyRowID"] = 1, ["EmployeeNo"] = "200", ["JobNo"] = "1001",
                ["PhaseNo"] = "01", ["CostCodeNo"] = "100", ["EarnTypeNo"] = "REG", ["Hours"] = 8m, ["Amount"] = 0m, ["TimecardType"] = 1,
                ["TimecardDate"] = DateTime.Today.ToString("yyyy-MM-ddT00:00:00", CultureInfo.InvariantCulture),
                ["IsApproval"] = true, ["ApprovalGroupID"] = 1, ["IsDeleted"] = false
            };
            new Sync(Store).SyncTable("Timecard", new JObject { ["Data"] = new JArray(timecard) }, UserContext.Load(Store, 2), null);

            SignInToDashboard(Approver, ApproverPassword);
            var screen = Device.Execute("item frag_dashboard_rv 3 card_view_dashboard_item_card_foreground");
            Assert.Contains("fragments: ViewTimeCardApprovalsFragment", screen);
            Assert.Contains("titleTextView=\"1001 - Main Street Office\" hoursTextView=\"8.00 hrs\" statusTextView=\"Unreviewed\"", screen);

            Device.Execute("item view_expandable_progressable_list_exl 0 checkBox");
            Device.Execute("tap fragment_viewTimeCardApprovals_button_open");
            Assert.Contains("title: Approve Time Cards", Device.Execute("tap fragment_viewTimeCardApprovals_button_approve"));
            Assert.Contains("statusTextView=\"Marked Approved\"", Device.Execute("dialog positive"));

            // Review lists the marked card under its employee; submitting it syncs the vote.
            screen = Device.Execute("tap fragment_viewTimeCardApprovals_button_review");
            Assert.Contains("titleTextView=\"200 - Diaz, Frank\"", screen);
            Device.Execute("item expandableListView 0 checkBox");
            Device.Execute("tap submitButton");
            Assert.Contains("toast: Approvals submitted.", Device.Execute("dialog positive"));

            const byte approved = 2;
            using (var database = DeviceDatabase())
            {
                Assert.Equal(approved, database.ExecuteScalar<byte>("select Status from ApprovalGroupApprovalVote where TimecardRecordID = ?", recordId));
            }
            var vote = Store.Rows("ApprovalGroupApprovalVote").Single(v => (string)v["TimecardRecordID"] == recordId);
            Assert.Equal(approved, (byte)vote["Status"]);
            Assert.Equal(Approver, (string)vote["UpdatedBy"]);
        }
    }
}
