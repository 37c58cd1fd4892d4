/*
 * Declares the asynchronous contract for user defaults. It reads lists of UserDefault records,
 * either all of them, by a UIFunction value or by an integer function ID. It saves a list and
 * deletes every default under one function ID. It builds new domain models such as timecards,
 * equipment, notes, RFCs and weather, pre-filled from those defaults. Two members turn material or
 * purchase-order items into a serialized string, the purchase-order one also taking a job number.
 * SetAuthModel is the only synchronous member.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Domain.Library;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IUserDefaultBusiness
    {
        Task<List<UserDefault>> GetUserDefaultAsync();
        Task<List<UserDefault>> GetUserDefaultByUIFunctionAsync(UIFunction function);
        Task<List<UserDefault>> GetUserDefaultByUIFunctionIDAsync(int functionID);
        /// <summary>
        /// Two members return a Timecard: this one for clock-in and
        /// GetInitialSingleTimecardWithUserDefaults for a single timecard.
        /// </summary>
        Task<Timecard> GetInitialClockInTimecardWithUserDefaults();
        Task<Equipment> GetInitialEquipmentWithUserDefaults();
        Task<GeolocationFilter> GetInitialGeolocationFilterWithUserDefaults();
        Task<MaterialHeader> GetInitialMaterialWithUserDefaults();
        Task<Note> GetInitialNoteWithUserDefaults();
        Task<PurchaseOrderHeader> GetInitialPurchaseOrderWithUserDefaults();
        Task<QuantityComplete> GetInitialQuantityCompleteWithUserDefaults();
        Task<Rfc> GetInitialRFCWithUserDefaults();
        Task<Timecard> GetInitialSingleTimecardWithUserDefaults();
        Task<Weather> GetInitialWeatherWithUserDefaults();
        Task<string> ConvertMaterialItemsToUserDefaultSerializedString(MaterialHeader materialHeaderModel);
        Task<string> ConvertPOItemsToUserDefaultSerializedString(List<PurchaseOrderItem> poItems, string jobNo);
        Task<List<UserDefault>> SaveUserDefault(List<UserDefault> userDefaults);
        Task<Boolean> DeleteUserDefaultsByUIFunctionID(int uiFunctionID);
        void SetAuthModel(AuthModel authModel);
    }
}
