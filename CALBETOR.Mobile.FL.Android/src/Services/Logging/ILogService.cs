/*
 * Declares an asynchronous logging contract in which five severity levels share one signature,
 * alongside calls that read back the stored LogData records or delete them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;

namespace CALBETOR.Mobile.FL.Android.Services.Logging
{
    public interface ILogService : IBusinessService
    {
        Task DeleteLogDataAsync();
        Task<List<LogData>> GetLogDataAsync();
        /// <summary>
        /// Only message is required, so a bare message call passes null for methodInfo and
        /// exception and an empty arguments array; to pass format arguments positionally, both
        /// optional slots must be filled first.
        /// </summary>
        Task LogFatalAsync(string message, string methodInfo = null, System.Exception exception = null, params object[] arguments);
        Task LogErrorAsync(string message, string methodInfo = null, System.Exception exception = null, params object[] arguments);
        Task LogWarningAsync(string message, string methodInfo = null, System.Exception exception = null, params object[] arguments);
        Task LogDebugAsync(string message, string methodInfo = null, System.Exception exception = null, params object[] arguments);
        Task LogInfoAsync(string message, string methodInfo = null, System.Exception exception = null, params object[] arguments);
    }
}
