/*
 * Wraps the equipment-group business layer for the Android app, mirroring the employee-group
 * service but with equipment result fields and resource strings. InitializeAsync creates the
 * business object once from the database operations. Auth and service calls then go through that
 * shared field. Every call catches its own exceptions, logs them with a localized message, the
 * method name and the input, and returns a fallback value. Those fallbacks are an empty list, an
 * empty Group or false. Create and update succeed only when the transaction's equipment result
 * reports Success.
 */
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using System.Threading.Tasks;
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using System.Collections.Generic;
using System;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Linq;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.Android.Services.EquipmentGroups
{
    /// <summary>
    /// Service used for equipment group specific logic and calls.
    /// </summary>
    public class EquipmentGroupsService : IEquipmentGroupsService, IBusinessService
    {
        #region Private Variables

        // Business
        private CALBETOR.Mobile.FL.CrossPlatform.Library.Business.EquipmentGroupsBusiness _equipmentGroupsBusiness;

        // Services
        private ILogService _logService;

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor stores only the logger. Until InitializeAsync runs, the business field
        /// is null and every service call falls into its catch block.
        /// </summary>
        public EquipmentGroupsService(ILogService logService)
        {
            _logService = logService;
        }

        #endregion

        #region System

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // A second InitializeAsync keeps the current business object. A new one is built only
            // at first use or after Terminate.
            if (_equipmentGroupsBusiness == null)
            {
                _equipmentGroupsBusiness = await CALBETOR.Mobile.FL.CrossPlatform.Library.Business.EquipmentGroupsBusiness.Factory(dBOperations);
            }
        }

        public void SetAuthModel(AuthModel authModel)
        {
            // An auth model given before initialization is not kept anywhere, so callers must set
            // it after InitializeAsync completes.
            if (_equipmentGroupsBusiness != null)
            {
                _equipmentGroupsBusiness.SetAuthModel(authModel);
            }
        }

        public void Terminate()
        {
            // After this, calls fail into their catch blocks until InitializeAsync builds a new
            // business object. That new object does not get the earlier auth model from here.
            _equipmentGroupsBusiness = null;
        }

        #endregion

        #region Service Calls

        public async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> GetEquipmentGroupByIDAsync(string groupID)
        {
            // A failed lookup returns this empty Group instead of null, so callers cannot tell
            // failure apart by a null check. A null from the business layer still comes back as
            // null.
            CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group = new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group();

            try
            {
                group = await _equipmentGroupsBusiness.GetEquipmentGroupViewModelByIdAsync(groupID);
            }
            catch (Exception ex)
            {
                // Logs the requested ID along with the error. The message uses the singular
                // retrieval string, while the list fetch uses a separate plural one.
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Equipment_Group_Retrieval), "EquipmentGroupsService.GetEquipmentGroupByIDAsync", ex, groupID);
            }

            return group;
        }

        public async Task<List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>> GetEquipmentGroupsAsync()
        {
            // The empty default lets a failed fetch fall through to the sort below and return an
            // empty list.
            IEnumerable<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> groups = new List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>();

            try
            {
                groups = await _equipmentGroupsBusiness.GetEquipmentGroupsViewModelAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Equipment_Groups_Retrieval), "EquipmentGroupsService.GetEquipmentGroupsAsync", ex);
            }

            // GroupID is ordered as a string, so "10" sorts before "9" because '1' comes before
            // '9'.
            return groups.OrderBy(x => x.GroupID).ToList();
        }

        /// <summary>
        /// Failures are logged and the caller gets false.
        /// </summary>
        public async Task<bool> DeleteEquipmentGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            try
            {
                // Only GroupID is sent for deletion. A null group throws inside the try block and
                // ends as a logged false.
                await _equipmentGroupsBusiness.DeleteGroupDataByIDAsync(group.GroupID);
                return true;
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Equipment_Group_Deletion), "EquipmentGroupsService.DeleteEquipmentGroupAsync", ex, group);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the transaction reports Success. Any other status is logged as a
        /// warning with the transaction, and an exception is logged as an error with the group.
        /// </summary>
        public async Task<bool> CreateEquipmentGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            bool isSuccessful = false;

            try
            {
                // The business call receives name, description and member numbers, but not
                // GroupID. If GroupMembers is null, the ?. chain yields a null list rather than an
                // empty one.
                EquipmentGroupTransactionViewModel transaction = await _equipmentGroupsBusiness.CreateEquipmentGroup(group.GroupName, group.GroupDescription, group.GroupMembers?.Select(x => x.MemberNo).ToList());

                // Only the equipment-group result's status decides success. Other parts of the
                // transaction are not inspected here.
                if (transaction.GroupTransactionResult.EquipmentGroupResult.ResultStatus == TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.Equipment_Group_Creation), "EquipmentGroupsService.CreateEquipmentGroupAsync", null, transaction);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Equipment_Group_Creation), "EquipmentGroupsService.CreateEquipmentGroupAsync", ex, group);
            }

            return isSuccessful;
        }

        /// <summary>
        /// The whole group is handed to the business layer, and success follows the same
        /// Success rule as creation.
        /// </summary>
        public async Task<bool> UpdateEquipmentGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            bool isSuccessful = false;

            try
            {
                // Unlike creation, the whole Group object is passed, including its ID and full
                // member entries.
                EquipmentGroupTransactionViewModel transaction = await _equipmentGroupsBusiness.UpdateEquipmentGroupDataFromViewModelAsync(group);

                if (transaction.GroupTransactionResult.EquipmentGroupResult.ResultStatus == TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    // A non-Success update is logged as a warning with the transaction and a null
                    // exception.
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.Equipment_Group_Updating), "EquipmentGroupsService.UpdateEquipmentGroupAsync", null, transaction);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Equipment_Group_Updating), "EquipmentGroupsService.UpdateEquipmentGroupAsync", ex, group);
            }

            return isSuccessful;
        }

        #endregion
    }
}
