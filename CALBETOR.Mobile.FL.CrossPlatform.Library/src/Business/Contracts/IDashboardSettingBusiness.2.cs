using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    /// <summary>
    /// Reads and saves the user's dashboard settings.
    /// </summary>
    public interface IDashboardSettingBusiness
    {
        Task<List<DashboardSetting>> GetDashboardSettingsAsync();
        /// <summary>
        /// The result reports the outcome for each setting saved.
        /// </summary>
        Task<MultiTransactionResult<DashboardSetting>> SaveDashboardSettings(List<DashboardSetting> settingsList);
        void SetAuthModel(AuthModel authModel);
    }
}
