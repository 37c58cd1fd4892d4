/*
 * Declares two contracts. The first covers timecard storage: listing, clocked-in lookup, lookup by
 * id, clock-out, save, submit and delete. The second covers timecard signatures: the signature
 * method, queues of employees awaiting signature, pay periods for one employee, and submitting a
 * signed timecard.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.TimeCard
{
    public interface ITimeCardService : IBusinessService
    {
        Task<List<Timecard>> GetTimeCardsAsync();
        /// <summary>
        /// Returns JobTimecard items rather than Timecard, so clocked-in results are a different
        /// type from the one the other calls here use.
        /// </summary>
        Task<List<JobTimecard>> GetClockedInTimeCardsAsync();
        Task<CrossPlatform.Library.DomainModel.CloudStorage.Timecard> GetTimeCardByIdAsync(string timeCardId);
        /// <summary>
        /// One clockOutTime is supplied for the whole list of timecards passed in.
        /// </summary>
        Task<bool> ClockOutTimeCardsAsync(List<CrossPlatform.Library.DomainModel.CloudStorage.Timecard> timeCards, DateTime clockOutTime);
        /// <summary>
        /// Unlike the other save methods, this one also takes an isClockIn flag next to the
        /// recently-used flag.
        /// </summary>
        Task<bool> SaveTimeCardsAsync(List<CrossPlatform.Library.DomainModel.CloudStorage.Timecard> timeCards, bool saveRecentlyUsedMaintenanceItems, bool isClockIn);
        Task<bool> SubmitTimeCardsAsync(List<CrossPlatform.Library.DomainModel.CloudStorage.Timecard> timeCards);
        Task<bool> SubmitAllTimeCardsAsync();
        Task<bool> DeleteTimeCard(CrossPlatform.Library.DomainModel.CloudStorage.Timecard timeCard);
    }

    public interface ITimecardSignatureService : IBusinessService
    {
        Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.SignatureMethod> GetSignatureMedthodAsync();
        /// <summary>
        /// The int sets how many weeks of signature queues to fetch.
        /// </summary>
        Task<List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature.EmployeeQueue>> GetTimecardSignaturesListAsync(int weeks);
        Task<bool> SubmitSignatureAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.SignedTimecard signedTimcards);
        /// <summary>
        /// Takes a week count and one employee number, and returns that employee's pay periods.
        /// </summary>
        Task<List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature.PayPeriod>> GetEmployeePayPeriodListAsync(int numberOfWeeks, string employeeNo);
    }
}
