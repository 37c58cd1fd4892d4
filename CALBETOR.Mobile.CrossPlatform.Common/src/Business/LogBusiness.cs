using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    /// <summary>
    /// Logging business using Logger
    /// </summary>
    public sealed class LogBusiness : CommonBusiness
    {
        /// <summary>
        /// Lazy gives one process-wide instance, created on first use.
        /// </summary>
        private static readonly Lazy<LogBusiness> instance = new Lazy<LogBusiness>(() => new LogBusiness());
        ServicesBusiness _servicesBusiness;

        /// <summary>
        /// These values are read once when the singleton is built, so later configuration changes
        /// do not reach the logger.
        /// </summary>
        private string _logAPIUrl = AppConfigurationCommon.LogApiUrl;
        private string _resourceKeyId = AppConfigurationCommon.deviceResourceKeyId;
        private string _platform = AppConfigurationCommon.platformType.ToString();
        private User _userInfo = AppConfigurationCommon.userInfo;

        /// <summary>
        /// Instance of singleton pattern
        /// </summary>
        public static LogBusiness Instance => instance.Value;
        #region Constructor

        /// <summary>
        /// Private log business cons
        /// </summary>
        private LogBusiness()
        {

        }
        #endregion

        /// <summary>
        /// Public method to get an instance of LogBusiness
        /// </summary>
        /// <param name="dbOperations">IDBOperations</param>
        /// <returns>LogBusiness</returns>
        public static LogBusiness GetInstance(IDBOperations dbOperations)
        {
            // The shared instance's database handle is replaced on every call; the most recent
            // caller wins.
            LogBusiness logBusiness = LogBusiness.Instance;
            logBusiness._dbOperations = dbOperations;
            return logBusiness;
        }

        #region Log
        /// <summary>
        /// Log information
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="methodInfo">class.method</param>
        /// <param name="additionalInfo">Additional Info</param>
        /// <param name="exception">Exception Message</param>
        /// <param name="additionalItems">Additional Items</param>
        /// <returns></returns>
        public async Task LogInfoAsync(string message = null, string methodInfo = null, string additionalInfo = null, string exception = null, Dictionary<string, string> additionalItems = null)
        {
            await LogAsync(message, methodInfo, AppConfigurationCommon.LogLevel.Info, additionalInfo, exception, additionalItems);
        }

        /// <summary>
        /// Log debug
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="methodInfo">class.method</param>
        /// <param name="additionalInfo">Additional Info</param>
        /// <param name="exception">Exception Message</param>
        /// <param name="additionalItems">Additional Items</param>
        /// <returns></returns>
        public async Task LogDebugAsync(string message = null, string methodInfo = null, string additionalInfo = null, string exception = null, Dictionary<string, string> additionalItems = null)
        {
            await LogAsync(message, methodInfo, AppConfigurationCommon.LogLevel.Debug, additionalInfo, exception, additionalItems);

        }

        /// <summary>
        /// Log Warn
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="methodInfo">class.method</param>
        /// <param name="additionalInfo">Additional Info</param>
        /// <param name="exception">Exception Message</param>
        /// <param name="additionalItems">Additional Items</param>
        /// <returns></returns>
        public async Task LogWarnAsync(string message = null, string methodInfo = null, string additionalInfo = null, string exception = null, Dictionary<string, string> additionalItems = null)
        {
            await LogAsync(message, methodInfo, AppConfigurationCommon.LogLevel.Warn, additionalInfo, exception, additionalItems);

        }

        /// <summary>
        /// Log error
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="methodInfo">class.method</param>
        /// <param name="additionalInfo">Additional Info</param>
        /// <param name="exception">Exception Message</param>
        /// <param name="additionalItems">Additional Items</param>
        /// <returns></returns>
        public async Task LogErrorAsync(string message = null, string methodInfo = null, string additionalInfo = null, string exception = null, Dictionary<string, string> additionalItems = null)
        {
            await LogAsync(message, methodInfo, AppConfigurationCommon.LogLevel.Error, additionalInfo, exception, additionalItems);

        }

        /// <summary>
        /// Log fatal
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="methodInfo">class.method</param>
        /// <param name="additionalInfo">Additional Info</param>
        /// <param name="exception">Exception Message</param>
        /// <param name="additionalItems">Additional Items</param>
        /// <returns></returns>
        public async Task LogFatalAsync(string message = null, string methodInfo = null, string additionalInfo = null, string exception = null, Dictionary<string, string> additionalItems = null)
        {
            await LogAsync(message, methodInfo, AppConfigurationCommon.LogLevel.Fatal, additionalInfo, exception, additionalItems);

        }

        /// <summary>
        /// Log
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="methodInfo">class.method</param>
        /// <param name="logLevel">AppConfigurationCommon.LogLevel</param>
        /// <param name="additionalInfo">Additional Info</param>
        /// <param name="exception">Exception Message</param>
        /// <param name="additionalItems">Additional Items</param>
        /// <returns></returns>
        public async Task LogAsync(string message = null, string methodInfo = null, AppConfigurationCommon.LogLevel logLevel = AppConfigurationCommon.LogLevel.Info, string additionalInfo = null, string exception = null, Dictionary<string, string> additionalItems = null)
        {
            // Timestamps are stored in UTC.
            DateTime now = DateTime.Now.ToUniversalTime();


            //when the android blank menu is clicked the log is called in the login screen at which point the token has not yet been generated
            if (_userInfo == null)
            {
                _servicesBusiness = new ServicesBusiness(_dbOperations);
                // The result is cached in the field, so the lookup runs only until a profile has
                // been obtained.
                _userInfo = await _servicesBusiness.GetUserInfo(_authModel.UserID, _authModel.AccessToken);
            }

            // Code is always empty and Count starts at 1; a duplicate found on insert replaces
            // this object entirely.
            var log = new LogData
            {
                ResourceKeyId = _resourceKeyId,
                Message = message,
                MethodInfo = methodInfo,
                Code = "",
                LogLevel = logLevel.ToString(),
                ClientId = _userInfo.ClientID,
                AdditionalInfo = additionalInfo,
                UserId = _userInfo.UserID,
                Platform = _platform,
                Exception = exception,
                UserInfo = _userInfo,
                UserInfoSerialized = UtilityService.Serialize(_userInfo),
                AdditionalItems = additionalItems,
                AdditionalItemsSerialized = UtilityService.Serialize(additionalItems),
                CreateDate = now,
                UpdateDate = now,
                ModifiedOn = now,
                IsSynced = false,
                IsDeleted = false,
                Count = 1
            };

            await InsertLogDataAsync(log);
        }

        private async Task InsertLogDataAsync(LogData log)
        {
            // Logging is refused until a database handle has been supplied through GetInstance.
            if(_dbOperations == null)
            {
                throw new Exception("Tried to log before DB Operations was set. Ensure you called InitializeDatabase() first before attempting to log.");
            }

            //If Any duplicate logs just increment the duplicate and update date, else set count to 1
            var duplicateLogs = await _dbOperations.GetAsync<LogData>(l => l.IsSynced == false &&
                                                                            l.Exception == log.Exception &&
                                                                            l.Message == log.Message &&
                                                                            l.MethodInfo == log.MethodInfo &&
                                                                            l.LogLevel == log.LogLevel &&
                                                                            l.AdditionalInfo == log.AdditionalInfo &&
                                                                            l.AdditionalItemsSerialized == log.AdditionalItemsSerialized);
            // If several rows match, only the first is incremented.
            var duplicateLog = duplicateLogs?.FirstOrDefault();

            if (duplicateLog != null)
            {
                // On a merge, CreateDate stays as the first occurrence and UpdateDate and
                // ModifiedOn (the system log's date and order) move to now.
                duplicateLog.UpdateDate = DateTime.Now.ToUniversalTime();
                duplicateLog.ModifiedOn = duplicateLog.UpdateDate;
                duplicateLog.Count = duplicateLog.Count + 1;
                log = duplicateLog;
            }

            // Either the new row or the merged row is saved and flagged for sync to the server.
            await _dbOperations.SaveAsync(log, shouldSyncToServer: true);
            
        }

        /// <summary>
        /// Get the log data saved in the db
        /// </summary>
        /// <returns>List of LogData</returns>
        public async Task<List<LogData>> GetLogDataAsync()
        {
           // A null filter returns every row, synced or not.
           return await _dbOperations.GetAsync<LogData>(null);
        }

        /// <summary>
        /// Used to delete all log data
        /// </summary>
        /// <returns>Task</returns>
        public async Task DeleteLogDataAsync()
        {
            // Removes every log row, including ones not yet pushed to the server.
            var data = await _dbOperations.GetAsync<LogData>(null);
            await _dbOperations.PermanentDeleteAsync<LogData>(data);
        }

        /// <summary>
        /// Pushes the saved logs to the server
        /// </summary>
        /// <returns>Task</returns>
        private async Task PushLogsToServer()
        {
            // The token is refreshed first so the push does not go out with an expired token.
            await CheckTokenExpiry();

            await new SyncService<LogData>(_dbOperations, _userInfo, AppConfigurationCommon.LogApiUrl) { ApiPostRoute = "Logger/PushLogData" }.StartSync();
        }
        #endregion
    }

}
