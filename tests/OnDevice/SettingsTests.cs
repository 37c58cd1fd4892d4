using System.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>A user setting changed on the settings screen is kept on the device and synced to the server.</summary>
    public class SettingsTests : AppSession
    {
        [Fact]
        public void Use_my_location_switched_on_is_kept_for_the_user_and_reaches_the_server()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);

            Device.Execute("menu home");
            Assert.Contains("fragments: SettingsFragment", Device.Execute("item expandableListView 20"));
            Assert.Contains("switchUseGeolocation Switch \"Use my location\" [ ]", Device.Execute("item listView 2"));
            Device.Execute("check switchUseGeolocation");
            Device.Execute("back");

            // Opened again, the screen shows the stored setting.
            Assert.Contains("switchUseGeolocation Switch \"Use my location\" [x]", Device.Execute("item listView 2"));
            Device.Execute("back");
            using (var db = DeviceDatabase())
            {
                Assert.Equal(1, db.ExecuteScalar<int>("select count(*) from UserSetting where UserNo = ? and UseGeolocation = 1", FieldUser));
            }

            Device.Execute("menu home");
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView 15"));
            var row = Assert.Single(Store.Rows("UserSetting"));
            Assert.Equal(FieldUser, (string)row["UserNo"]);
            Assert.True((bool)row["UseGeolocation"]);
        }
    }
}
