/*
 * Contract for expenses, which are carried as Timecard objects: payment type and category lookups,
 * saving an expense with optional image models, uploading images to Azure, submitting selected or
 * all expense timecards, resubmitting, reading images and image streams, deleting expenses and
 * expense approvals, and fetching a SasObject.
 */
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IExpenseBusiness
    {
        Task<List<ExpensePaymentType>> GetExpensePaymentTypesAsync();
        Task<ExpensePaymentType> GetExpensePaymentTypeByIDAsync(string expensePaymentTypeID);
        Task<List<ExpenseCategory>> GetExpenseCategoriesAsync();
        Task<ExpenseCategory> GetExpenseCategoryByIDAsync(int expenseCategoryID);
        /// <summary>
        /// imageList is optional and defaults to null, so an expense can be saved without images.
        /// </summary>
        Task<bool> SaveExpenseAsync(Timecard expense, List<AzureTimecardImageModel> imageList = null);
        Task<MultiTransactionResult<TimecardImage>> SaveExpenseImagesToAzure(IEnumerable<AzureTimecardImageModel> imageModelList);
        Task<MultiTransactionResult<Timecard>> SubmitExpenseTimecardsAsync(List<string> ids);
        Task<MultiTransactionResult<Timecard>> SubmitAllExpenseTimecardsAsync();
        /// <summary>
        /// The optional image map is keyed by Guid and defaults to null.
        /// </summary>
        Task<bool> ResubmitExpense(List<Timecard> expenseList, Dictionary<Guid, List<TimecardImage>> imageList = null);
        Task<List<Timecard>> GetExpensesAsync();
        Task<List<TimecardImage>> GetTimecardImages(Guid timecardID);
        Task<int> GetTimecardImageCount(Guid timecardID);
        /// <summary>
        /// Takes a timecard image ID, not the timecard ID used by the two methods above.
        /// </summary>
        Task<Stream> GetAzureImageStream(Guid tcImageID);
        Task<bool> DeleteExpenseByIDListAsync(List<string> expenseIDList);
        Task<bool> DeleteExpenseApprovalByIDListAsync(List<string> expenseIDList);
        void SetAuthModel(AuthModel authModel);
        Task<SasObject> GetSasObject();
    }
}
