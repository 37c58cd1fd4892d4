/*
 * Wraps an expense business object so that calls from the Android UI get a plain value back
 * instead of an exception. InitializeAsync must run first: it builds the business layer and its
 * settings, timecards, blob storage and approvals dependencies from the given database operations,
 * and SetAuthModel reaches it only after that. Most data methods await one business call inside
 * try/catch, log any exception through the log service and return a fallback such as false, zero,
 * an empty list or a new object. Terminate drops the business object so that a later
 * InitializeAsync builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Locations;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Models;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Services.Expense
{
    public class ExpenseService : IExpenseService
    {
        /// <summary>
        /// Null until InitializeAsync runs and again after Terminate; a data method called while it
        /// is null throws NullReferenceException inside its try, which gets logged and turned into
        /// that method's fallback value.
        /// </summary>
        private IExpenseBusiness _expenseBusiness;
        /// <summary>
        /// Every failure path below writes through this, so it must be set for the catch blocks
        /// themselves not to throw.
        /// </summary>
        private ILogService _logService;
        private ILocationService _locationService;
        private ISettingsService _settingsService;
        private IPermissionService _permissionService;

        public ExpenseService(ILogService logService, ILocationService locationService, ISettingsService settingsService,
            IPermissionService permissionService)
        {
            _logService = logService;
            _locationService = locationService;
            _settingsService = settingsService;
            _permissionService = permissionService;
        }

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // The guard makes repeated calls do nothing until Terminate clears the field, so a
            // different dBOperations passed in later is ignored while a business object exists.
            if (_expenseBusiness == null)
            {
                ISettingsBusiness settingsBusiness = await SettingsBusiness.Factory(dBOperations);
                ITimecardsBusiness timecardsBusiness = await TimecardsBusiness.Factory(dBOperations);
                // Blob storage gets a settings business from its own Factory call, separate from
                // the instance built above.
                IAzureBlobStorageBusiness azureBlobBusiness = new AzureBlobStorageBusiness(dBOperations, await SettingsBusiness.Factory(dBOperations));
                IApprovalsBusiness approvalsBusiness = await ApprovalsBusiness.Factory(dBOperations);
                _expenseBusiness = new ExpenseBusiness(dBOperations, settingsBusiness, timecardsBusiness, azureBlobBusiness, approvalsBusiness);
            }
        }

        public void SetAuthModel(AuthModel authModel)
        {
            // An auth model set before InitializeAsync is dropped, not kept, so it has to be set
            // again once initialization is done.
            if (_expenseBusiness != null)
            {
                _expenseBusiness.SetAuthModel(authModel);
            }
        }

        public void Terminate()
        {
            // Only the reference is cleared; the next InitializeAsync call builds all the
            // dependencies again.
            _expenseBusiness = null;
        }

        /// <summary>
        /// Gets all Expense Categories from user table if available.
        /// </summary>
        /// <returns>List of Expense Categories.</returns>
        public async Task<List<ExpenseCategory>> GetExpenseCategoriesAsync()
        {
            // This empty list is also the failure result, so a caller cannot tell a failed read
            // from having no categories.
            var expenseCategories = new List<ExpenseCategory>();
            try
            {
                expenseCategories = await _expenseBusiness.GetExpenseCategoriesAsync();
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Expense Categories Failed", $"{nameof(ExpenseService)}.{nameof(GetExpenseCategoriesAsync)}", exception);
            }

            return expenseCategories;
        }

        /// <summary>
        /// Gets an Expense Category from a specific ID.
        /// </summary>
        /// <param name="expenseCategoryID">The expense category ID.</param>
        /// <returns>Expense Category.</returns>
        public async Task<ExpenseCategory> GetExpenseCategoryByIDAsync(int expenseCategoryID)
        {
            // On failure the caller gets this default object rather than null, and the requested
            // ID goes into the log.
            var expenseCategory = new ExpenseCategory();
            try
            {
                expenseCategory = await _expenseBusiness.GetExpenseCategoryByIDAsync(expenseCategoryID);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Expense Category Failed", $"{nameof(ExpenseService)}.{nameof(GetExpenseCategoryByIDAsync)}", exception, expenseCategoryID);
            }

            return expenseCategory;
        }

        /// <summary>
        /// Gets all Expense Payment Types.
        /// </summary>
        /// <returns>List of Expense Payment Types.</returns>
        public async Task<List<ExpensePaymentType>> GetExpensePaymentTypesAsync()
        {
            // Same empty-list fallback as the category list.
            var expensePaymentTypes = new List<ExpensePaymentType>();
            try
            {
                expensePaymentTypes = await _expenseBusiness.GetExpensePaymentTypesAsync();
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Expense Payment Types Failed", $"{nameof(ExpenseService)}.{nameof(GetExpensePaymentTypesAsync)}", exception);
            }
            return expensePaymentTypes;
        }

        /// <summary>
        /// Gets an Expense Payment Type from a specific ID.
        /// </summary>
        /// <param name="expensePaymentTypeID">The expense payment type ID.</param>
        /// <returns>Expense Payment Type.</returns>
        public async Task<ExpensePaymentType> GetExpensePaymentTypeByIDAsync(string expensePaymentTypeID)
        {
            // A default object is returned on failure, with the requested ID logged.
            var expensePaymentType = new ExpensePaymentType();
            try
            {
                expensePaymentType = await _expenseBusiness.GetExpensePaymentTypeByIDAsync(expensePaymentTypeID);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Expense Payment Type Failed", $"{nameof(ExpenseService)}.{nameof(GetExpenseCategoryByIDAsync)}", exception, expensePaymentTypeID);
            }
            return expensePaymentType;
        }

        /// <summary>
        /// Saves a new or existing expense.
        /// </summary>
        /// <param name="expense">Expense Object.</param>
        /// <param name="imageList">List of Expense Images.</param>
        /// <returns>True or false.</returns>
        public async Task<bool> SaveExpenseAsync(Timecard expense, List<AzureTimecardImageModel> imageList)
        {
            //save to local database
            var isSuccess = false;
            try
            {
                // The result comes straight from the business layer; an exception gives false
                // after logging the expense and the image list serialized to JSON.
                isSuccess = await _expenseBusiness.SaveExpenseAsync(expense, imageList);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Save Expense Failed", $"{nameof(ExpenseService)}.{nameof(SaveExpenseAsync)}", exception, expense, JsonConvert.SerializeObject(imageList));
            }
            return isSuccess;
        }

        /// <summary>
        /// Re-submits Expense by marking that it has been viewed and re-sending to Timberline.
        /// </summary>
        /// <param name="expenseList"></param>
        /// <param name="imageList"></param>
        /// <returns></returns>
        public async Task<bool> ResubmitExpenseAsync(List<Timecard> expenseList, Dictionary<Guid, List<TimecardImage>> imageList)
        {
            //save to local database
            var isSuccess = false;
            try
            {
                // The business layer gets the expenses and their images keyed by timecard ID
                // together; on an exception both are logged as JSON and false is returned.
                isSuccess = await _expenseBusiness.ResubmitExpense(expenseList, imageList);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Save Expense Failed", $"{nameof(ExpenseService)}.{nameof(SaveExpenseAsync)}", exception, JsonConvert.SerializeObject(expenseList), JsonConvert.SerializeObject(imageList));
            }
            return isSuccess;
        }

        /// <summary>
        /// Submit new or existing expense timecards. (Settings, cloud blob, local api logging)
        /// </summary>
        /// <param name="ids">Expense ID to submit.</param>
        /// <returns>True or false.</returns>
        public async Task<bool> SubmitExpensesAsync(List<string> ids)
        {
            var isSuccessful = false;

            try
            {
                // Submission reports a result status instead of throwing on failure, so both the
                // status check and the catch are needed to cover every failure.
                var result = await _expenseBusiness.SubmitExpenseTimecardsAsync(ids);
                // PartialSuccess also returns true, so some of the given ids may not have been
                // submitted even when this reports success.
                if (result.ResultStatus == TransactionResultStatus.Success || result.ResultStatus == TransactionResultStatus.PartialSuccess)
                    isSuccessful = true;

                else
                {
                    // No exception exists on this path, so null goes in the exception slot and the
                    // result object is logged to show its status.
                    await _logService.LogErrorAsync("Failed to submit expenses", $"{nameof(ExpenseService)}.{nameof(SubmitExpensesAsync)}", null, result);
                }

            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Failed to submit expenses", $"{nameof(ExpenseService)}.{nameof(SubmitExpensesAsync)}", exception);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Submit All expense timecards. (Settings, cloud blob, local api logging)
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SubmitAllExpensesAsync()
        {
            var isSuccessful = false;
            try
            {
                var result = await _expenseBusiness.SubmitAllExpenseTimecardsAsync();
                // Same rule as SubmitExpensesAsync, except that a failed status is logged as a
                // warning rather than an error.
                if (result.ResultStatus == TransactionResultStatus.Success || result.ResultStatus == TransactionResultStatus.PartialSuccess)
                    isSuccessful = true;
                else
                {
                    await _logService.LogWarningAsync("Submit all expenses failed", $"{nameof(ExpenseService)}.{nameof(SubmitAllExpensesAsync)}", null, result);
                }
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Submit all expenses failed", $"{nameof(ExpenseService)}.{nameof(SubmitAllExpensesAsync)}", exception);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Uploads image to azure storage.
        /// </summary>
        /// <param name="imageList">List of Expense Images.</param>
        /// <returns>True or false.</returns>
        public async Task<bool> UploadImagesToAzureAsync(List<AzureTimecardImageModel> imageList)
        {
            var isSuccess = false;
            // Images without a FileStream are skipped, and if none has one no upload is made and
            // false is returned. This check runs outside the try, so a null list throws to the
            // caller. Example: of three images where only one has a stream, just that one is
            // uploaded.
            if (imageList.Where(i => i.FileStream != null).Any())
            {
                try
                {
                    var noLocalImageList = imageList.Where(i => i.FileStream != null).ToList();
                    // Unlike the submit methods, a PartialSuccess status here still gives false.
                    var result = await _expenseBusiness.SaveExpenseImagesToAzure(noLocalImageList);
                    // Any status other than Success leaves the result false without a log entry.
                    if (result.ResultStatus == TransactionResultStatus.Success)
                    {
                        isSuccess = true;
                    }
                }
                catch (Exception exception)
                {
                    // The log lists the TimecardImage of every image passed in, including those
                    // that were skipped.
                    await _logService.LogErrorAsync("Upload of Images failed.", $"{nameof(ExpenseService)}.{nameof(SaveExpenseAsync)}", exception, imageList.Select(i => i.TimecardImage));
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Delete a list of expenses by ID.
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public async Task<bool> DeleteExpensesByIdAsync(List<string> idList)
        {
            var isSuccess = false;

            try
            {
                // True or false comes straight from the business layer, and false also stands for
                // a thrown error.
                isSuccess = await _expenseBusiness.DeleteExpenseByIDListAsync(idList);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Error Deleting Expense, please try again.", $"{nameof(ExpenseService)}.{nameof(DeleteExpensesByIdAsync)}", exception);
            }
            return isSuccess;
        }

        // Expense Approval

        /// <summary>
        /// Deletes approval expense from Database.
        /// </summary>
        /// <param name="idList"></param>
        public async Task<bool> DeleteExpenseApprovalByIDListAsync(List<string> idList)
        {
            var isSuccess = false;

            try
            {
                // Same pattern as DeleteExpensesByIdAsync, but the call goes to the approval
                // records.
                isSuccess = await _expenseBusiness.DeleteExpenseApprovalByIDListAsync(idList);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Error Deleting Expense, please try again.", $"{nameof(ExpenseService)}.{nameof(DeleteExpenseApprovalByIDListAsync)}", exception);
            }
            return isSuccess;
        }

        /// <summary>
        /// Gets a list of all expenses.
        /// </summary>
        /// <returns></returns>
        public async Task<List<Timecard>> GetExpensesAsync()
        {
            // An empty list is returned when the read fails.
            var expenses = new List<Timecard>();
            try
            {
                expenses = await _expenseBusiness.GetExpensesAsync();
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Expenses Failed", $"{nameof(ExpenseService)}.{nameof(GetExpensesAsync)}", exception);
            }

            return expenses;
        }

        public async Task<List<TimecardImage>> GetTimecardImageListAsync(Guid timecardID)
        {
            // On failure an empty list is returned and the timecard ID goes into the log.
            var expenseImages = new List<TimecardImage>();
            try
            {
                expenseImages = await _expenseBusiness.GetTimecardImages(timecardID);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Expense Images Failed", $"{nameof(ExpenseService)}.{nameof(GetTimecardImageListAsync)}", exception, timecardID);
            }

            return expenseImages;
        }

        public async Task<int> GetTimecardImageCount(Guid expenseID)
        {
            // Zero is also the failure value, so it cannot be told apart from an expense that has
            // no images.
            var count = 0;
            try
            {
                count = await _expenseBusiness.GetTimecardImageCount(expenseID);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Expense Image Count Failed", $"{nameof(ExpenseService)}.{nameof(GetTimecardImageCount)}", exception, expenseID);
            }
            return count;
        }

        public async Task<SasObject> GetSasObjectAsync()
        {
            // On failure a new, unfilled SasObject is returned rather than null.
            var sasObj = new SasObject();
            try
            {
                sasObj = await _expenseBusiness.GetSasObject();
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get AzureSAS Failed", $"{nameof(ExpenseService)}.{nameof(GetSasObjectAsync)}", exception);
            }

            return sasObj;
        }

        /// <summary>
        /// Unlike the other reads, this returns null on failure, so callers must check for null
        /// before using the stream.
        /// </summary>
        public async Task<System.IO.Stream> GetAzureImageStreamByImageIDAsync(Guid imageId)
        {
            try
            {
                return await _expenseBusiness.GetAzureImageStream(imageId);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get AzureSAS Failed", $"{nameof(ExpenseService)}.{nameof(GetSasObjectAsync)}", exception);
            }

            return null;
        }
    }
}
