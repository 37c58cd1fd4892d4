/*
 * Records log entries through a log business object and exposes stored entries for reading and
 * deletion. Construction captures the app version, build code and OS version once, as a JSON
 * string attached to every entry. The five level-specific methods all funnel into LogAsync. It
 * fills missing message and method text from the exception's root cause, serialises extra
 * arguments to JSON, truncates fields to fixed lengths and swallows any failure. InitializeAsync
 * must run before entries are stored; before it, or after Terminate, LogAsync fails silently.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Services.Logging
{
    public class LogService : ILogService, IBusinessService
    {
        private LogBusiness _logBusiness;
        /// <summary>
        /// JSON of app and OS version details, or null if building it failed; set in the
        /// constructor and never refreshed.
        /// </summary>
        private string _additionalInfo;

        public LogService()
        {
            BuildAdditionalInfo();
        }

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_logBusiness == null)
            {
                // Takes the business layer's instance; the null check keeps the first one across
                // repeated calls.
                _logBusiness = LogBusiness.GetInstance(dBOperations);
            }
            // Completes synchronously; the await only satisfies the async signature.
            await Task.FromResult(true);
        }

        public void SetAuthModel(AuthModel authModel)
        {
            _logBusiness?.SetAuthModel(authModel);
        }

        public void Terminate()
        {
            _logBusiness = null;
        }

        public async Task DeleteLogDataAsync()
        {
            try
            {
                await _logBusiness.DeleteLogDataAsync();
            }
            catch (Exception e)
            {
                // The error is logged through this same service rather than rethrown.
                await LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.deleteLogDataException), $"{nameof(LogService)}.{nameof(DeleteLogDataAsync)}", e);
            }
        }

        public async Task<System.Collections.Generic.List<LogData>> GetLogDataAsync()
        {
            System.Collections.Generic.List<LogData> logData = new System.Collections.Generic.List<LogData>();

            try
            {
                logData = await _logBusiness.GetLogDataAsync();
            }
            catch (Exception e)
            {
                await LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.getLogDataException), $"{nameof(LogService)}.{nameof(GetLogDataAsync)}", e);
            }

            // Newest first by ModifiedOn; on failure the initial empty list is what gets sorted
            // and returned.
            return logData.OrderByDescending(x => x.ModifiedOn).ToList();
        }

        public async Task LogInfoAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await LogAsync(message, methodInfo, exception, AppConfigurationCommon.LogLevel.Info, arguments);
        }

        public async Task LogFatalAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await LogAsync(message, methodInfo, exception, AppConfigurationCommon.LogLevel.Fatal, arguments);
        }

        public async Task LogErrorAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await LogAsync(message, methodInfo, exception, AppConfigurationCommon.LogLevel.Error, arguments);
        }

        public async Task LogWarningAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await LogAsync(message, methodInfo, exception, AppConfigurationCommon.LogLevel.Warn, arguments);
        }

        public async Task LogDebugAsync(string message, string methodInfo = null, Exception exception = null, params object[] arguments)
        {
            await LogAsync(message, methodInfo, exception, AppConfigurationCommon.LogLevel.Debug, arguments);
        }

        private async Task LogAsync(string message, string methodInfo, Exception exception, AppConfigurationCommon.LogLevel logLevel, params object[] arguments)
        {
            // Everything, including a call on a business object not yet initialized, sits inside
            // this try so a logging failure is dropped.
            try
            {
                // GetBaseException walks to the innermost exception, so the stored message and
                // stack come from the root cause rather than a wrapper.
                var baseException = exception?.GetBaseException();

                System.Collections.Generic.Dictionary<string, string> additionalParams = null;

                // Arguments are stored under one key as a single JSON array, e.g. job number "J1"
                // and type 2 become ["J1",2]; with no arguments no extra parameters are sent.
                if (arguments != null && arguments.Any())
                {
                    additionalParams = new System.Collections.Generic.Dictionary<string, string>
                    {
                        {
                            global::Android.App.Application.Context.GetString(Resource.String.argumentExceptionKey),
                            JsonConvert.SerializeObject(arguments)?.ToMaxLength(4000)
                        }
                    };
                }

                // An explicit message or method name takes precedence; otherwise the base
                // exception's message and its declaring type's full name fill in. Message,
                // additional info and exception text are capped at 4000 characters and the method
                // text at 200.
                await _logBusiness.LogAsync((message ?? baseException?.Message)?.ToMaxLength(4000),
                    (methodInfo ?? baseException?.TargetSite?.ReflectedType?.FullName)?.ToMaxLength(200),
                    logLevel,
                    _additionalInfo?.ToMaxLength(4000),
                    baseException?.ToString()?.ToMaxLength(4000),
                    additionalParams);
            }
            catch
            {
                //Ignore
            }
        }


        /// <summary>
        /// Each lookup is null-conditional, and any exception leaves additionalParams unassigned,
        /// so the field ends null rather than partly filled.
        /// </summary>
        private void BuildAdditionalInfo()
        {
            System.Collections.Generic.Dictionary<string, string> additionalParams = null;

            try
            {
                var platformVersionInfo = global::Android.App.Application.Context?.PackageManager?.GetPackageInfo(global::Android.App.Application.Context?.PackageName, 0);
                additionalParams = new System.Collections.Generic.Dictionary<string, string>
                {
                    { global::Android.App.Application.Context.GetString(Resource.String.appversion), platformVersionInfo?.VersionName },
                    { global::Android.App.Application.Context.GetString(Resource.String.appbuilddisplay), platformVersionInfo?.VersionCode.ToString() },
                    { global::Android.App.Application.Context.GetString(Resource.String.syncversion), $"{(global::Android.OS.Build.VERSION.SdkInt)} ({(global::Android.OS.Build.VERSION.Release)})" }
                };
            }
            catch
            {
                //Ignore
            }
            finally
            {
                // Runs in finally so the field is assigned on both the success and the failure
                // path.
                _additionalInfo = additionalParams != null ? JsonConvert.SerializeObject(additionalParams) : null;
            }
        }
    }
}
