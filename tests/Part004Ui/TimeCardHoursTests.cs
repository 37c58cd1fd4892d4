/*
 * Runs the real TimeCardHoursActivity inside an Android host: a CallerActivity starts it for a
 * result, the way the time card forms do. The screen can receive an optional TimeInOutViewModel as
 * JSON, and the test picks times through its TimePickerDialogs. After Save, the screen returns the
 * model as JSON to OnActivityResult. Each helper runs its UI work on the host and waits for idle
 * before asserting.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.Configuration;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using Newtonsoft.Json;
using Xunit;

namespace CALBETOR.Tests.Part004Ui
{
    /// <summary>
    /// The time card hours screen, started for a result as the time card forms start it: the
    /// times picked on the device come back with the hours between them.
    /// </summary>
    public class TimeCardHoursTests
    {
        /// <summary>The screen that waits for the result, as the time card form does.</summary>
        private sealed class CallerActivity : Activity
        {
            /// <summary>
            /// Nullable, so a screen that never reported a result can be told apart from one that
            /// did.
            /// </summary>
            public Result? ResultCode;
            public Intent Data;

            protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                ResultCode = resultCode;
                Data = data;
            }
        }

        private readonly CallerActivity _caller;

        public TimeCardHoursTests()
        {
            // Each test instance gets a folder path made unique by a new GUID.
            AndroidHost.Initialize(typeof(CALBETOR.Mobile.FL.Android.Resource).Assembly,
                Path.Combine(Path.GetTempPath(), "d004-hours-" + Guid.NewGuid().ToString("N")));
            var app = AndroidHost.CreateApplication();
            // The update check that starts with the first screen goes to this machine, where
            // nothing listens.
            new ConfigurationService().SetApiEnvironment(new ApiEnvironmentViewModel { FieldLogApi = "http://127.0.0.1:9", FieldLogHelpApi = "http://127.0.0.1:9" });

            // The application context can only start an activity with NewTask; the started
            // activity is kept as the target for results.
            _caller = AndroidHost.Run(() =>
            {
                app.StartActivity(new Intent(app, typeof(CallerActivity)).SetFlags(ActivityFlags.NewTask));
                // Read right after starting, so the cast relies on the caller being the activity
                // on top.
                return (CallerActivity)AndroidHost.CurrentActivity;
            });
        }

        /// <summary>Opens the screen empty, or on the times of a card as the time card forms pass them.</summary>
        private void Open(TimeInOutViewModel timeInOut = null)
        {
            var intent = new Intent(_caller, typeof(TimeCardHoursActivity));
            if (timeInOut != null)
            {
                // The key is the enum name of the extra, the same way Returned reads
                // SelectedTimeInOut.
                intent.PutExtra(TimeCardHoursActivity.IntentExtra.TimeInOutViewModel.ToString(), JsonConvert.SerializeObject(timeInOut));
            }
            // The request code is 1; CallerActivity stores the result whatever the code.
            AndroidHost.Run(() => _caller.StartActivityForResult(intent, 1));
            Assert.True(AndroidHost.WaitIdle());
        }

        private static void PickTime(string field, int hour, int minute)
        {
            AndroidHost.Run(() => AndroidHost.FindView(field).PerformClick());
            // The last TimePickerDialog showing is the one the click has just opened.
            var picker = AndroidHost.ShowingDialogs.OfType<TimePickerDialog>().Last();
            AndroidHost.Run(() => picker.AnswerTime(hour, minute));
            Assert.True(AndroidHost.WaitIdle());
        }

        private static void Save()
        {
            AndroidHost.Run(() => AndroidHost.FindView("save_button").PerformClick());
            Assert.True(AndroidHost.WaitIdle());
        }

        private TimeInOutViewModel Returned()
        {
            // A result other than Ok means the screen left without saving, and the extra would be
            // missing.
            Assert.Equal(Result.Ok, _caller.ResultCode);
            return JsonConvert.DeserializeObject<TimeInOutViewModel>(
                _caller.Data.GetStringExtra(TimeCardHoursActivity.IntentExtra.SelectedTimeInOut.ToString()));
        }

        [Fact]
        public void The_picked_times_come_back_with_the_hours_between_them()
        {
            Open();
            PickTime("TimeIn", 8, 0);
            PickTime("TimeOut", 16, 30);
            Save();

            var timeInOut = Returned();
            // 8:00 to 16:30 is 8 h 30 min, which is 8.5 hours.
            Assert.Equal(8.5m, timeInOut.Hours);
            Assert.Equal(new TimeSpan(8, 0, 0), timeInOut.StartTime.Value.TimeOfDay);
            Assert.Equal(new TimeSpan(16, 30, 0), timeInOut.StopTime.Value.TimeOfDay);
            // Saving finishes the hours screen, so the caller is back on top.
            Assert.IsType<CallerActivity>(AndroidHost.CurrentActivity);
        }

        [Fact]
        public void A_night_shift_of_an_earlier_day_keeps_its_dates_when_its_time_out_changes()
        {
            // The shift runs from 22:00 on March 2 to 06:00 on March 3, and only the time out is
            // picked again.
            Open(new TimeInOutViewModel { StartTime = new DateTime(2026, 3, 2, 22, 0, 0), StopTime = new DateTime(2026, 3, 3, 6, 0, 0), Hours = 8 });
            PickTime("TimeOut", 7, 0);
            Save();

            var timeInOut = Returned();
            // The stop date must stay March 3: 22:00 to 07:00 the next day is 9 hours, where a
            // same-day stop would go negative.
            Assert.Equal((new DateTime(2026, 3, 2, 22, 0, 0), new DateTime(2026, 3, 3, 7, 0, 0), 9m), (timeInOut.StartTime, timeInOut.StopTime, timeInOut.Hours));
        }
    }
}
