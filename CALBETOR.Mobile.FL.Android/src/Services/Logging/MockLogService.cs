/*
 * Supplies a log service that accepts every call and does nothing, so code needing an ILogService
 * can run without a database or log store. Every method completes at once and nothing is stored.
 * Messages, exceptions and arguments passed to the log methods are discarded, and reads return an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;

namespace CALBETOR.Mobile.FL.Android.Services.Logging
{
    public class MockLogService : ILogService, IBusinessService
    {
        /// <summary>
        /// Nothing to release, since no state is held.
        /// </summary>
        public void Terminate()
        {

        }

        public async Task DeleteLogDataAsync()
        {
            await Task.FromResult(true);
        }

        public async Task<System.Collections.Generic.List<LogData>> GetLogDataAsync()
        {
            // A new empty list on each call, never null, matching LogService's fallback when
            // reading fails.
            return await Task.FromResult(new System.Collections.Generic.List<LogData>());
        }

        /// <summary>
        /// No business object is built, so no database operations are used.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            await Task.FromResult(true);
        }

        public async Task LogInfoAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await Task.FromResult(true);
        }

        public async Task LogDebugAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await Task.FromResult(true);
        }

        public async Task LogErrorAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await Task.FromResult(true);
        }

        public async Task LogFatalAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await Task.FromResult(true);
        }

        public async Task LogWarningAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await Task.FromResult(true);
        }

        /// <summary>
        /// Returns nothing to await and has no effect; credentials are ignored.
        /// </summary>
        public async void SetAuthModel(AuthModel authModel)
        {
            await Task.FromResult(true);
        }
    }
}
