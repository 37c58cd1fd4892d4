using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The "Clock In/Out" tile: the field user clocks an employee in on a job, clocks him out from the list of
    /// clocked-in people, and submits the card from the same screen, which syncs it to the server.
    /// </summary>
    public class ClockInOutTests : AppSession
    {
        private const string List = "view_expandable_progressable_list_exl";

        [Fact]
        public void Field_user_clocks_an_employee_in_and_out_and_the_card_reaches_the_server()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);
            Device.Execute("location 41.88 -87.63");
            Assert.Contains("No one is clocked in.", Device.Execute("item frag_dashboard_rv 2"));

            Assert.DoesNotContain("switchButton", Device.Execute("tap addNewTimeCardButton"));
            foreach (var field in new[] { "employeeFormField", "jobFormField", "phaseFormField", "costCodeFormField" })
            {
                Device.Execute("tap " + field);
                Device.Execute("item " + List + " 1 0");
            }
            var screen = Device.Execute("tap clockInButton");
            Assert.Contains("toast: Clocked in.", screen);
            Assert.Contains("timeCardViewClockInTitle=\"1001 - Main Street Office\"", screen);

            Timecard clockedIn;
            using (var db = DeviceDatabase())
            {
                clockedIn = db.Table<Timecard>().Single();
            }
            Assert.Equal(("100", "1001", "REG"), (clockedIn.EmployeeNo, clockedIn.JobNo.Trim(), clockedIn.EarnTypeNo));
            Assert.NotNull(clockedIn.StartTime);
            Assert.Null(clockedIn.StopTime);

            // The employee's row under the job has the clock-out button; the dialog takes a description.
            Assert.Contains("titleTextView=\"100 - Morgan, Alice\"", Device.Execute("item " + List + " 0"));
            Assert.Contains("positive: Clock Out", Device.Execute("tap rightButton"));
            Device.Execute("type edittext_clockOutDescription Framing done");
            screen = Device.Execute("dialog positive");
            Assert.Contains("toast: Clocked out.", screen);
            Assert.Contains("No one is clocked in.", screen);

            using (var db = DeviceDatabase())
            {
                var clockedOut = db.Find<Timecard>(clockedIn.ID);
                Assert.True(clockedOut.IsClockedInAndOut());
                Assert.Equal("Framing done", clockedOut.TCDescription);
            }

            // Submit opens the saved cards, all selected; submitting sends them.
            Device.Execute("tap submitTimeCardButton");
            Device.Execute("tap submit_btn");
            Assert.Contains("toast: Time cards submitted.", Device.Execute("dialog positive"));

            var row = Store.Find("Timecard", clockedIn.ID);
            Assert.NotNull(row);
            Assert.Equal(("100", "1001", "Framing done", true), ((string)row["EmployeeNo"], ((string)row["JobNo"]).Trim(), (string)row["TCDescription"], (bool)row["IsSubmitted"]));
            Assert.NotNull((string)row["StartTime"]);
            Assert.NotNull((string)row["StopTime"]);
            Assert.Contains(Store.Rows("TimecardLocation"), l => (string)l["TimecardRecordID"] == clockedIn.ID && (string)l["ClockInLatitude"] == "41.88");
        }
    }
}
