using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    /// <summary>
    /// Settings are always read and written for the current user only.
    /// </summary>
    public interface IDashboardSettingBusiness
    {
        Task<MultiTransactionResult<DashboardSetting>> SaveDashboardSettings(List<DashboardSetting> settings);
        Task<List<DashboardSetting>> GetDashboardSettingsAsync();
    }
}
