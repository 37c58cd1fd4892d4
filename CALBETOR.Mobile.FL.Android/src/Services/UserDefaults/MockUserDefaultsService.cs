/*
 * Stands in for the user-defaults service without keeping or reading any stored defaults. Each
 * GetInitial...WithUserDefaults method returns a newly constructed model with no defaults applied,
 * save and delete report success, and both serializers return an empty string. CreateUserDefault
 * is the one member that builds data from its arguments. InitializeAsync, SetAuthModel and
 * Terminate do nothing, so callers need no particular call order.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Authentication;

using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;


using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Plugin.Connectivity.Abstractions;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Services.UserDefaults
{
    public class MockUserDefaultsService : IUserDefaultsService, IBusinessService
    {
        /// <summary>
        /// Created empty in the constructor and never added to by this class; every lookup hands
        /// back this same instance.
        /// </summary>
        private List<UserDefault> _userDefaults;
        
        public MockUserDefaultsService()
        {
            _userDefaults = new List<UserDefault>();
        }

        public void Terminate()
        {
            
        }

        /// <summary>
        /// The UIFunction enum is stored as its underlying int, and nothing is added to
        /// _userDefaults or persisted.
        /// </summary>
        public UserDefault CreateUserDefault(UIFunction function, string fieldTag, string value)
        {
            return new UserDefault()
            {
                UIFunctionID = (int) function,
                FieldTag = fieldTag,
                Value = value
            };
        }

        /// <summary>
        /// Ignores the function and returns the shared list itself rather than a copy, so it stays
        /// empty unless a caller changes the returned list.
        /// </summary>
        public async Task<List<UserDefault>> GetUserDefaultsByUIFunctionAsync(UIFunction function)
        {
            return await Task.FromResult(_userDefaults);
        }

        /// <summary>
        /// Reports success without removing anything.
        /// </summary>
        public async Task<bool> DeleteUserDefaultsByUIFunctionAsync(UIFunction function)
        {
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Returns true for any input, including null or an empty list, and keeps nothing.
        /// </summary>
        public async Task<bool> SaveUserDefaultsAsync(List<UserDefault> userDefaults)
        {
            return await Task.FromResult(true);
        }

        public async Task<Timecard> GetInitialClockInTimecardWithUserDefaults()
        {
            return await Task.FromResult(new Timecard());
        }

        public async Task<Equipment> GetInitialEquipmentWithUserDefaults()
        {
            return await Task.FromResult(new Equipment());
        }

        /// <summary>
        /// The expense variant is typed as a Timecard, the same as the clock-in and single-timecard
        /// variants.
        /// </summary>
        public async Task<Timecard> GetInitialExpenseWithUserDefaults()
        {
            return await Task.FromResult(new Timecard());
        }

        public async Task<GeolocationFilter> GetInitialGeolocationFilterWithUserDefaults()
        {
            return await Task.FromResult(new GeolocationFilter());
        }

        public async Task<MaterialHeader> GetInitialMaterialWithUserDefaults()
        {
            return await Task.FromResult(new MaterialHeader());
        }

        public async Task<Note> GetInitialNoteWithUserDefaults()
        {
            return await Task.FromResult(new Note());
        }

        public async Task<PurchaseOrderHeader> GetInitialPurchaseOrderWithUserDefaults()
        {
            return await Task.FromResult(new PurchaseOrderHeader());
        }

        public async Task<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> GetInitialQuantityCompleteWithUserDefaults()
        {
            return await Task.FromResult(new CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete());
        }

        public async Task<Rfc> GetInitialRFCWithUserDefaults()
        {
            return await Task.FromResult(new Rfc());
        }

        public async Task<Timecard> GetInitialSingleTimecardWithUserDefaults()
        {
            return await Task.FromResult(new Timecard());
        }

        public async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> GetInitialWeatherWithUserDefaults()
        {
            return await Task.FromResult(new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather());
        }

        /// <summary>
        /// Always yields string.Empty, whatever the header holds.
        /// </summary>
        public async Task<string> ConvertMaterialItemsToUserDefaultSerializedString(MaterialHeader materialHeaderModel)
        {
            return await Task.FromResult(string.Empty);
        }

        public async Task<string> ConvertPOItemsToUserDefaultSerializedString(List<PurchaseOrderItem> poItems, string jobNo)
        {
            return await Task.FromResult(string.Empty);
        }

        /// <summary>
        /// Completes at once; the database operations are not used.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            await Task.FromResult(true);
        }

        public void SetAuthModel(AuthModel authModel)
        {
        }
    }
}
