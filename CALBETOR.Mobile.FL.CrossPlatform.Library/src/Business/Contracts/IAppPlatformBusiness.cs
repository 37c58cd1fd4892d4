using CALBETOR.Mobile.CrossPlatform.Common.Business;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IAppPlatformBusiness
    {
        /// <summary>
        /// Returns two flags; their meaning is set by the implementation.
        /// </summary>
        Task<(bool, bool)> IsUpdateRequiredAsync();
        Task<bool> IsUpdateAvailableAsync();
        /// <summary>
        /// Returns whether the database is ready for use and, when it is not, the error message.
        /// </summary>
        Task<(bool updated, string errorMessage)> PerformDataMigrationBeforeUpdateIfRequired(IDBOperations dbOperations, ISyncTriggers syncTriggers, string dbPath);
    }
}
