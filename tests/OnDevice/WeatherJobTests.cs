/*
 * Records the current weather for a job and syncs it, then opens the forecast. The device location
 * is set first, then Get Current fills the weather form, which is saved and synced. The record is
 * then checked both in the device database and in the server's Weather table. Last, the dashboard
 * is reopened from the drawer so its Weather Forecast tile can be tapped.
 */
using System.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>The field user records the current weather for a job, syncs it, and opens the forecast.</summary>
    public class WeatherJobTests : AppSession
    {
        [Fact]
        public void Current_weather_for_the_job_is_saved_synced_to_the_server_and_the_forecast_shows()
        {
            var dashboard = SignInToDashboard(FieldUser, FieldUserPassword);
            Device.Execute("location 40.7506 -73.9935");

            Assert.Contains("fragments: WeatherFragment", Device.Execute("item frag_dashboard_rv " + Tile(dashboard, "Weather")));
            Device.Execute("tap weatherJobFormField");
            // Child 0 of group 1 in the job pick list, which the checks below show is job 1001.
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            // Get Current asks the server's weather routes for the job's location.
            var screen = Device.Execute("tap formItemFieldAccessoryButton");
            Assert.Contains("\"Partly Cloudy\"", screen);
            Assert.Contains("toast: Weather saved.", Device.Execute("tap weatherSaveButton"));

            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView " + Drawer("Sync")));

            using (var db = DeviceDatabase())
            {
                // IsSynced = 1 shows the device marked the saved row as sent. Trim allows a padded
                // job number.
                Assert.Equal(1, db.ExecuteScalar<int>("select count(*) from Weather where trim(JobNo) = '1001' and GeneralConditions = 'Partly Cloudy' and IsSynced = 1"));
            }
            // Single fails unless the server received exactly one weather record.
            var row = Assert.Single(Store.Rows("Weather"));
            Assert.Equal("1001", ((string)row["JobNo"]).Trim());
            Assert.Equal("Partly Cloudy", (string)row["GeneralConditions"]);
            Assert.Equal("fielduser", (string)row["UserNo"]);

            Assert.Contains("fragments: DashboardFragment", Device.Execute("item expandableListView " + Drawer("Dashboard")));
            screen = Device.Execute("item frag_dashboard_rv " + Tile(dashboard, "Weather Forecast"));
            Assert.Contains("activity: WeatherForecastActivity", screen);
            // The forecast list must show exactly four items.
            Assert.Contains("fragment_weather_recyclerView RecyclerView (4 items)", screen);
        }
    }
}
