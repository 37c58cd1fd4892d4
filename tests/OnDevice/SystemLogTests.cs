using System;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>The drawer's system log opens behind its PIN and shows what the app logged, entry by entry.</summary>
    public class SystemLogTests : AppSession
    {
        [Fact]
        public void Refused_weather_save_is_logged_and_the_log_behind_the_pin_shows_it_and_its_detail()
        {
            var dashboard = SignInToDashboard(FieldUser, FieldUserPassword);

            // The screen refuses an empty weather form with its own message; a record the rules refuse (conditions
            // over 500 characters) is not saved, and the refusal goes to the system log.
            Device.Execute("item frag_dashboard_rv " + Tile(dashboard, "Weather"));
            var screen = Device.Execute("tap weatherSaveButton");
            Assert.Contains("toast: Some weather fields are missing or invalid.", screen);
            Assert.Contains("hint=\"Conditions *\" error=\"Required\"", screen);
            Device.Execute("tap weatherJobFormField");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            Device.Execute("tap WeatherDateFormField");
            Device.Execute("date 2026-12-10");
            Device.Execute("tap WeatherTimeFormField");
            Device.Execute("time 08:00");
            Device.Execute("type WeatherConditionsFormField " + new string('x', 501));
            Assert.Contains("toast: The weather record could not be saved.", Device.Execute("tap weatherSaveButton"));

            Assert.Contains("dialog: AccessSystemLogDialogFragment", Device.Execute("item expandableListView " + Drawer("System Log")));
            Device.Execute("type dialog_frag_ff_et 9999");
            // A wrong PIN keeps the PIN dialog up and says so on the field.
            screen = Device.Execute("dialog positive");
            Assert.Contains("error=\"The PIN is not correct.\"", screen);
            Assert.DoesNotContain("fragments: ViewSystemLogFragment", screen);
            Assert.Contains("dialog: AccessSystemLogDialogFragment", screen);

            Device.Execute("type dialog_frag_ff_et 1234");
            screen = Device.Execute("dialog positive");
            Assert.Contains("fragments: ViewSystemLogFragment", screen);
            Assert.Contains("text_message=\"Error saving weather\"", screen);
            Assert.Contains("text_date=\"" + DateTime.UtcNow.ToString("MM/dd/yyyy"), screen);

            screen = Device.Execute("item view_system_log_recyclerview 0");
            Assert.Contains("activity: ViewSystemLogDetailActivity", screen);
            Assert.Contains("text_log_detail_list_body=\"WeatherService.SaveWeatherAsync\"", screen);
        }
    }
}
