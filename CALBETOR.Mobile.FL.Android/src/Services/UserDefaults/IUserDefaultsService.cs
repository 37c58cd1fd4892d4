/*
 * Declares the per-UIFunction user-default store: fetch, delete and save lists of UserDefault,
 * plus a synchronous factory for single entries. A family of GetInitial calls returns a new domain
 * record of each kind with the stored defaults applied. Two conversion calls turn material or
 * purchase-order items into a serialized string for storage as a default.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;

namespace CALBETOR.Mobile.FL.Android.Services.UserDefaults
{
    public interface IUserDefaultsService : IBusinessService
    {
        Task<List<UserDefault>> GetUserDefaultsByUIFunctionAsync(UIFunction function);
        Task<bool> DeleteUserDefaultsByUIFunctionAsync(UIFunction function);
        Task<bool> SaveUserDefaultsAsync(List<UserDefault> userDefaults);
        /// <summary>
        /// Returns synchronously, with no store access visible in the signature, pairing a
        /// UIFunction and field tag with a string value.
        /// </summary>
        UserDefault CreateUserDefault(UIFunction function, string fieldTag, string value);
        /// <summary>
        /// Clock-in, expense and single timecards all come back as Timecard, so the method chosen
        /// decides which defaults are used, not the return type.
        /// </summary>
        Task<Timecard> GetInitialClockInTimecardWithUserDefaults();
        Task<Equipment> GetInitialEquipmentWithUserDefaults();
        Task<Timecard> GetInitialExpenseWithUserDefaults();
        Task<GeolocationFilter> GetInitialGeolocationFilterWithUserDefaults();
        Task<MaterialHeader> GetInitialMaterialWithUserDefaults();
        Task<Note> GetInitialNoteWithUserDefaults();
        Task<PurchaseOrderHeader> GetInitialPurchaseOrderWithUserDefaults();
        Task<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> GetInitialQuantityCompleteWithUserDefaults();
        Task<Rfc> GetInitialRFCWithUserDefaults();
        Task<Timecard> GetInitialSingleTimecardWithUserDefaults();
        Task<CrossPlatform.Library.DomainModel.CloudStorage.Weather> GetInitialWeatherWithUserDefaults();

        Task<string> ConvertMaterialItemsToUserDefaultSerializedString(MaterialHeader materialHeaderModel);
        /// <summary>
        /// Purchase-order items come in as a bare list, so the job number is passed separately,
        /// whereas materials carry everything in their header.
        /// </summary>
        Task<string> ConvertPOItemsToUserDefaultSerializedString(List<PurchaseOrderItem> poItems, string jobNo);
    }
}
