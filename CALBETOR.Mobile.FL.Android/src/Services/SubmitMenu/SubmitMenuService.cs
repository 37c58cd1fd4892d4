/*
 * Builds the list of entries for the submit menu. GetSubmitModulesListAsync reads the client's
 * module flags and the current role's settings. It then adds one SubmitItemViewModel for each
 * record type that both allow, pairing a view id with a title string resource. The list is empty
 * when no pair allows anything.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using CALBETOR.Mobile.FL.Android.ViewModels.SubmitRecords;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.Settings;

namespace CALBETOR.Mobile.FL.Android.Services.SubmitMenu
{
    public class SubmitMenuService : ISubmitMenuService
    {
        #region Properties

        private ILogService _logService;
        private ISettingsService _settingsService;

        #endregion

        #region Constructor

        public SubmitMenuService(ILogService logService, ISettingsService settingsService)
        {
            _logService = logService;
            _settingsService = settingsService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to get the Submit Modules List
        /// </summary>
        /// <returns></returns>
        public async Task<List<SubmitItemViewModel>> GetSubmitModulesListAsync()
        {
            // A new list is built on every call, so it reflects the settings at the moment of the
            // call.
            List<SubmitItemViewModel> itemList = new List<SubmitItemViewModel>();

            // Both settings are awaited before any check. If either call returns null, the first
            // property access below throws, and nothing here catches it, so the exception reaches
            // the caller.
            var clientModule = await _settingsService.GetClientModuleAsync();

            var roleSetting = await _settingsService.GetRoleSettingsAsync();

            // An entry needs the module switched on for the client and the feature enabled for the
            // role. For example, Timecard on with IsTimecardEnabled off leaves the time card entry
            // out.
            if (clientModule.Timecard && roleSetting.IsTimecardEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvTimeCard, Resource.String.timecard_title));
            }

            if (clientModule.ExpenseTracking && roleSetting.IsExpenseTrackingEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvExpense, Resource.String.submitrecord_expensetracking_title));
            }

            if (clientModule.Equipment && roleSetting.IsEquipmentEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvEquipment, Resource.String.equipment_title));
            }

            if (clientModule.Material && roleSetting.IsMaterialEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvMaterial, Resource.String.material_title));
            }

            if (clientModule.Timecard && roleSetting.IsPurchaseOrderEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvPurchaseOrder, Resource.String.purchase_order_title));
            }

            if (clientModule.Notes && roleSetting.IsJobNoteEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvNote, Resource.String.note_title));
            }

            if (clientModule.Weather && roleSetting.IsWeatherEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvWeather, Resource.String.weather_title));
            }

            if (clientModule.Quantity && roleSetting.IsQuantityEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvQuantityComplete, Resource.String.quantity_title));
            }

            if (clientModule.Rfc && roleSetting.IsRFCEnabled)
            {
                itemList.Add(new SubmitItemViewModel(Resource.Id.tvRFC, Resource.String.rfc_title));
            }

            // The returned order follows the if-blocks above, so moving a block moves its item in
            // the list.
            return itemList;
        }
        #endregion
    }
}
