using System;
using System.Linq;
using Android.App;
using Android.Gms.Maps;
using Android.Views;
using CALBETOR.Mobile.FL.Android;
using System.Text.RegularExpressions;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// A clock-in near a seeded job records where it was made; the geotagging report shows it on the map and its
    /// distance from the job in its details.
    /// </summary>
    public class GeotaggingTests : AppSession
    {
        [Fact]
        public void Clock_in_location_reaches_the_server_and_the_geotagging_report_pins_it()
        {
            var dashboard = SignInToDashboard(FieldUser, FieldUserPassword);
            Device.Execute("location 40.7510 -73.9970");

            Device.Execute("item frag_dashboard_rv " + Tile(dashboard, "Clock In/Out"));
            Device.Execute("tap addNewTimeCardButton");
            foreach (var field in new[] { "employeeFormField", "jobFormField", "phaseFormField", "costCodeFormField" })
            {
                Device.Execute("tap " + field);
                Device.Execute("item view_expandable_progressable_list_exl 1 0");
            }
            Assert.Contains("toast: Clocked in.", Device.Execute("tap clockInButton"));
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView " + Drawer("Sync")));

            using (var db = DeviceDatabase())
            {
                Assert.Equal(1, db.ExecuteScalar<int>("select count(*) from TimecardLocation where ClockInLatitude = '40.751' and ClockInLongitude = '-73.997'"));
            }
            var location = Assert.Single(Store.Rows("TimecardLocation"));
            var timecard = Assert.Single(Store.Rows("Timecard"));
            Assert.Equal((string)timecard["RecordID"], (string)location["TimecardRecordID"]);
            Assert.Equal(40.751, double.Parse((string)location["ClockInLatitude"], System.Globalization.CultureInfo.InvariantCulture));

            // The report for the job, today, with pins inside the job's area.
            Assert.Contains("fragments: GeotaggingCriteriaFragment", Device.Execute("item expandableListView " + Drawer("Geotag Report")));
            // An employee picked and then cancelled filters nothing: the report below still pins Morgan's clock-in.
            Device.Execute("tap geotaggingCriteria_fieldEmployee");
            Device.Execute("item view_expandable_progressable_list_exl 1");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            Assert.Contains("\"200 - Diaz, Frank\"", Device.Execute("tap button_done"));
            Device.Execute("tap geotaggingCriteria_cancelButton");
            Device.Execute("tap geotaggingCriteria_fieldJob");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            // Without dates the report does not open: the date fields say they are required.
            Assert.Contains("hint=\"Start Date *\" error=\"Required\"", Device.Execute("tap geotaggingCriteria_OpenReportButton"));
            Device.Execute("tap geotaggingCriteria_fieldStartDate");
            Device.Execute("dialog positive");
            Device.Execute("tap geotaggingCriteria_fieldEndDate");
            Device.Execute("dialog positive");
            Device.Execute("check geotaggingCriteria_ShowJobsInAreaSwitch");
            var screen = Device.Execute("tap geotaggingCriteria_OpenReportButton");
            Assert.Contains("activity: GeotaggingReportActivity", screen);
            Assert.DoesNotContain("crash:", screen);

            var map = ((MapView)((ViewGroup)AndroidHost.CurrentActivity.FindViewById(Resource.Id.fsiandroidlib_geotagging_map_fragment)).GetChildAt(0)).Map;
            Assert.Contains(map.Markers, m => Math.Abs(m.Position.Latitude - 40.7510) < 1e-9 && Math.Abs(m.Position.Longitude + 73.9970) < 1e-9);

            // The employee's detail list: the clock-in details tell its distance from the job and that its location was
            // recorded; the still-clocked-in row's clock-out section takes no tap, and the clock-in pin goes back to the
            // map, whose panel shows the list's distance.
            Device.Execute("type search_src_text Morgan");
            Device.Execute("item search_src_text 0");
            var list = Device.Execute("tap fsiandroidlib_geotagging_map_marker_info_panel");
            screen = Device.Execute("item geotagging_detail_report_recyclerview 0 relative_layout_clock_in_details");
            Assert.Contains("view_geolocation_pin_info_distance TextView \"0.03 miles from job\"", screen);
            Assert.Contains("view_geolocation_pin_info_message TextView \"" + Application.Context.GetString(Resource.String.geotagging_result_success) + "\"", screen);
            Device.Execute("dialog positive");
            Assert.StartsWith("(nothing handles a tap", Device.Execute("item geotagging_detail_report_recyclerview 0 relative_layout_clock_out_details"));
            var distance = Regex.Match(list, "text_clock_in_distance=(\"[^\"]+\")").Groups[1].Value;
            Assert.Contains("distancelabel TextView " + distance, Device.Execute("item geotagging_detail_report_recyclerview 0 image_button_clock_in_pin"));

            // The job location screen's address search lists a seeded address; picking it and locking moves the job.
            Device.Execute("back");
            Device.Execute("tap geotaggingCriteria_setLocationButton");
            Device.Execute("tap locationEditButton");
            Assert.Contains("\"233 S Wacker Dr, Chicago, IL 60606, USA\"", Device.Execute("type search_src_text Wacker"));
            Device.Execute("item search_src_text 0");
            Assert.Contains("toast: The job location is locked.", Device.Execute("tap locationLockButton"));
            using (var db = DeviceDatabase())
            {
                Assert.Equal("41.8789", db.ExecuteScalar<string>("select JobLatitude from JobLocation where trim(JobNo) = '1001'"));
            }
        }
    }
}
