/*
 * Pairs a settings entry ID with the resource ID of its title. Both are supplied at construction.
 */
namespace CALBETOR.Mobile.FL.Android.ViewModels.Settings.Common
{
    public class SettingsViewModel
    {
        public int ID { get; set; }

        public int TitleResourceID { get; set; }

        public SettingsViewModel(int id, int titleResourceID)
        {
            ID = id;

            TitleResourceID = titleResourceID;
        }
    }
}
