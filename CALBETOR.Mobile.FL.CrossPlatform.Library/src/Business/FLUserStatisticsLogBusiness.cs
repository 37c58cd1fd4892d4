/*
 * Records a usage snapshot for the signed-in user. It stamps a FLUserStatisticsLog with UTC dates
 * and the user's client, company and user identifiers, fills in counts from the maintenance
 * business, and saves the log locally without server sync. An instance is built either through the
 * public constructor from injected services or through the async Factory. Factory creates its own
 * services from dbObj and then loads the user through the services business.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class FLUserStatisticsLogBusiness : CommonBusiness, IFLUserStatisticsLogBusiness
    {
        private IMaintenanceBusiness _maintenanceBusiness;
        private ITimecardsBusiness _timecardsBusiness;
        private IServicesBusiness _servicesBusiness;
        private Common.Domain.Library.Services.User UserInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Parameterless and private, so Factory is the only way to build an instance without
        /// injected services.
        /// </summary>
        FLUserStatisticsLogBusiness()
        {

        }

        public FLUserStatisticsLogBusiness(IDBOperations dbObj, IUserInformation userInformation, IMaintenanceBusiness maintenanceBusiness, IServicesBusiness servicesBusiness, ISettingsBusiness settingsBusiness, ITimecardsBusiness timecardsBusiness)
        {
            this._dbOperations = dbObj;
            this._servicesBusiness = servicesBusiness;
            this.UserInfo = userInformation.UserInfo;
            this._maintenanceBusiness = maintenanceBusiness;
            this._timecardsBusiness = timecardsBusiness;
        }

        public static async Task<FLUserStatisticsLogBusiness> Factory(IDBOperations dbObj)
        {
            FLUserStatisticsLogBusiness toReturn = new FLUserStatisticsLogBusiness();

            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);

            // These awaits run in order. _servicesBusiness must be assigned before the GetUserInfo
            // call below, which uses it with the inherited _authModel credentials.
            toReturn._maintenanceBusiness = await MaintenanceBusiness.Factory(dbObj);
            toReturn._timecardsBusiness = await TimecardsBusiness.Factory(dbObj);

            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);

            return toReturn;
        }


        /// <summary>
        /// Returns false and leaves the log untouched when no database object is set. Otherwise it
        /// fills the log, saves it and returns true.
        /// </summary>
        public async Task<bool> PostFLUserStatisticsLog(FLUserStatisticsLog flUserStatisticsLog)
        {
            try
            {
                if (this._dbOperations != null)
                {
                    // One timestamp is used so CreateDate and UpdateDate are equal on a new log.
                    DateTime currentTime = DateTime.Now;
                    flUserStatisticsLog.CreateDate = currentTime.ToUniversalTime();
                    flUserStatisticsLog.UpdateDate = currentTime.ToUniversalTime();
                    flUserStatisticsLog.ClientNo = UserInfo.ClientID;
                    flUserStatisticsLog.ClientRowID = UserInfo.ClientRowID;
                    flUserStatisticsLog.CompanyRowID = UserInfo.CompanyRowID;
                    // Reading .Value throws InvalidOperationException when the user has no
                    // CompanyNo, and that exception then leaves the method through the catch.
                    flUserStatisticsLog.DatabaseCompanyNo = UserInfo.CompanyNo.Value;

                    // The three counts are awaited one after another, each as a separate call to
                    // the maintenance business.
                    flUserStatisticsLog.NumOfEmployees = await _maintenanceBusiness.GetEmployeesCount();
                    flUserStatisticsLog.NumOfJobs = await _maintenanceBusiness.GetJobsCount();
                    flUserStatisticsLog.NumOfUnsubmittedTimecards = await _maintenanceBusiness.GetTimecardsCount();
                    flUserStatisticsLog.IsSynced = false;
                    flUserStatisticsLog.UserNo = UserInfo.UserName;

                    await _dbOperations.SaveAsync(flUserStatisticsLog, shouldSyncToServer: false);

                    return true;
                }

                return false;

            }
            catch (Exception e)
            {

                throw e;
            }
        }
    }
}
