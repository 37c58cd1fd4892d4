using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    /// <summary>
    /// Reads and saves the user's dashboard settings.
    /// Settings are always read and written for the current user only.
    /// </summary>
    public interface IDashboardSettingBusiness
    {
        /// <summary>
        /// The result reports the outcome for each setting saved.
        /// </summary>
        Task<MultiTransactionResult<DashboardSetting>> SaveDashboardSettings(List<DashboardSetting> settingsList);
        Task<List<DashboardSetting>> GetDashboardSettingsAsync();
        void SetAuthModel(AuthModel authModel);
    }
}
