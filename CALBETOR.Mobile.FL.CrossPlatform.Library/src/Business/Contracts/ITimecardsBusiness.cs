/*
 * Declares reading, saving, deleting, clocking in and out, and submitting timecards, with separate
 * expense-timecard methods and approval lists. Save, clock-in and all three submit methods return
 * a MultiTransactionResult of Timecard. The expense save and the deletes return a bool, and
 * clock-out returns a list of Timecard.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface ITimecardsBusiness
    {
        Task<List<Timecard>> GetTimecardsAsync();
        Task<List<Timecard>> GetTimecardsListAsync();
        Task<Timecard> GetTimecardByIdAsync(string id);
        Task<List<Timecard>> GetExpenseTimecardsAsync();
        Task<int> GetTimecardsCountAsync();
        Task<int> GetExpenseCountAsync();
        /// <summary>
        /// includeRejections defaults to false, both here and on the expense approval list.
        /// </summary>
        Task<List<Timecard>> GetApprovalTimecardsAsync(bool includeRejections = false);
        Task<List<Timecard>> GetExpenseApprovalTimecardsAsync(bool includeRejections = false);
        /// <summary>
        /// Returns JobTimecard objects rather than Timecard.
        /// </summary>
        Task<List<JobTimecard>> GetAllClockedInTimecardsAsync();
        Task<List<JobTimecard>> GetAllClockedInTimecardsListAsync();
        Task<List<Timecard>> GetTimecardsByJobNoAsync(string jobNo);


        /// <summary>
        /// isClockIn has no default, while skipValidation defaults to false.
        /// </summary>
        Task<MultiTransactionResult<Timecard>> SaveTimecards(List<Timecard> timecardList, bool saveRecentlyUsedMaintenanceItems, bool isClockIn, bool skipValidation = false);
        /// <summary>
        /// Saves one expense rather than a list, with an optional image list that defaults to null.
        /// </summary>
        Task<bool> SaveExpenseTimecardsAsync(Timecard expense, bool saveRecentlyUsedMaintenanceItems, List<TimecardImage> imageList = null);
        Task<bool> DeleteTimecards(List<string> recordIds, bool submitted);
        Task<bool> DeleteExpenseTimecards(List<string> recordIds, bool submitted);
        /// <summary>
        /// Takes the same ids and submitted flag as the deletes, but returns a TimecardImage list
        /// instead of a bool.
        /// </summary>
        Task<List<TimecardImage>> SetTimecardImagesAsDeleted(List<string> recordIds, bool submitted);

        Task<MultiTransactionResult<Timecard>> ClockInTimecardsAsync(IEnumerable<Timecard> timecardsToClockIn, bool saveRecentlyUsedMaintenanceItems);
        /// <summary>
        /// Takes one clock-out DateTime alongside the whole sequence of timecards.
        /// </summary>
        Task<List<Timecard>> ClockOutTimecardsAsync(IEnumerable<Timecard> timecardsToClockOut, System.DateTime clockOutTime);

        Task<MultiTransactionResult<Timecard>> SubmitTimecards(List<string> ids);
        Task<MultiTransactionResult<Timecard>> SubmitExpenseTimecards(List<string> ids);
        Task<MultiTransactionResult<Timecard>> SubmitAllTimecards();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}
