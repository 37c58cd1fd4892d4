using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The "Time Card" tile: the field user enters one time card (employee, job, phase, cost code, earn code, date,
    /// hours), saves it, and submits it from the screen's View tab; the submit syncs it to the server.
    /// </summary>
    public class TimeCardTests : AppSession
    {
        private const string List = "view_expandable_progressable_list_exl";

        [Fact]
        public void Field_user_saves_a_time_card_and_submits_it_to_the_server()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);
            Assert.Contains("fragments: SingleTimeCardFragment", Device.Execute("item frag_dashboard_rv 0"));

            // Each field opens its pick list; the first "All" entry is picked. The employee brings his earn code.
            foreach (var field in new[] { "employeeFormField", "jobFormField", "phaseFormField", "costCodeFormField" })
            {
                Device.Execute("tap " + field);
                Device.Execute("item " + List + " 1 0");
            }
            Device.Execute("tap dateFormField");
            Device.Execute("date 2026-12-11");
            var screen = Device.Execute("type hoursFormField 7.5");
            Assert.Contains("FormFieldEditText TextInputEditText \"REG - Regular\"", screen);

            Assert.Contains("toast: Time cards saved.", Device.Execute("tap saveButton"));
            Timecard saved;
            using (var db = DeviceDatabase())
            {
                saved = db.Table<Timecard>().Single();
            }
            Assert.Equal(("100", "1001", "01", "100", "REG", 7.5m, false), (saved.EmployeeNo, saved.JobNo, saved.PhaseNo, saved.CostCodeNo, saved.EarnTypeNo, saved.Hours, saved.IsSubmitted));
            Assert.Equal(new System.DateTime(2026, 12, 11), saved.TimecardDate);

            // The View tab lists it; Review and Submit selects it, Submit asks, and the answer sends it.
            Assert.Contains("HoursTextView=\"7.50 hrs\"", Device.Execute("select time_card_tab_layout 1"));
            Assert.Contains("ChildCheckBox=[x]", Device.Execute("tap review_and_submit_btn"));
            Assert.Contains("message: Submit the selected time cards?", Device.Execute("tap submit_btn"));
            Assert.Contains("toast: Time cards submitted.", Device.Execute("dialog positive"));

            using (var db = DeviceDatabase())
            {
                Assert.True(db.Find<Timecard>(saved.ID).IsSubmitted);
            }
            var row = Store.Find("Timecard", saved.ID);
            Assert.NotNull(row);
            Assert.Equal(("100", "1001", 7.5m, true), ((string)row["EmployeeNo"], (string)row["JobNo"], (decimal)row["Hours"], (bool)row["IsSubmitted"]));
        }
    }
}
