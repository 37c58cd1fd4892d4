/*
 * Records one login session for a user. It holds start and end times, whether the login succeeded
 * and any error text, the sync data size, and employee, job and unsubmitted timecard counts. It
 * also holds platform, app version and device details. It is a plain sync table row with no logic.
 */
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using Newtonsoft.Json;
using SQLite;
using System;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class FLUserStatisticsLog : CloudSyncTable, IUserInfo, IBaseTable
    {
        public string ClientNo { get; set; }
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public int DatabaseCompanyNo { get; set; }
        public string UserNo { get; set; }
        public DateTime StartLoginTime { get; set; }
        public DateTime EndLoginTime { get; set; }
        public bool IsLoginSuccessful { get; set; }
        /// <summary>
        /// Size is a decimal in kilobytes, so fractional values are kept rather than rounded.
        /// </summary>
        public decimal TotalSyncDataSizeKB { get; set; }
        public int NumOfEmployees { get; set; }
        public int NumOfJobs { get; set; }
        public int NumOfUnsubmittedTimecards { get; set; }
        /// <summary>
        /// Nothing here links this to IsLoginSuccessful; the two are set independently.
        /// </summary>
        public string LoginErrorMessage { get; set; }
        public string Platform { get; set; }
        public string AppVersion { get; set; }
        public string DeviceOrBrowserInformation { get; set; }
    }
}
