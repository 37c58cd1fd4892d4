/*
 * Contract for a log service built on IBusinessService. It has five severity methods that share
 * one signature, plus calls that read and delete stored LogData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.Android.Services.Logging
{
    public interface ILogService : IBusinessService
    {
        Task DeleteLogDataAsync();
        Task<List<LogData>> GetLogDataAsync();
        /// <summary>
        /// methodInfo and exception default to null, and arguments is a params array, so a call can
        /// pass only the message.
        /// </summary>
        Task LogFatalAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments);
        Task LogErrorAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments);
        Task LogWarningAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments);
        Task LogDebugAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments);
        Task LogInfoAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments);
    }
}
