using Android.App;
using CALBETOR.Mobile.FL.Android.Enumerations;

namespace CALBETOR.Mobile.FL.Android.Activities.Settings.Groups
{
    /// <summary>
    /// The settings screen for the user's employee groups (crews); equipment groups are managed
    /// from the equipment screen.
    /// </summary>
    [Activity(Label = "Group Settings")]
    public class GroupSettingsActivity : ManageGroupsActivity
    {
        protected override void LoadExtras()
        {
            GroupType = GroupType.Employees;
        }
    }
}
