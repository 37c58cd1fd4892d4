/*
 * Wraps the employee-group business layer for the Android app and turns its results and exceptions
 * into plain return values. InitializeAsync must run first, because it builds the business object
 * that every other call uses. SetAuthModel only reaches that object once it exists. Each service
 * call forwards to the business object inside a try block. Any exception is logged with a
 * localized message and the method name, including a call made before initialization or after
 * Terminate, and the caller gets an empty list, an empty group or false. Create and update also
 * count any transaction status other than Success as failure.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System;
using System.Linq;
using Android.Content.Res;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.EmployeeGroups
{
    /// <summary>
    /// Service used for employee group specific logic and calls.
    /// </summary>
    public class EmployeeGroupsService : IEmployeeGroupsService, IBusinessService
    {
        #region Private Variables

        // Business
        private EmployeeGroupsBusiness _employeeGroupsBusiness;

        // Services
        private ILogService _logService;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the log service is set here. The business object stays null until InitializeAsync,
        /// so any service call made before then ends in its catch block.
        /// </summary>
        public EmployeeGroupsService(ILogService logService)
        {
            _logService = logService;
        }

        #endregion

        #region System

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // Repeated calls keep the existing business object. Only a null field, at first use or
            // after Terminate, leads to a new Factory call.
            if (_employeeGroupsBusiness == null)
            {
                _employeeGroupsBusiness = await CALBETOR.Mobile.FL.CrossPlatform.Library.Business.EmployeeGroupsBusiness.Factory(dBOperations);
            }
        }

        public void SetAuthModel(AuthModel authModel)
        {
            // Before InitializeAsync the auth model is dropped rather than stored, so it has to be
            // set again once the business object exists.
            if (_employeeGroupsBusiness != null)
            {
                _employeeGroupsBusiness.SetAuthModel(authModel);
            }
        }

        public void Terminate()
        {
            // Clearing the reference makes the next InitializeAsync build a fresh business object.
            // This service does not hand that new object the earlier auth model, so SetAuthModel
            // is needed again.
            _employeeGroupsBusiness = null;
        }

        #endregion

        #region Service Calls

        public async Task<List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>> GetEmployeeGroupsAsync()
        {
            // Starts as an empty list so that a failed fetch still returns an empty result that
            // can be sorted.
            IEnumerable<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> groups = new List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>();

            try
            {
                groups = await _employeeGroupsBusiness.GetEmployeeGroupsViewModelAsync();
            }
            catch (Exception ex)
            {
                // The message text comes from the app's string resources through the application
                // context, so it follows the device language.
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Employee_Group_Retrieval), "EmployeeGroupsService.GetEmployeeGroupsAsync", ex);
            }

            // Sorting compares GroupID as strings, not numbers. For example, IDs "10", "2" and "3"
            // come back in the order "10", "2", "3".
            return groups.OrderBy(x => x.GroupID).ToList();
        }

        public async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> GetEmployeeGroupByIDAsync(string groupID)
        {
            // The default is a new, empty Group, so a failed lookup returns that object rather
            // than null. A null returned by the business layer is passed through as is.
            CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group = new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group();

            try
            {
                group = await _employeeGroupsBusiness.GetEmployeeGroupViewModelByIdAsync(groupID);
            }
            catch (Exception ex)
            {
                // The requested ID goes into the log entry to show which lookup failed.
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Employee_Group_Retrieval), "EmployeeGroupsService.GetEmployeeGroupByIDAsync", ex, groupID);
            }

            return group;
        }

        /// <summary>
        /// Exceptions are logged and not rethrown; the caller gets false.
        /// </summary>
        public async Task<bool> DeleteEmployeeGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            try
            {
                // Only the ID reaches the business layer. A null group throws here, and that
                // exception is caught, logged and reported as false.
                await _employeeGroupsBusiness.DeleteGroupDataByIDAsync(group.GroupID);
                return true;
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Employee_Group_Deletion), "EmployeeGroupsService.DeleteEmployeeGroupAsync", ex, group);
                return false;
            }
        }

        /// <summary>
        /// True only on Success. Other statuses log a warning carrying the
        /// transaction, and exceptions log an error carrying the group.
        /// </summary>
        public async Task<bool> CreateEmployeeGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            bool isSuccessful = false;

            try
            {
                // Name, description and member numbers are passed separately, and the group's own
                // GroupID is not passed. With null GroupMembers, the ?. makes the whole member
                // argument null rather than an empty list.
                EmployeeGroupTransactionViewModel transaction = await _employeeGroupsBusiness.CreateEmployeeGroup(group.GroupName, group.GroupDescription, group.GroupMembers?.Select(x => x.MemberNo).ToList());

                if (transaction.GroupTransactionResult.EmployeeGroupResult.ResultStatus == TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.Employee_Group_Creation), "EmployeeGroupsService.CreateEmployeeGroupAsync", null, transaction);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Employee_Group_Creation), "EmployeeGroupsService.CreateEmployeeGroupAsync", ex, group);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Passes the full group to the business layer and uses the same Success rule as creation.
        /// </summary>
        public async Task<bool> UpdateEmployeeGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            bool isSuccessful = false;

            try
            {
                EmployeeGroupTransactionViewModel transaction = await _employeeGroupsBusiness.UpdateEmployeeGroupDataFromViewModelAsync(group);

                if (transaction.GroupTransactionResult.EmployeeGroupResult.ResultStatus == TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    // The warning carries the returned transaction and no exception, so the log
                    // shows the status the business layer reported.
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.Employee_Group_Updating), "EmployeeGroupsService.UpdateEmployeeGroupAsync", null, transaction);
                }
            }
            catch (Exception ex)
            {
                // The error entry carries the input group instead, since no transaction exists
                // when the call throws.
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.Employee_Group_Updating), "EmployeeGroupsService.UpdateEmployeeGroupAsync", ex, group);
            }

            return isSuccessful;
        }

        #endregion
    }
}
