using System.Text.RegularExpressions;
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

            // An empty weather record is refused, and the refusal goes to the system log.
            Device.Execute("item frag_dashboard_rv " + Regex.Match(dashboard, "#(\\d+) text_title=\"Weather\"").Groups[1].Value);
            Assert.Contains("toast: The weather record could not be saved.", Device.Execute("tap weatherSaveButton"));

            Assert.Contains("dialog: AccessSystemLogDialogFragment", Device.Execute("item expandableListView " + Regex.Match(Device.Execute("menu home"), "#(\\d+) text_title_group=\"System Log\"").Groups[1].Value));
            Device.Execute("type dialog_frag_ff_et 9999");
            // A wrong PIN keeps the PIN dialog up.
            var screen = Device.Execute("dialog positive");
            Assert.DoesNotContain("fragments: ViewSystemLogFragment", screen);
            Assert.Contains("dialog: AccessSystemLogDialogFragment", screen);

            Device.Execute("type dialog_frag_ff_et 1234");
            screen = Device.Execute("dialog positive");
            Assert.Contains("fragments: ViewSystemLogFragment", screen);
            Assert.Contains("text_message=\"Error saving weather\"", screen);

            screen = Device.Execute("item view_system_log_recyclerview 0");
            Assert.Contains("activity: ViewSystemLogDetailActivity", screen);
            Assert.Contains("text_log_detail_list_body=\"WeatherService.SaveWeatherAsync\"", screen);
        }
    }
}
