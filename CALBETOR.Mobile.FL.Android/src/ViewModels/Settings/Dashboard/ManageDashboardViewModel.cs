/*
 * Holds the title resource and the DashboardSetting list for the dashboard management screen. The
 * list is kept by reference, so changes made through it are seen by whoever passed it in.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.ViewModels.Settings.Dashboard
{
    public class ManageDashboardViewModel
    {
        public int TitleResourceID { get; set; }

        public List<DashboardSetting> DashboardSettings { get; set; }

        public ManageDashboardViewModel(int titleResourceID, List<DashboardSetting> dashboardSettings)
        {
            TitleResourceID = titleResourceID;
            DashboardSettings = dashboardSettings;
        }
    }
}
