/*
 * Gives the Android app access to user defaults (stored field values tied to a UI function) and to
 * blank domain models filled from them, by forwarding each call to a UserDefaultBusiness instance.
 * InitializeAsync creates that instance from the database handle, and Terminate drops it.
 * InitializeAsync must therefore run before any data call. Every data call catches exceptions,
 * logs them through the log service and returns a fallback value: an empty list, false, a new
 * blank model or a serialized empty string. So callers never see an exception, and they cannot
 * tell a failure apart from an empty result.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.UserDefaults
{
    public class UserDefaultsService : IUserDefaultsService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync runs and again after Terminate. While it is null, each data
        /// call throws a NullReferenceException inside its try, logs an error and returns its
        /// fallback.
        /// </summary>
        private UserDefaultBusiness _userDefaultBusiness;
        private ILogService _logService;

        public UserDefaultsService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// Only the first call creates the business object. A later call with a different
        /// dBOperations keeps the existing instance until Terminate clears it.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_userDefaultBusiness == null)
                _userDefaultBusiness = await UserDefaultBusiness.Factory(dBOperations);
        }

        /// <summary>
        /// Before initialization, or after Terminate, the auth model is dropped without any log. It
        /// is not stored here either, so it has to be set again after a later InitializeAsync.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_userDefaultBusiness != null)
                _userDefaultBusiness.SetAuthModel(authModel);
        }

        /// <summary>
        /// Releases the business object so that the next InitializeAsync builds a fresh one.
        /// </summary>
        public void Terminate()
        {
            _userDefaultBusiness = null;
        }

        /// <summary>
        /// Only builds the object in memory, storing the enum as its integer value. Nothing is
        /// saved until the object is passed to SaveUserDefaultsAsync.
        /// </summary>
        public UserDefault CreateUserDefault(UIFunction function, string fieldTag, string value)
        {
            return new UserDefault
            {
                UIFunctionID = (int)function,
                FieldTag = fieldTag,
                Value = value
            };
        }

        /// <summary>
        /// Starts with an empty list so that a failure returns an empty collection rather than
        /// null. A null result from the business layer would still pass straight through.
        /// </summary>
        public async Task<List<UserDefault>> GetUserDefaultsByUIFunctionAsync(UIFunction function)
        {
            List<UserDefault> userDefaults = new List<UserDefault>();
            try
            {
                userDefaults = await _userDefaultBusiness.GetUserDefaultByUIFunctionAsync(function);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get User Defaults Failed", "UserDefaultsService.GetUserDefaultsByUIFunctionAsync", ex, function);
            }
            return userDefaults;
        }

        /// <summary>
        /// Returns false in two cases: when the business layer reports failure, which logs a
        /// warning with no exception, and when the delete call throws, which logs an error.
        /// </summary>
        public async Task<bool> DeleteUserDefaultsByUIFunctionAsync(UIFunction function)
        {
            bool isSuccessful = false;
            try
            {
                var result = await _userDefaultBusiness.DeleteUserDefaultsByUIFunctionID((int)function);

                if (result)
                    isSuccessful = true;
                else
                    await _logService.LogWarningAsync("Delete User Defaults Failed", "UserDefaultsService.DeleteUserDefaultsByUIFunctionAsync", null, function);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Delete User Defaults Failed", "UserDefaultsService.DeleteUserDefaultsByUIFunctionAsync", ex, function);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Success means the business layer returned exactly as many saved items as were passed in.
        /// For example, if 3 are passed and 2 come back, the result is false and a warning is
        /// logged, even though some rows may have been written. An empty input counts as success if
        /// the business layer returns nothing. A null list makes Count throw, which ends in the
        /// catch and returns false.
        /// </summary>
        public async Task<bool> SaveUserDefaultsAsync(List<UserDefault> userDefaults)
        {
            bool isSuccessful = false;
            try
            {
                var result = await _userDefaultBusiness.SaveUserDefault(userDefaults);

                if (result.Count() == userDefaults.Count())
                    isSuccessful = true;
                else
                    await _logService.LogWarningAsync("Save User Defaults Failed", "UserDefaultsService.SaveUserDefaultsAsync", null, userDefaults);

            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Save User Defaults Failed", "UserDefaultsService.SaveUserDefaultsAsync", ex, userDefaults);
            }

            return isSuccessful;
        }

        /// <summary>
        /// The blank Timecard returned on failure looks the same as a timecard with no defaults
        /// applied, so only the error log shows that something went wrong.
        /// </summary>
        public async Task<Timecard> GetInitialClockInTimecardWithUserDefaults()
        {
            var tc = new Timecard();
            try
            {
                tc = await _userDefaultBusiness.GetInitialClockInTimecardWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Clock In Timecard With User Defaults Failed", "UserDefaultsService.GetInitialClockInTimecardWithUserDefaults", ex);
            }
            return tc;
        }

        public async Task<Equipment> GetInitialEquipmentWithUserDefaults()
        {
            var eq = new Equipment();
            try
            {
                eq = await _userDefaultBusiness.GetInitialEquipmentWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Equipment With User Defaults Failed", "UserDefaultsService.GetInitialEquipmentWithUserDefaults", ex);
            }
            return eq;
        }

        /// <summary>
        /// An expense is represented by a Timecard, with the same fallback to a blank instance.
        /// </summary>
        public async Task<Timecard> GetInitialExpenseWithUserDefaults()
        {
            var expense = new Timecard();
            try
            {
                expense = await _userDefaultBusiness.GetInitialExpenseWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Expense With User Defaults Failed", "UserDefaultsService.GetInitialExpenseWithUserDefaults", ex);
            }
            return expense;
        }

        /// <summary>
        /// The type is fully qualified to pick the CrossPlatform domain-model GeolocationFilter,
        /// and a blank one is returned on failure.
        /// </summary>
        public async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.GeolocationFilter> GetInitialGeolocationFilterWithUserDefaults()
        {
            var geoFilter = new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.GeolocationFilter();
            try
            {
                geoFilter = await _userDefaultBusiness.GetInitialGeolocationFilterWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Geolocation Filter With User Defaults Failed", "UserDefaultsService.GetInitialGeolocationFilterWithUserDefaults", ex);
            }
            return geoFilter;
        }

        public async Task<MaterialHeader> GetInitialMaterialWithUserDefaults()
        {
            var matHeader = new MaterialHeader();
            try
            {
                matHeader = await _userDefaultBusiness.GetInitialMaterialWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Material Header With User Defaults Failed", "UserDefaultsService.GetInitialMaterialWithUserDefaults", ex);
            }
            return matHeader;
        }

        /// <summary>
        /// On failure the result is a JSON-serialized empty string, not a plain empty string.
        /// Callers that deserialize the value still get a valid string back.
        /// </summary>
        public async Task<string> ConvertMaterialItemsToUserDefaultSerializedString(MaterialHeader materialHeaderModel)
        {
            try
            {
                return await _userDefaultBusiness.ConvertMaterialItemsToUserDefaultSerializedString(materialHeaderModel);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Material Items User Defaults Failed", "UserDefaultsService.ConvertMaterialItemsToUserDefaultSerializedString", ex);
                return JsonConvert.SerializeObject(string.Empty);
            }
        }

        /// <summary>
        /// jobNo is passed through unchanged to the business layer. Failure yields the same
        /// serialized empty-string fallback as the material conversion.
        /// </summary>
        public async Task<string> ConvertPOItemsToUserDefaultSerializedString(List<PurchaseOrderItem> poItems, string jobNo)
        {
            try
            {
                return await _userDefaultBusiness.ConvertPOItemsToUserDefaultSerializedString(poItems, jobNo);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Convert PO Items To User Default Serialized String Failed", "UserDefaultsService.ConvertPOItemsToUserDefaultSerializedString", ex);
                return JsonConvert.SerializeObject(string.Empty);
            }
        }

        public async Task<Note> GetInitialNoteWithUserDefaults()
        {
            var note = new Note();
            try
            {
                note = await _userDefaultBusiness.GetInitialNoteWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Note With User Defaults Failed", "UserDefaultsService.GetInitialNoteWithUserDefaults", ex);
            }
            return note;
        }

        /// <summary>
        /// Falls back to a blank PurchaseOrderHeader if the business call throws.
        /// </summary>
        public async Task<PurchaseOrderHeader> GetInitialPurchaseOrderWithUserDefaults()
        {
            var po = new PurchaseOrderHeader();
            try
            {
                po = await _userDefaultBusiness.GetInitialPurchaseOrderWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Purchase Order With User Defaults Failed", "UserDefaultsService.GetInitialPurchaseOrderWithUserDefaults", ex);
            }
            return po;
        }

        /// <summary>
        /// The CloudStorage namespace is spelled out for the QuantityComplete type, and a blank
        /// instance is the fallback.
        /// </summary>
        public async Task<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> GetInitialQuantityCompleteWithUserDefaults()
        {
            var quantityComplete = new CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete();
            try
            {
                quantityComplete = await _userDefaultBusiness.GetInitialQuantityCompleteWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Quantity Complete With User Defaults Failed", "UserDefaultsService.GetInitialQuantityCompleteWithUserDefaults", ex);
            }
            return quantityComplete;
        }

        /// <summary>
        /// The error message logged here begins with a stray '&gt;' character, unlike the messages
        /// of the other methods.
        /// </summary>
        public async Task<Rfc> GetInitialRFCWithUserDefaults()
        {
            var rfc = new Rfc();
            try
            {
                rfc = await _userDefaultBusiness.GetInitialRFCWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(">Get Initial RFC With User Defaults Failed", "UserDefaultsService.GetInitialRFCWithUserDefaults", ex);
            }
            return rfc;
        }

        /// <summary>
        /// Same pattern as the clock-in variant, but it asks the business layer for a single
        /// timecard instead.
        /// </summary>
        public async Task<Timecard> GetInitialSingleTimecardWithUserDefaults()
        {
            var tc = new Timecard();
            try
            {
                tc = await _userDefaultBusiness.GetInitialSingleTimecardWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Single Timecard With User Defaults Failed", "UserDefaultsService.GetInitialSingleTimecardWithUserDefaults", ex);
            }
            return tc;
        }

        /// <summary>
        /// The CloudStorage Weather type is named explicitly, and a blank instance is returned if
        /// the lookup throws.
        /// </summary>
        public async Task<CrossPlatform.Library.DomainModel.CloudStorage.Weather> GetInitialWeatherWithUserDefaults()
        {
            var weather = new CrossPlatform.Library.DomainModel.CloudStorage.Weather();
            try
            {
                weather = await _userDefaultBusiness.GetInitialWeatherWithUserDefaults();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Get Initial Weather With User Defaults Failed", "UserDefaultsService.GetInitialWeatherWithUserDefaults", ex);
            }
            return weather;
        }
    }
}
