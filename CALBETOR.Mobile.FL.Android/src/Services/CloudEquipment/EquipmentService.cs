/*
 * Adapts the shared equipment business layer for the Android app, turning its results and
 * exceptions into plain return values. InitializeAsync must run first to build the business object
 * from the given DBOperations. SetAuthModel then passes credentials to it, and Terminate drops it
 * so that a later InitializeAsync builds a new one. Each data method calls the business object
 * inside a try block and logs any exception under a localized Android string resource. It then
 * falls back to an empty list, a new Equipment or false. The save, delete and submit methods also
 * log a warning when the business layer reports a non-success result.
 */
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.CloudEquipment
{
    /// <summary>
    /// Holds one business object at a time. Data calls made before InitializeAsync or after
    /// Terminate dereference a null field, throw inside their try blocks, and return the fallback
    /// value after an error log.
    /// </summary>
    public class EquipmentService : IEquipmentService, IBusinessService
    {
        #region Private Variables

        /// <summary>
        /// Null until InitializeAsync completes, and null again after Terminate; every other member
        /// reads it.
        /// </summary>
        private IEquipmentBusiness _equipmentBusiness;
        private ILogService _logService;

        #endregion

        #region Constructors

        public EquipmentService(ILogService logService)
        {
            _logService = logService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The business object is built only once. A repeat call keeps the existing one, even with
        /// a different DBOperations, until Terminate clears it.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_equipmentBusiness == null)
            {
                _equipmentBusiness = await CrossPlatform.Library.Business.EquipmentBusiness.Factory(dBOperations);
            }
        }

        /// <summary>
        /// Does nothing while the business object is null. The service keeps no copy of the auth
        /// model, so one set before InitializeAsync, or before a rebuild after Terminate, is not
        /// applied to the new object.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_equipmentBusiness != null)
            {
                _equipmentBusiness.SetAuthModel(authModel);
            }
        }

        public void Terminate()
        {
            _equipmentBusiness = null;
        }

        #endregion

        #region IEquipmentService

        public async Task<List<Equipment>> GetEquipmentAsync()
        {
            // Starts as an empty list so that a failed load returns no items. A null result from
            // the business layer is returned unchanged.
            List<Equipment> equipment = new List<Equipment>();

            try
            {
                equipment = await _equipmentBusiness.GetEquipmentListAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.get_equipment_failed), "EquipmentBusiness.GetEquipmentAsync", ex);
            }

            return equipment;
        }

        public async Task<Equipment> GetEquipmentByIdAsync(string equipmentId)
        {
            // A failed lookup yields a new default Equipment rather than null, so a caller cannot
            // tell a failure from a blank record by the value alone. The requested id is attached
            // to the error log.
            Equipment equipment = new Equipment();

            try
            {
                equipment = await _equipmentBusiness.GetEquipmentByIdAsync(equipmentId);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.get_equipment_failed), "EquipmentService.GetEquipmentByIdAsync", ex, equipmentId);
            }

            return equipment;
        }

        public async Task<bool> SaveEquipmentAsync(List<Equipment> equipment, bool saveRecentlyUsedMaintenanceItems)
        {
            bool isSuccessful = false;

            try
            {
                // Only a Success result counts as success; any other status is logged as a warning
                // together with the whole transaction result.
                var multiTransactionResult = await _equipmentBusiness.SaveEquipment(equipment, saveRecentlyUsedMaintenanceItems);
                if (multiTransactionResult.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                    return isSuccessful;
                }
                else
                {
                    // The full transaction result goes into the warning, so the failing status can
                    // be inspected later.
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_save_failed), "EquipmentService.SaveEquipmentAsync", null, multiTransactionResult);
                }
            }
            catch (Exception ex)
            {
                // The whole equipment list and the flag are attached to the error log so that the
                // failed input can be examined.
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_save_failed), "EquipmentService.SaveEquipmentAsync", ex, equipment, saveRecentlyUsedMaintenanceItems);
            }

            return isSuccessful;
        }

        public async Task<bool> DeleteEquipment(Equipment equipment)
        {
            bool isSuccessful = false;

            try
            {
                // The single ID is wrapped in a list because the business call deletes by a list
                // of IDs, and the IsSubmitted flag is passed along with it. A null equipment
                // throws here and is logged like any other failure.
                bool isSuccess = await _equipmentBusiness.DeleteEquipment(new List<string> { equipment.ID }, equipment.IsSubmitted);

                if (isSuccess)
                {
                    isSuccessful = true;
                    return isSuccessful;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_delete_failed), "EquipmentBusiness.DeleteEquipment", null, equipment);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_delete_failed), "EquipmentBusiness.DeleteEquipment", ex, equipment);
            }

            return isSuccessful;
        }

        public async Task<bool> SubmitEquipmentAsync(List<Equipment> equipment)
        {
            bool isSuccessful = false;

            try
            {
                // Only the IDs are sent. An empty list still reaches the business layer, and its
                // answer decides the result. A null entry in the list throws during the projection
                // and is caught below.
                bool success = await _equipmentBusiness.SubmitEquipment(equipment.Select(x => { return x.ID; }).ToList());
                if (success)
                {
                    isSuccessful = true;
                    return isSuccessful;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_submit_failed), "EquipmentBusiness.SubmitEquipmentAsync", null, equipment);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_submit_failed), "EquipmentBusiness.SubmitEquipmentAsync", ex, equipment);
            }

            return isSuccessful;
        }

        public async Task<bool> SubmitAllEquipmentAsync()
        {
            bool isSuccessful = false;

            try
            {
                // Takes no caller selection, so the warning and error logs carry no input data
                // beyond the message and source.
                bool isSuccess = await _equipmentBusiness.SubmitAllEquipment();
                if (isSuccess)
                {
                    isSuccessful = true;
                    return isSuccessful;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_submit_all_failed), "EquipmentBusiness.SubmitAllEquipmentAsync", null);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.equipment_submit_all_failed), "EquipmentBusiness.SubmitAllEquipmentAsync", ex);
            }

            return isSuccessful;
        }

        #endregion
    }
}
