/*
 * Holds the resource IDs for one dashboard tile's title, icon and color. The constructor sets all
 * three and the class does not check them.
 */
namespace CALBETOR.Mobile.FL.Android.ViewModels.Navigation
{
    public class DashboardItemViewModel
    {
        public int TitleResourceID { get; set; }

        public int IconResourceID { get; set; }

        public int ColorResourceID { get; set; }

        public DashboardItemViewModel(int titleResourceID, int iconResourceID, int colorResourceID)
        {
            TitleResourceID = titleResourceID;

            IconResourceID = iconResourceID;

            ColorResourceID = colorResourceID;
        }
    }

} 
