/*
 * Adapts the cross-platform RFC business layer to Android, with the same lifecycle as the
 * quantity-complete service. InitializeAsync builds the business object once from database
 * operations, SetAuthModel forwards credentials only while that object exists, and Terminate drops
 * it. Each data call runs inside a try block and logs failures with a resource message and the
 * call's inputs. It then returns a fallback of an empty list, a new empty Rfc or false. Calls made
 * before initialization or after Terminate take that fallback path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Rfc = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Rfc;

namespace CALBETOR.Mobile.FL.Android.Services.RFCService
{
    public class RFCService : IRFCService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync and again after Terminate. Data calls made then throw inside
        /// their try blocks and return the fallback value.
        /// </summary>
        private IRFCsBusiness _rfcBusiness;
        private readonly ILogService _logService;
        public RFCService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// Builds the business object only when none exists. A repeated call keeps the first
        /// object, along with the database operations it was built from.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_rfcBusiness == null)
            {
                _rfcBusiness = await CrossPlatform.Library.Business.RFCsBusiness.Factory(dBOperations);
            }
        }

        /// <summary>
        /// Credentials sent before InitializeAsync are dropped rather than kept for later.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_rfcBusiness != null)
            {
                _rfcBusiness.SetAuthModel(authModel);
            }
        }

        public void Terminate()
        {
            _rfcBusiness = null;
        }

        /// <summary>
        /// Returns the business layer's list, or an empty list if it throws, so callers see no
        /// difference between a failure and having no RFCs.
        /// </summary>
        public async Task<List<Rfc>> GetRFCAsync()
        {
            var rfcs = new List<Rfc>();
            try
            {
                rfcs = await _rfcBusiness.GetRFCsListAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.error_message_rfc), "RFCService.GetRFCAsync", ex);
            }

            return rfcs;
        }

        /// <summary>
        /// A failed lookup returns a new, empty Rfc instead of null. The requested ID goes into the
        /// error log.
        /// </summary>
        public async Task<Rfc> GetRFCByIdAsync(string rfcId)
        {

            var rfc = new Rfc();
            try
            {
                rfc = await _rfcBusiness.GetRFCByIdAsync(rfcId);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.error_message_rfc), "RFCService.GetRFCByIdAsync", ex, rfcId);
            }

            return rfc;

        }


        /// <summary>
        /// Success means the business layer's result status is Success. Any other status logs a
        /// warning with the result object, and an exception logs an error with the list and the
        /// flag.
        /// </summary>
        public async Task<bool> SaveRFCAsync(List<Rfc> rfc, bool saveRecentlyUsedMaintenanceItems)
        {
            bool isSuccessful = false;

            try
            {
                var result = await _rfcBusiness.SaveRFCs(rfc, saveRecentlyUsedMaintenanceItems);

                // Only the Success status counts; every other status falls through to the warning
                // branch.
                if (result.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_add), "RFCService.SaveRFCAsync", null, result);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_add), "RFCService.SaveRFCAsync", ex, rfc, saveRecentlyUsedMaintenanceItems);
            }
            return isSuccessful;
        }

        /// <summary>
        /// Wraps the single Rfc's ID in a one-item list and passes its IsSubmitted flag to the
        /// business delete. It returns true only when that call returns true.
        /// </summary>
        public async Task<bool> DeleteRFCAsync(Rfc rfc)
        {
            bool isSuccessful = false;

            try
            {
                var result = await _rfcBusiness.DeleteRFCs(new List<string> { rfc.ID }, rfc.IsSubmitted);

                if (result == true)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_delete), "RFCService.DeleteRFCAsync", null, rfc);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_delete), "RFCService.DeleteRFCAsync", ex, rfc);
            }
            return isSuccessful;
        }


        /// <summary>
        /// Projects the RFCs to their IDs before submitting. A null list, or a null item in it,
        /// throws inside the try and is logged.
        /// </summary>
        public async Task<bool> SubmitRFCAsync(List<Rfc> rfc)
        {
            bool isSuccessful = false;

            try
            {
                var result = await _rfcBusiness.SubmitRFCs(rfc.Select(x => x.ID).ToList());

                if (result == true)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_submit), "RFCService.SubmitRFCAsync", null, rfc);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_submit), "RFCService.SubmitRFCAsync", ex, rfc);
            }
            return isSuccessful;
        }

        /// <summary>
        /// Asks the business layer to submit all RFCs and returns its boolean. A false result or an
        /// exception is logged with the message only.
        /// </summary>
        public async Task<bool> SubmitAllRFCAsync()
        {
            bool isSuccessful = false;

            try
            {
                var result = await _rfcBusiness.SubmitAllRFCs();

                if (result == true)
                {
                    isSuccessful = true;
                }
                else
                {
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_submit_all), "RFCService.SubmitAllRFCAsync", null);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_rfc_submit_all), "RFCService.SubmitAllRFCAsync", ex);
            }
            return isSuccessful;
        }

    }
}
