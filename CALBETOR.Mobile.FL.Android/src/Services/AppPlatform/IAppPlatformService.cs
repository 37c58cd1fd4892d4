/*
 * Asynchronous check for a required update, plus a data migration on a database path that returns
 * a success flag and error text.
 */
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.AppPlatform
{
    public interface IAppPlatformService
    {
        Task<bool> IsUpdateRequiredAsync();
        Task<(bool success, string error)> PerformDataMigrationBeforeUpdateIfRequired(string dbPath);
    }
}
