using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The "Time Card" tile: the field user enters one time card (employee, job, phase, cost code, earn code, date,
    /// hours) and saves it, submits it on the Submit Records screen and syncs it to the server from the drawer.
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
            Assert.Equal(("100", "1001", "01", "100", "REG", 7.5m, false), (saved.EmployeeNo, saved.JobNo.Trim(), saved.PhaseNo, saved.CostCodeNo.Trim(), saved.EarnTypeNo, saved.Hours, saved.IsSubmitted));
            Assert.Equal(new System.DateTime(2026, 12, 11), saved.TimecardDate);

            // Submit Records: Time Cards ticked, submitted after the question; the drawer's Sync sends it.
            Device.Execute("menu home");
            Device.Execute("item expandableListView 1");
            Device.Execute("item frag_dashboard_rv 11");
            Assert.Contains("submitItemCheckBox=\"Time Cards\"[x]", Device.Execute("item rvSubmitMenu 0 submitItemCheckBox"));
            Assert.Contains("message: Submit all selected records?", Device.Execute("tap btnSubmit"));
            Assert.Contains("toast: Records submitted.", Device.Execute("dialog positive"));
            using (var db = DeviceDatabase())
            {
                Assert.True(db.Find<Timecard>(saved.ID).IsSubmitted);
            }

            Device.Execute("menu home");
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView 15"));

            var row = Store.Find("Timecard", saved.ID);
            Assert.NotNull(row);
            Assert.Equal(("100", "1001", 7.5m, true), ((string)row["EmployeeNo"], ((string)row["JobNo"]).Trim(), (decimal)row["Hours"], (bool)row["IsSubmitted"]));
        }
    }
}
