using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The "Time Card" tile: the field user enters one time card (employee, job, phase, cost code, earn code, date,
    /// hours) and saves it, then a second one straight after on the same screen; submits them on the Submit Records
    /// screen and syncs them to the server from the drawer.
    /// </summary>
    public class TimeCardTests : AppSession
    {
        private const string List = "view_expandable_progressable_list_exl";

        [Fact]
        public void Field_user_saves_two_time_cards_in_a_row_and_submits_them_to_the_server()
        {
            var dashboard = SignInToDashboard(FieldUser, FieldUserPassword);
            Assert.Contains("fragments: SingleTimeCardFragment", Device.Execute("item frag_dashboard_rv 0"));

            // Each field opens its pick list; an "All" entry is picked. The employee brings his earn code, which counts
            // in hours, so the form comes back with its Hours field after each save.
            foreach (var (job, hours) in new[] { (0, "7.5"), (1, "6") })
            {
                foreach (var (field, row) in new[] { ("employeeFormField", 0), ("jobFormField", job), ("phaseFormField", 0), ("costCodeFormField", 0) })
                {
                    Device.Execute("tap " + field);
                    Device.Execute("item " + List + " 1 " + row);
                }
                Device.Execute("tap dateFormField");
                Device.Execute("date 2026-12-11");
                var screen = Device.Execute("type hoursFormField " + hours);
                Assert.Contains("FormFieldEditText TextInputEditText \"REG - Regular\"", screen);
                Assert.Contains("toast: Time cards saved.", Device.Execute("tap saveButton"));
            }
            Timecard[] saved;
            using (var db = DeviceDatabase())
            {
                saved = db.Table<Timecard>().OrderBy(t => t.Hours).ToArray();
            }
            Assert.Equal(("100", "1002", "01", "100", "REG", 6m, false), (saved[0].EmployeeNo, saved[0].JobNo.Trim(), saved[0].PhaseNo, saved[0].CostCodeNo.Trim(), saved[0].EarnTypeNo, saved[0].Hours, saved[0].IsSubmitted));
            Assert.Equal(("1001", 7.5m), (saved[1].JobNo.Trim(), saved[1].Hours));
            Assert.Equal(new System.DateTime(2026, 12, 11), saved[1].TimecardDate);

            // Submit Records: Time Cards ticked, submitted after the question; the drawer's Sync sends them.
            Device.Execute("menu home");
            Device.Execute("item expandableListView 1");
            Device.Execute("item frag_dashboard_rv " + Tile(dashboard, "Submit Records"));
            Assert.Contains("submitItemCheckBox=\"Time Cards\"[x]", Device.Execute("item rvSubmitMenu 0 submitItemCheckBox"));
            Assert.Contains("message: Submit all selected records?", Device.Execute("tap btnSubmit"));
            Assert.Contains("toast: Records submitted.", Device.Execute("dialog positive"));
            using (var db = DeviceDatabase())
            {
                Assert.All(saved, t => Assert.True(db.Find<Timecard>(t.ID).IsSubmitted));
            }

            Device.Execute("menu home");
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView 15"));

            foreach (var card in saved)
            {
                var row = Store.Find("Timecard", card.ID);
                Assert.NotNull(row);
                Assert.Equal(("100", card.JobNo.Trim(), card.Hours, true), ((string)row["EmployeeNo"], ((string)row["JobNo"]).Trim(), (decimal)row["Hours"], (bool)row["IsSubmitted"]));
            }
        }
    }
}
