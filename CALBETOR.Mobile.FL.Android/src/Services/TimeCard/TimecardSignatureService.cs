/*
 * Android wrapper over the signature business layer that turns its failures into logged errors and
 * default results. InitializeAsync must run first, since it builds the business object that every
 * other call uses. SetAuthModel only takes effect after that, and Terminate drops the object so a
 * later InitializeAsync builds a fresh one. Errors never propagate from the query and submit
 * methods: they are logged and turned into NoEmployeesFound, an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library;

namespace CALBETOR.Mobile.FL.Android.Services.TimeCard
{
    internal class TimecardSignatureService : ITimecardSignatureService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync runs and again after Terminate.
        /// </summary>
        private ISignatureBusiness _signatureBusiness;
        private ILogService _logService;

        public TimecardSignatureService(ILogService logService)
        {
            _logService = logService;
        }

        public async Task InitializeAsync (CALBETOR.Mobile.CrossPlatform.Common.Business.DBOperations dBOperations)
        {
            // Repeated initialization keeps the existing instance and ignores the new
            // DBOperations.
            if (_signatureBusiness == null)
            {
                _signatureBusiness = await SignatureBusiness.Factory(dBOperations);
            }
        }

        public void SetAuthModel(AuthModel authModel)
        {
            // Called before InitializeAsync, the auth model is dropped without notice and is not
            // applied later.
            if(_signatureBusiness != null)
            {
                _signatureBusiness.SetAuthModel(authModel);
            }
        }

        public async Task<SignatureMethod> GetSignatureMedthodAsync()
        {
            // Any failure, including use before initialization, is logged and reported as
            // NoEmployeesFound rather than thrown.
            var signatureMethod = SignatureMethod.NoEmployeesFound;
            try
            {
                signatureMethod = await _signatureBusiness.GetSignatureMethod();
            }
            catch(Exception ex)
            {
                await _logService.LogErrorAsync("Get Signature Method Failed", this.GetType().Name + "." + nameof(GetSignatureMedthodAsync), ex);
            }
            return signatureMethod;
        }

        public async Task<List<EmployeeQueue>> GetTimecardSignaturesListAsync(int weeks)
        {
            // Stays an empty list if the call throws, but becomes null if the business layer
            // returns null, so callers must handle both.
            var employeQueueList = new List<EmployeeQueue>();
            try
            {
                var result = await _signatureBusiness.GetSignaturesQueue(weeks);
                employeQueueList = result == null ? null : result.ToList();
            }

            catch (Exception ex)
            {
                await _logService.LogErrorAsync("GetTimecardSignaturesListAsync Failed", this.GetType().Name + "." + nameof(GetTimecardSignaturesListAsync), ex);
            }
            return employeQueueList;
        }

        public async Task<List<PayPeriod>> GetEmployeePayPeriodListAsync(int numberOfWeeks, string employeeNo)
        {
            var result = await GetTimecardSignaturesListAsync(numberOfWeeks);

            // Picks the first queue entry whose EmployeeNo is exactly equal (case-sensitive) and
            // falls back to an empty list when the queue is null, the employee is absent or has no
            // pay periods.
            return result?.FirstOrDefault(x => x.Employee.EmployeeNo == employeeNo)?.PayPeriods?.ToList() ?? new List<PayPeriod>();
        }

        public async Task<bool> SubmitSignatureAsync(SignedTimecard signedTimcards)
        {
            var isSuccessful = false;
            try
            {
                var result = await _signatureBusiness.SubmitSignatures(signedTimcards);
                // A false result is logged as a warning and an exception as an error; both make
                // the method return false.
                if (result.Equals(true))
                {
                    isSuccessful = true;
                }
                else
                {
                   await _logService.LogWarningAsync("Submit Signature Failed", this.GetType().Name + "." + nameof(SubmitSignatureAsync));
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync("Submit Signature Failed", this.GetType().Name + "." + nameof(SubmitSignatureAsync), ex);
            }
            return isSuccessful;
        }

        public void Terminate()
        {
            // Only clears the reference, so a later call needs InitializeAsync first.
            _signatureBusiness = null;
        }
    }
}
