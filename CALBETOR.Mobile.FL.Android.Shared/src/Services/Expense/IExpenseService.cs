/*
 * Contract for an expense service built on IBusinessService, where each expense is a Timecard
 * record. It looks up expense categories and payment types, and saves an expense together with
 * AzureTimecardImageModel images. It submits or deletes expenses by lists of string IDs, and reads
 * images by Guid, including an image stream and a SasObject.
 */
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Expense
{
    public interface IExpenseService : IBusinessService
    {
        Task<List<ExpenseCategory>> GetExpenseCategoriesAsync();
        /// <summary>
        /// Category IDs are int, but payment type IDs in the next lookup are strings.
        /// </summary>
        Task<ExpenseCategory> GetExpenseCategoryByIDAsync(int expenseCategoryID);
        Task<List<ExpensePaymentType>> GetExpensePaymentTypesAsync();
        Task<ExpensePaymentType> GetExpensePaymentTypeByIDAsync(string expensePaymentTypeID);
        Task<bool> SaveExpenseAsync(Timecard expense, List<AzureTimecardImageModel> imageList);
        Task<bool> SubmitExpensesAsync(List<string> ids);
        Task<bool> SubmitAllExpensesAsync();
        /// <summary>
        /// Resubmission takes images keyed by each expense's Guid, unlike the flat image list that
        /// SaveExpenseAsync takes.
        /// </summary>
        Task<bool> ResubmitExpenseAsync(List<Timecard> expenseList, Dictionary<Guid, List<TimecardImage>> imageList);
        Task<bool> UploadImagesToAzureAsync(List<AzureTimecardImageModel> imageList);
        Task<List<Timecard>> GetExpensesAsync();
        Task<List<TimecardImage>> GetTimecardImageListAsync(Guid expenseID);
        Task<int> GetTimecardImageCount(Guid expenseID);
        Task<SasObject> GetSasObjectAsync();
        Task<bool> DeleteExpensesByIdAsync(List<string> idList);
        Task<bool> DeleteExpenseApprovalByIDListAsync(List<string> idList);
        Task<Stream> GetAzureImageStreamByImageIDAsync(Guid imageId);
    }
}
