using FluentValidation;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using CALBETOR.Mobile.FL.Domain.Library.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class ExpenseBusiness : CommonBusiness, IExpenseBusiness
    {
        private IExpenseValidator _expenseValidator;
        private ISettingsBusiness _settingsBusiness;
        private ITimecardsBusiness _timecardsBusiness;
        private IApprovalsBusiness _approvalsBusiness;
        private IAzureBlobStorageBusiness _azureBlobStorageBusiness;
        private User _user;

        public ExpenseBusiness(IDBOperations dbOperations, ISettingsBusiness settingsBusiness, ITimecardsBusiness timecardsBusiness, IAzureBlobStorageBusiness azureBlobStorageBusiness, IApprovalsBusiness approvalsBusiness, IExpenseValidator expenseValidator = null)
        {
            _dbOperations = dbOperations;
            _settingsBusiness = settingsBusiness;
            _timecardsBusiness = timecardsBusiness;
            _azureBlobStorageBusiness = azureBlobStorageBusiness;
            _approvalsBusiness = approvalsBusiness;
            // When no validator is injected, a default one is built around this instance.
            _expenseValidator = expenseValidator ?? new ExpenseValidator(this, _settingsBusiness);
        }

        #region TransactionCategoryType
        /// <summary>
        /// Get collection of <see cref="ExpensePaymentType"/> from local storage by optional conditional expression
        /// </summary>
        /// <param name="predicate">The conditional expression to search for</param>
        /// <returns>The collection of <see cref="ExpensePaymentType"/></returns>
        private async Task<List<ExpensePaymentType>> QueryExpensePaymentTypesAsync(string predicate = null)
        {
            var query = @"SELECT ExpensePaymentType.*
                FROM ExpensePaymentType";
            // The predicate is added to the SQL as raw text. Any value inside it must already be
            // quoted and escaped by the caller.
            if (!string.IsNullOrWhiteSpace(predicate))
            {
                query = query + " WHERE " + predicate;
            }
            query = query + " ORDER BY ExpensePaymentType.Description ASC";

            return await _dbOperations.QueryAsync<ExpensePaymentType>(query) ?? new List<ExpensePaymentType>();
        }

        /// <summary>
        /// Get collection of <see cref="ExpenseCategory"/> from local storage by optional conditional expression
        /// </summary>
        /// <param name="predicate">The conditional expression to search for</param>
        /// <param name="isFiltered"> If true applies additional filtering based on roles </param>
        /// <returns>The collection of <see cref="ExpenseCategory"/></returns>
        private async Task<List<ExpenseCategory>> QueryExpenseCategoriesAsync(string predicate = null, bool isFiltered = true)
        {
            // Deleted categories are always left out, whatever the predicate.
            var sql = @"SELECT ExpenseCategory.*
                FROM ExpenseCategory
                WHERE ExpenseCategory.IsDeleted = 0";

            if (!string.IsNullOrWhiteSpace(predicate))
            {
                sql += " AND " + predicate;
            }

            // apply role level filtering
            if (isFiltered)
            {
                // Role filtering is skipped when no filter settings exist or the method is
                // IncludeAll.
                var filters = await _settingsBusiness.GetRoleFiltersAsync();
                if (filters != null && filters.ExpenseCategoryFilterMethod != (byte)AppConfigurationFL.FilterMethod.IncludeAll)
                {
                    // Only IncludeAllExcept and IncludeOnly change the query. Any other filter method falls
                    // through the switch, and the categories are then returned with no role
                    // filtering.
                    var items = UtilityService.ParseStringifiedArray(filters.ExpenseCategoryFilterList);
                    switch (filters.ExpenseCategoryFilterMethod)
                    {
                        case (byte)AppConfigurationFL.FilterMethod.IncludeAllExcept:
                            // Each ID is quoted and its single quotes are doubled, so an ID of
                            // O'Neil becomes 'O''Neil'. An empty filter list yields "NOT IN ()".
                            sql += $" AND ExpenseCategory.ExpenseCategoryID NOT IN ({string.Join(",", items.Select(x => $"'{x?.Replace("'", "''")}'"))})";
                            break;
                        case (byte)AppConfigurationFL.FilterMethod.IncludeOnly:
                            // With IncludeOnly, only the listed category IDs are returned. An empty
                            // list yields "IN ()", which leaves no categories.
                            sql += $" AND ExpenseCategory.ExpenseCategoryID IN ({string.Join(",", items.Select(x => $"'{x?.Replace("'", "''")}'"))})";
                            break;
                    }
                }
            }

            sql += " ORDER BY ExpenseCategory.Name ASC";

            return await _dbOperations.QueryAsync<ExpenseCategory>(sql) ?? new List<ExpenseCategory>();
        }

        /// <summary>
        /// Returns the collection of <see cref="ExpensePaymentType"/> available to the application
        /// </summary>
        /// <returns>The collection of <see cref="ExpensePaymentType"/></returns>
        public async Task<List<ExpensePaymentType>> GetExpensePaymentTypesAsync()
        {
            return await QueryExpensePaymentTypesAsync();
        }

        /// <summary>
        /// Returns the single <see cref="ExpensePaymentType"/> by unique ID
        /// </summary>
        /// <param name="expensePaymentTypeID">The ID of the entity to search for</param>
        /// <returns>The <see cref="ExpensePaymentType"/> by corresponding ID</returns>
        public async Task<ExpensePaymentType> GetExpensePaymentTypeByIDAsync(string expensePaymentTypeID)
        {
            string predicate = string.Empty;
            // The ID is trimmed, and its single quotes are doubled. The column is trimmed too, so
            // stored IDs that have leading or trailing spaces still match.
            predicate = predicate + "trim(ExpensePaymentType.ID) = '" + expensePaymentTypeID?.Trim().Replace("'", "''") + "'";

            var results = await QueryExpensePaymentTypesAsync(predicate);
            return results?.FirstOrDefault();
        }

        /// <summary>
        /// Returns the collection of <see cref="ExpenseCategory"/> available to the application
        /// </summary>
        /// <returns>The collection of <see cref="ExpenseCategory"/></returns>
        public async Task<List<ExpenseCategory>> GetExpenseCategoriesAsync()
        {
            return await QueryExpenseCategoriesAsync(null, true);
        }

        /// <summary>
        /// Returns the single <see cref="ExpenseCategory"/> by unique ID
        /// </summary>
        /// <param name="expenseCategoryID">The ID of the entity to search for</param>
        /// <returns>The <see cref="ExpenseCategory"/> by corresponding ID</returns>
        public async Task<ExpenseCategory> GetExpenseCategoryByIDAsync(int expenseCategoryID)
        {
            string predicate = string.Empty;
            // The ID is an int, so it goes into the SQL without quotes or escaping. The role
            // filter still applies, so a category the role denies returns null.
            predicate += $"{nameof(ExpenseCategory)}.{nameof(ExpenseCategory.ExpenseCategoryID)} = {expenseCategoryID}";
            var results = await QueryExpenseCategoriesAsync(predicate, true);
            return results?.FirstOrDefault();
        }
        #endregion TransactionCategoryType

        #region Expense Save
        /// <summary>
        /// Validates and saves the expense <see cref="Timecard"/> together with its images
        /// </summary>
        /// <param name="expense">The expense <see cref="Timecard"/> to be saved</param>
        /// <param name="imageList">The images belonging to the expense</param>
        /// <returns>true or false based on the success of the save</returns>
        public async Task<bool> SaveExpenseAsync(Timecard expense, List<AzureTimecardImageModel> imageList = null)
        {
            var isSuccess = false;

            if (expense != null)
            {
                // A null expense, or one that fails validation, returns false without saving.
                var validationResult = await _expenseValidator.ValidateAsync(expense);
                if (validationResult.IsValid)
                {
                    // Only the TimecardImage of each model is passed on. The upload data in the
                    // model is not used here.
                    var tcImageList = imageList?.Select(a => a.TimecardImage).ToList();
                    isSuccess = await SaveExpenseTimecards(expense, tcImageList);
                }
            }

            return isSuccess;
        }

        /// <summary>
        ///  Validates and resubmits expenses
        /// </summary>
        /// <param name="expenseList">The expense timecards to resubmit</param>
        /// <param name="imageList">The images of each expense, keyed by record ID</param>
        /// <returns>true or false based on the success of the resubmit</returns>
        public async Task<bool> ResubmitExpense(List<Timecard> expenseList, Dictionary<Guid, List<TimecardImage>> imageList = null)
        {
            var isSuccess = expenseList.Count > 0;

            // isSuccess is true only when every expense passes validation and is resubmitted.
            // Expenses that fail validation are skipped, and the remaining ones are still tried.
            foreach (Timecard exp in expenseList)
            {
                var validationResult = await _expenseValidator.ValidateAsync(exp);
                if (validationResult.IsValid)
                {
                    List<TimecardImage> tcImages = null;
                    // TryGetValue leaves tcImages null when the record ID has no entry. A null
                    // image list is treated the same as an empty one further down.
                    imageList?.TryGetValue(exp.RecordID, out tcImages);
                    isSuccess &= await ResubmitExpenseTimecards(exp, tcImages);
                }
                else
                {
                    isSuccess = false;
                }
            }

            return isSuccess;
        }
        #endregion

        #region Timecard Images
        /// <summary>
        /// Gets the timecard images for the expense if there are any.
        /// </summary>
        /// <param name="timecardID">ID of the expense timecard</param>
        /// <returns>The list of <see cref="TimecardImage"/></returns>
        public async Task<List<TimecardImage>> GetTimecardImages(Guid timecardID)
        {
            return await _dbOperations.GetAsync<TimecardImage>(i => i.TimecardRecordID.Equals(timecardID) && i.IsDeleted == false);
        }

        /// <summary>
        /// Get number of timecard images for the expense.
        /// </summary>
        /// <param name="timecardID">Expense timecard id</param>
        /// <returns>count of <see cref="TimecardImage"/> </returns>
        public async Task<int> GetTimecardImageCount(Guid timecardID)
        {
            var lst = await GetTimecardImages(timecardID);
            // Deleted images are not counted.
            return lst.Count();
        }

        /// <summary>
        /// Gets the SAS object for the image storage.
        /// </summary>
        /// <returns>sas uri and token</returns> 
        public async Task<SasObject> GetSasObject()
        {
            return await _azureBlobStorageBusiness.GetSasUriObject();
        }

        /// <summary>
        /// Gets the stream of an image from the image storage.
        /// </summary>
        /// <param name="tcImageID">ID of the timecard image</param>
        /// <returns>The image stream</returns> 
        public Task<Stream> GetAzureImageStream(Guid tcImageID)
        {
            return _azureBlobStorageBusiness.GetImageStreamAsync(tcImageID);
        }
        #endregion

        #region Expense Images
        /// <summary>
        /// Method to save list of images to azure storage.
        /// </summary>
        /// <param name="imageModelList">List of <see cref="AzureTimecardImageModel"/> to upload.</param>
        /// <returns>The <see cref="MultiTransactionResult{T}"/> of the upload</returns>
        public async Task<MultiTransactionResult<TimecardImage>> SaveExpenseImagesToAzure(IEnumerable<AzureTimecardImageModel> imageModelList)
        {
            MultiTransactionResult<TimecardImage> result = await _azureBlobStorageBusiness.UploadImagesAsync(imageModelList);
            // Only the uploads that succeeded get a new status and URL. The failed ones are
            // returned in the result as they were.
            await UpdateTcImageStatus(result.SuccessResult);
            return result;
        }
        #endregion

        #region Expense Fetch
        /// <summary>
        /// Fetch a collection of expense <see cref="Timecard"/> from the local storage
        /// </summary>
        /// <returns>A collection of expense <see cref="Timecard"/></returns>
        public async Task<List<Timecard>> GetExpensesAsync()
        {
            // Every public fetch, delete and submit checks access first. It throws
            // ForbiddenOperationException rather than returning false.
            if (!await HasExpenseAccess())
            {
                throw new ForbiddenOperationException();
            }
            return await _timecardsBusiness.GetExpenseTimecardsAsync();
        }
        #endregion Expense Fetch

        #region Expense Delete
        /// <summary>
        /// Delete collection of expense <see cref="Timecard"/> based on incoming ID list
        /// </summary>
        /// <param name="expenseIDList">The list of unique expense ID's to delete</param>
        /// <returns>true or false based on the success of the delete</returns>
        public async Task<bool> DeleteExpenseByIDListAsync(List<string> expenseIDList)
        {
            if (!await HasExpenseAccess())
            {
                throw new ForbiddenOperationException();
            }

            return await _timecardsBusiness.DeleteExpenseTimecards(expenseIDList, submitted: false);
        }

        /// <summary>
        /// Delete collection of expense approvals and mark their images as deleted based on incoming ID list
        /// </summary>
        /// <param name="expenseIDList">The list of unique expense ID's to delete</param>
        /// <returns>true or false based on the success of the delete</returns>
        public async Task<bool> DeleteExpenseApprovalByIDListAsync(List<string> expenseIDList)
        {
            if (!await HasExpenseAccess())
            {
                throw new ForbiddenOperationException();
            }

            bool isSuccessful = false;
            // Images are marked deleted only after the approvals delete succeeds. The result is
            // true only when the save reports as many rows as there were images to mark.
            if (await _approvalsBusiness.DeleteApprovalsAsync(expenseIDList, submitted: false))
            {
                var imagesToDelete = await _timecardsBusiness.SetTimecardImagesAsDeleted(expenseIDList, false);
                if ((await _dbOperations.SaveAsync(imagesToDelete)).Count == imagesToDelete.Count)
                {
                    isSuccessful = true;
                }
            }
            return isSuccessful;
        }
        #endregion Expense Delete

        #region Expense Submit
        /// <summary>
        /// Method to submit list of expense timecards
        /// </summary>
        /// <param name="ids">ids of expense list</param>
        /// <returns><see cref="MultiTransactionResult{T}"/></returns>
        public async Task<MultiTransactionResult<Timecard>> SubmitExpenseTimecardsAsync(List<string> ids)
        {
            if (!await HasExpenseAccess())
            {
                throw new ForbiddenOperationException();
            }

            return await _timecardsBusiness.SubmitExpenseTimecards(ids);
        }

        /// <summary>
        /// Submits all expense timecards that have not been submitted
        /// </summary>
        /// <returns>The <see cref="MultiTransactionResult{T}"/></returns>
        public async Task<MultiTransactionResult<Timecard>> SubmitAllExpenseTimecardsAsync()
        {
            if (!await HasExpenseAccess())
            {
                throw new ForbiddenOperationException();
            }

            // _user is loaded once and then kept for the life of this instance. It is read from
            // the local database using the auth model's user ID and access token.
            if (_user == null)
            {
                await SetUser();
            }
            // The user filter depends on _user being set. If GetUserInfo returned null, this line
            // throws.
            var records = await _dbOperations.GetAsync<Timecard>(o => o.CompanyRowID == _user.CompanyRowID
                && o.ClientNo == _user.ClientID
                && o.UserNo == _user.UserName
                && o.IsDeleted == false
                && o.IsSubmitted == false
                && o.TimecardType == (byte)TimecardType.Expense
                && o.IsApproval == false);
            // Only records with both times set to a real date, or with neither time set, are
            // submitted. A record with just one of StartTime or StopTime set, or with a time equal
            // to DateTime.MinValue, is left out.
            var timecards = records.Where(x => ((x.StartTime != null || x.StopTime != null)
                && ((x.StartTime > DateTime.MinValue && x.StopTime > DateTime.MinValue)))
                || (x.StartTime == null && x.StopTime == null)).ToList();

            var result = new MultiTransactionResult<Timecard>();
            // When nothing qualifies, an empty success list is returned, and the timecards
            // business is never called.
            if (!timecards.Any())
            {
                result.SuccessResult = new List<Timecard>();
            }
            else
            {
                result = await _timecardsBusiness.SubmitExpenseTimecards(new List<string>(timecards.Select(m => m.ID)));
            }
            return result;
        }
        #endregion Expense Submit

        #region Private Methods
        private async Task<bool> SaveExpenseTimecards(Timecard expense, List<TimecardImage> images)
        {
            var tcImagesToUpdate = new List<TimecardImage>();
            // When there are no images, the expense is still saved, with an empty image list.
            // Images that fail validation make the whole save return false, and nothing is saved.
            if (!images.IsNullOrEmpty())
            {
                var validatedImages = await ValidateTimecardImages(images);
                if (validatedImages.ResultStatus == TransactionResultStatus.Success)
                {
                    tcImagesToUpdate = validatedImages.SuccessResult;
                }
                else
                {
                    return false;
                }
            }

            return await _timecardsBusiness.SaveExpenseTimecardsAsync(expense, true, tcImagesToUpdate);
        }

        private async Task<bool> ResubmitExpenseTimecards(Timecard expense, List<TimecardImage> images)
        {
            var tcImagesToUpdate = new List<TimecardImage>();
            // When there are no images, the expense is still resubmitted, with an empty image
            // list. Images that fail validation make the resubmit return false.
            if (!images.IsNullOrEmpty())
            {
                var validatedImages = await ValidateTimecardImages(images);
                if (validatedImages.ResultStatus == TransactionResultStatus.Success)
                {
                    tcImagesToUpdate = validatedImages.SuccessResult;
                }
                else
                {
                    return false;
                }
            }

            return await _approvalsBusiness.ResubmitExpense(expense, tcImagesToUpdate);
        }

        private async Task UpdateTcImageStatus(List<TimecardImage> tcImages)
        {
            string imageBaseUrl = await _azureBlobStorageBusiness.GetImageBaseUrl();

            // Update TcImage records and post them to DB.
            foreach (TimecardImage tcImage in tcImages)
            {
                tcImage.Status = (byte)TimecardImageStatus.Server;
                // Every image gets the same base URL, not a per-image URL. A null base URL is
                // stored as an empty string.
                tcImage.ImageUrl = imageBaseUrl ?? "";
            }
            await _dbOperations.SaveAsync(tcImages);
        }

        private async Task<MultiTransactionResult<TimecardImage>> ValidateTimecardImages(List<TimecardImage> tcImageList)
        {
            if (!await HasExpenseAccess())
            {
                throw new ForbiddenOperationException();
            }

            var result = new MultiTransactionResult<TimecardImage>();

            if (_user == null)
            {
                await SetUser();
            }
            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(tcImageList, _user);
            // The user and sync fields are stamped onto the images before validation, so the
            // validator sees them already filled.
            var singleValidationResult = Validators.FLValidator.ValidateTimecardImages(tcImageList);
            if (singleValidationResult.InvalidRecords.Any())
            {
                result.ErrorResult.InvalidObjects.AddRange(singleValidationResult.InvalidRecords);
            }
            // Valid records are collected even when some records are invalid. Callers check
            // ResultStatus to decide whether to use them.
            result.SuccessResult.AddRange(singleValidationResult.ValidRecords);

            return result;
        }

        private async Task DeleteFromAzure(IEnumerable<Guid> imageIDs)
        {
            await _azureBlobStorageBusiness.DeleteImagesAsync(imageIDs);
        }

        private async Task<bool> HasExpenseAccess()
        {
            var settings = await _settingsBusiness.GetRoleSettingsAsync();
            // Missing role settings count as no expense access.
            return settings?.IsExpenseTrackingEnabled ?? false;
        }

        private async Task SetUser()
        {
            _user = await new ServicesBusiness(_dbOperations).GetUserInfo(_authModel.UserID, _authModel.AccessToken);
        }
        #endregion Private Methods
    }
}
