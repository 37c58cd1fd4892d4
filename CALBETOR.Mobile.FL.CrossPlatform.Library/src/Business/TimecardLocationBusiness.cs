/*
 * Gates timecard-location saving on role settings, validates the records and stores the valid
 * ones. Both public methods first await HasAccess, and on false they return an empty result.
 * Otherwise the list is passed to UpdateCloudRecordsWithUserAndSyncInformation with the instance's
 * UserInfo, then FLValidator splits it into valid and invalid records. UpdateTimecardLocationAsync
 * saves the valid records and reports the invalid ones, while ValidateTimecardLocations returns
 * the valid ones without saving. Factory builds an instance with its own services and settings
 * objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class TimecardLocationBusiness : CommonBusiness, ITimecardLocationBusiness
    {
        IServicesBusiness _servicesBusiness;
        ISettingsBusiness _settingsBusiness;

        User UserInfo { get; set; }

        private TimecardLocationBusiness() : base() { }

        public TimecardLocationBusiness(IDBOperations dbObj, IUserInformation userInformation, IServicesBusiness servicesBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _servicesBusiness = servicesBusiness;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// The steps must run in this order: the services object must exist before GetUserInfo is
        /// called, and UserInfo must be loaded before SettingsBusiness.Factory, which takes it as
        /// an argument.
        /// </summary>
        public static async Task<TimecardLocationBusiness> Factory(IDBOperations dbObj)
        {
            TimecardLocationBusiness toReturn = new TimecardLocationBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);
            return toReturn;
        }

        public async Task<Common.Domain.Library.MultiTransactionDTO.MultiTransactionResult<TimecardLocation>> UpdateTimecardLocationAsync(User userInfo, List<TimecardLocation> timecardLocations)
        {
            var result = new Common.Domain.Library.MultiTransactionDTO.MultiTransactionResult<TimecardLocation>();

            // When access is denied, the result has no successes and no invalid objects, and
            // nothing is saved.
            if (!await HasAccess())
            {
                return result;
            }

            // Stamping uses the UserInfo property, not the userInfo argument, and runs before
            // validation.
            timecardLocations.UpdateCloudRecordsWithUserAndSyncInformation(UserInfo);

            var validationResult = FLValidator.ValidateTimecardLocation(timecardLocations);

            if (validationResult.InvalidRecords.Any())
            {
                // Invalid records are reported but do not stop the valid ones from being saved.
                // With 3 inputs and 1 invalid, 1 record goes here and 2 are saved.
                result.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }

            var recordsToSave = validationResult.ValidRecords;
            if (recordsToSave.Any())
            {
                // updateTimestamp is passed as false to SaveAsync. The result holds the records
                // SaveAsync returns, not the input list.
                var returnedLocs = (await this._dbOperations.SaveAsync<TimecardLocation>(recordsToSave, updateTimestamp: false));
                result.SuccessResult.AddRange(returnedLocs);
            }

            return result;
        }

        public async Task<List<TimecardLocation>> ValidateTimecardLocations(User userInfo, List<TimecardLocation> timecardLocations)
        {
            // Returns only the valid records. The list is empty when access is denied or when no
            // record passes validation. Nothing is saved here.
            var result = new List<TimecardLocation>();

            if (!await HasAccess())
            {
                return result;
            }

            timecardLocations.UpdateCloudRecordsWithUserAndSyncInformation(UserInfo);

            var toSave = FLValidator.ValidateTimecardLocation(timecardLocations).ValidRecords;

            if (toSave.Any())
            {
                result = toSave;
            }

            return result;
        }

        private async Task<bool> HasAccess()
        {
            var settings = await _settingsBusiness.GetRoleSettingsAsync();
            if (settings != null)
            {
                // Both flags must be true for access. Missing settings deny access.
                return settings.IsCICOEnabled && settings.IsCICOGeotaggingEnabled;
            }
            return false;
        }

    }
}
