using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SQLite;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// Time card approvals as the users walk them on the device: the field user enters two time cards, submits and
    /// syncs them; the approver approves one and rejects the other with a note on the approvals screen, submits both
    /// on the review screen and the votes reach the server; the field user finds the rejected card among the
    /// submitted ones, fixes its hours and resubmits it, and the approver finds it again with the new hours.
    /// </summary>
    public class ApprovalTests : AppSession
    {
        private const string List = "view_expandable_progressable_list_exl";

        [Fact]
        public void Approver_rejects_a_time_card_and_sees_it_again_with_the_field_users_fix()
        {
            // The field user (employee 200, a member of the approval group) enters time cards of today on jobs 1001
            // and 1002, submits them and syncs.
            SignInToDashboard(FieldUser, FieldUserPassword);
            SaveTodaysTimeCard(0);
            SaveTodaysTimeCard(1);
            SubmitTimeCardsAndSync();
            var sent = Store.Rows("Timecard").Where(t => (bool?)t["IsApproval"] == true).ToList();
            Assert.Equal(2, sent.Count);
            var approvedId = (string)sent.Single(t => ((string)t["JobNo"]).Trim() == "1001")["RecordID"];
            var rejectedId = (string)sent.Single(t => ((string)t["JobNo"]).Trim() == "1002")["RecordID"];
            SignOut();

            // The server holds the rejected card's votes with a night shift, 22:00 to 06:00 the next day.
            foreach (var vote in Store.Rows("ApprovalGroupApprovalVote").Where(v => (string)v["TimecardRecordID"] == rejectedId))
            {
                vote["StartTime"] = DateTime.Today.AddHours(22).ToString("s");
                vote["StopTime"] = DateTime.Today.AddDays(1).AddHours(6).ToString("s");
                Store.Upsert("ApprovalGroupApprovalVote", vote);
            }

            SignInToDashboard(Approver, ApproverPassword);
            var screen = Device.Execute("item frag_dashboard_rv 3 card_view_dashboard_item_card_foreground");
            Assert.Contains("fragments: ViewTimeCardApprovalsFragment", screen);
            Assert.Contains("titleTextView=\"1002 - Lakeshore Parking Deck\" detailTextView=\"" + DateTime.Today.ToShortDateString(), screen);

            // Opened, the card shows its night shift's hours.
            var row = Row(screen, "1002 - Lakeshore Parking Deck");
            Device.Execute("item " + List + " " + row);
            Assert.Contains(" (8.00 hrs)\" [disabled]", Device.Execute("item " + List + " " + row + " 0"));
            Device.Execute("back");

            Device.Execute("item " + List + " " + row + " checkBox");
            Device.Execute("tap fragment_viewTimeCardApprovals_button_open");
            Assert.Contains("dialog: RejectionNoteDialogLayout", Device.Execute("tap fragment_viewTimeCardApprovals_button_reject"));
            Device.Execute("type RejectionNote Seven hours");
            screen = Device.Execute("dialog positive");
            Assert.Contains("titleTextView=\"1002 - Lakeshore Parking Deck\" detailTextView=\"" + DateTime.Today.ToShortDateString() + " - " + DateTime.Today.ToString("ddd") + "\" hoursTextView=\"8.00 hrs\" statusTextView=\"Marked Rejected\"", screen);

            Device.Execute("item " + List + " " + Row(screen, "1001 - Main Street Office") + " checkBox");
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
            using (var database = new SQLiteConnection(Path.Combine(Device.FilesDir, "1_FL.db")))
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
            Assert.Equal("Seven hours", (string)rejectedVote["EditNote"]);

            // The field user signs in again (the sign-in syncs) and opens the submitted time cards.
            do
            {
                screen = Device.Execute("back");
            }
            while (!screen.StartsWith("activity: NavigationActivity"));
            SignOut();
            SignInToDashboard(FieldUser, FieldUserPassword);
            Device.Execute("menu home");
            Device.Execute("item expandableListView 2");
            screen = Device.Execute("item expandableListView 2 2");
            Assert.Contains("fragments: ViewTimeCardRejectionsFragment", screen);
            Assert.Contains("ExpandableListView (1 groups)", screen);
            Assert.Contains("titleTextView=\"1002 - Lakeshore Parking Deck\"", screen);

            // The field user fixes the hours and resubmits; the approver's vote opens again with the new hours.
            Device.Execute("item " + List + " 0");
            Assert.Contains("\"Note: Seven hours\"", Device.Execute("item " + List + " 0 0"));
            Device.Execute("type etTimeCardApprovalEditHours 7");
            Assert.Contains("message: Resubmit this time card?", Device.Execute("tap submit_button"));
            Assert.Contains("toast: Time card resubmitted.", Device.Execute("dialog positive"));
            rejectedVote = Store.Rows("ApprovalGroupApprovalVote").Single(v => (string)v["TimecardRecordID"] == rejectedId);
            Assert.Equal((0, 7m), ((int)rejectedVote["Status"], (decimal)rejectedVote["Hours"]));

            SignOut();
            SignInToDashboard(Approver, ApproverPassword);
            screen = Device.Execute("item frag_dashboard_rv 3 card_view_dashboard_item_card_foreground");
            Assert.Contains("titleTextView=\"1002 - Lakeshore Parking Deck\" detailTextView=\"" + DateTime.Today.ToShortDateString() + " - " + DateTime.Today.ToString("ddd") + "\" hoursTextView=\"7.00 hrs\" statusTextView=\"Unreviewed\"", screen);
        }

        /// <summary>The printed row number of the approval titled so.</summary>
        private static int Row(string screen, string title)
        {
            return int.Parse(Regex.Match(screen, "#(\\d+) checkBox=\\[.\\] titleTextView=\"" + Regex.Escape(title) + "\"").Groups[1].Value);
        }
    }
}
