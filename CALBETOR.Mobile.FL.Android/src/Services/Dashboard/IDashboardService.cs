/*
 * Asynchronous contract extending IBusinessService for reading and saving the list of dashboard
 * settings. Saving returns a boolean outcome.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Dashboard
{
    public interface IDashboardService : IBusinessService
    {
        Task<List<DashboardSetting>> GetDashboardSettingsAsync();
        Task<bool> SaveDashboardSettingsAsync(List<DashboardSetting> dashboardSettings);
    }
}
