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
        /// May return a different database path, which callers should use after the migration.
        /// </summary>
        Task<(bool isDataMigrationRequired, string dbPath)> PerformDataMigrationBeforeUpdateIfRequired(IDBOperations dbOperations, ISyncTriggers syncTriggers, string dbPath);
    }
}
