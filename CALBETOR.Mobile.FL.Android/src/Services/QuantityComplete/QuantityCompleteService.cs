/*
 * Adapts the cross-platform quantity-complete business layer to the Android app. Its exceptions
 * and failed results become logged errors or warnings, and callers get plain values back.
 * InitializeAsync must run first to build the business object from the given database operations.
 * Before that, or after Terminate clears it, every data call fails inside its try block, is logged
 * and returns the fallback value. Reads fall back to an empty list or a new empty object, and
 * writes return true only on success.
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

namespace CALBETOR.Mobile.FL.Android.Services.QuantityComplete
{
	public class QuantityCompleteService : IQuantityCompleteService, IBusinessService
	{
		/// <summary>
		/// Set by InitializeAsync and cleared by Terminate, so it cannot be readonly and is null
		/// outside that window.
		/// </summary>
		private IQuantityCompleteBusiness _quantityCompleteBusiness;
		private readonly ILogService _logService;		

		public QuantityCompleteService(ILogService logService)
		{
			_logService = logService;
		}

		/// <summary>
		/// Creates the business object only once. Later calls keep the existing object and ignore
		/// the new dBOperations until Terminate clears it.
		/// </summary>
		public async Task InitializeAsync(DBOperations dBOperations)
		{
			if (_quantityCompleteBusiness == null)
			{
				_quantityCompleteBusiness = await CrossPlatform.Library.Business.QuantityCompleteBusiness.Factory(dBOperations);
			}
		}

		/// <summary>
		/// Does nothing before InitializeAsync or after Terminate, so credentials must be passed
		/// again after each initialization.
		/// </summary>
		public void SetAuthModel(AuthModel authModel)
		{
			if (_quantityCompleteBusiness != null)
			{
				_quantityCompleteBusiness.SetAuthModel(authModel);
			}
		}

		public void Terminate()
		{
			_quantityCompleteBusiness = null;
		}

		/// <summary>
		/// On an exception, logs the error and returns an empty list, so an error looks like having
		/// no records. Otherwise whatever the business layer returns is passed through as is.
		/// </summary>
		public async Task<List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete>> GetQuantityCompleteAsync()
		{
			var quantityComplete = new List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete>();
			try
			{
				quantityComplete = await _quantityCompleteBusiness.GetQuantityCompleteListAsync();
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.error_message_quantity_complete), "QuantityCompleteService.GetQuantityCompleteAsync", ex);
			}

			return quantityComplete;
		}

		/// <summary>
		/// On failure, returns a newly constructed, empty object rather than null, and logs the ID
		/// that was asked for.
		/// </summary>
		public async Task<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> GetQuantityCompleteByIdAsync(string quantityCompleteId)
		{

			var quantityComplete = new CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete();
			try
			{
				quantityComplete = await _quantityCompleteBusiness.GetQuantityCompleteByIdAsync(quantityCompleteId);
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.error_message_quantity_complete), "QuantityCompleteService.GetQuantityCompleteByIdAsync", ex, quantityCompleteId);
			}

			return quantityComplete;

		}

		/// <summary>
		/// True only when the business layer reports Success. Any other status is logged as a
		/// warning together with the whole result, and an exception is logged as an error with both
		/// inputs.
		/// </summary>
		public async Task<bool> SaveQuantityCompleteAsync(List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> quantityComplete, bool saveRecentlyUsedMaintenanceItems)
		{
			bool isSuccessful = false;

			try
			{
				var result = await _quantityCompleteBusiness.SaveQuantityComplete(quantityComplete, saveRecentlyUsedMaintenanceItems);

				if (result.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_add), "QuantityCompleteService.SaveQuantityCompleteAsync", null, result);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_add), "QuantityCompleteService.SaveQuantityCompleteAsync", ex, quantityComplete, saveRecentlyUsedMaintenanceItems);
			}
			return isSuccessful;
		}

		/// <summary>
		/// Deletes by the single item's ID and passes its IsSubmitted flag along. A false result is
		/// logged as a warning. A null item throws inside the try and is logged as an error,
		/// returning false.
		/// </summary>
		public async Task<bool> DeleteQuantityCompleteAsync(CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete quantityComplete)
		{
			bool isSuccessful = false;

			try
			{
				var result = await _quantityCompleteBusiness.DeleteQuantityComplete(new List<string> { quantityComplete.ID }, quantityComplete.IsSubmitted);

				if (result == true)
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_delete), "QuantityCompleteService.DeleteQuantityCompleteAsync", null, quantityComplete);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_delete), "QuantityCompleteService.DeleteQuantityCompleteAsync", ex, quantityComplete);
			}
			return isSuccessful;
		}

		/// <summary>
		/// Sends only the IDs of the given items. A null list throws inside the try and returns
		/// false after logging, while an empty list is passed on as an empty ID list.
		/// </summary>
		public async Task<bool> SubmitQuantityCompleteAsync(List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> quantityComplete)
		{
			bool isSuccessful = false;

			try
			{
				var result = await _quantityCompleteBusiness.SubmitQuantityComplete(quantityComplete.Select(x => x.ID).ToList());

				if (result == true)
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_submit), "QuantityCompleteService.SubmitQuantityCompleteAsync", null, quantityComplete);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_submit), "QuantityCompleteService.SubmitQuantityCompleteAsync", ex, quantityComplete);
			}
			return isSuccessful;
		}

		/// <summary>
		/// Submits everything the business layer holds, with no arguments. Its warning and error
		/// entries therefore carry no item data.
		/// </summary>
		public async Task<bool> SubmitAllQuantityCompleteAsync()
		{
			bool isSuccessful = false;

			try
			{
				var result = await _quantityCompleteBusiness.SubmitAllQuantityComplete();

				if (result == true)
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_submit_all), "QuantityCompleteService.SubmitAllQuantityCompleteAsync", null);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.warning_message_quantity_complete_submit_all), "QuantityCompleteService.SubmitAllQuantityCompleteAsync", ex);
			}
			return isSuccessful;
		}

	}
}
