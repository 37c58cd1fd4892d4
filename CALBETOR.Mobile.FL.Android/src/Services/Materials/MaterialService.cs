/*
 * Wraps a lazily created MaterialBusiness so that material records can be saved, read, deleted and
 * submitted without exceptions reaching the caller. InitializeAsync must run before any other
 * call: SetAuthModel does nothing until then, and Terminate drops the instance so that the next
 * InitializeAsync builds a new one. Each IMaterialService method catches every exception and logs
 * it through ILogService, with a localized message and a "MaterialService.Method" location. It
 * then returns a fallback instead: false, an empty list or a blank MaterialHeader. A call made
 * before initialization fails on the null business object and ends in that same catch.
 */
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Materials
{
	public class MaterialService : IMaterialService, IBusinessService
	{
		#region Private Properties

		/// <summary>
		/// Null until InitializeAsync completes, and null again after Terminate.
		/// </summary>
		private MaterialBusiness _materialBusiness;
		private ILogService _logService;

		#endregion

		#region Constructor

		public MaterialService(ILogService logService)
		{
			_logService = logService;
		}

		#endregion

		#region Business Service Interface

		public async Task InitializeAsync(DBOperations dBOperations)
		{
			// Repeated calls keep the first instance, even when a different DBOperations is
			// passed.
			if (_materialBusiness == null)
			{
				_materialBusiness = await MaterialBusiness.Factory(dBOperations);
			}
		}

		public void SetAuthModel(AuthModel authModel)
		{
			// An auth model given before initialization is dropped, not stored for later, so this
			// must follow InitializeAsync.
			if (_materialBusiness != null)
			{
				_materialBusiness.SetAuthModel(authModel);
			}
		}

		public void Terminate()
		{
			_materialBusiness = null;
		}

		#endregion

		#region IMaterialService

		public async Task<bool> SaveMaterialAsync(MaterialHeader material, bool saveRecentlyUsedMaintenanceItems)
		{
			bool isSuccessful = false;
			try
			{
				var response = await _materialBusiness.SaveMaterialAsync(material, saveRecentlyUsedMaintenanceItems);
				// Any status other than Success is a soft failure, logged with the response so the
				// reason can be traced.
				if (response.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
				{
					isSuccessful = true;
				}
				else
				{
					// The warning carries the whole response, while the error path below logs the
					// input material and flag instead.
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_save_material_error), nameof(MaterialService) + "." + nameof(SaveMaterialAsync), null, response);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_save_material_error), nameof(MaterialService) + "." + nameof(SaveMaterialAsync), ex, material, saveRecentlyUsedMaintenanceItems);
			}
			return isSuccessful;
		}

		public async Task<List<MaterialHeader>> GetMaterialsAsync()
		{
			// The empty list is only the exception fallback; whatever the business layer returns,
			// including null, is passed through.
			List<MaterialHeader> materials = new List<MaterialHeader>();
			try
			{
				materials = await _materialBusiness.GetMaterialListAsync();
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_materialList_error), nameof(MaterialService) + "." + nameof(GetMaterialsAsync), ex);
			}
			return materials;
		}

		public async Task<MaterialHeader> GetMaterialByIdAsync(string materialId)
		{
			// On failure the caller gets a blank MaterialHeader rather than null.
			MaterialHeader material = new MaterialHeader();
			try
			{
				material = await _materialBusiness.GetMaterialById(materialId);
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_material_error), nameof(MaterialService) + "." + nameof(GetMaterialByIdAsync), ex, materialId);
			}
			return material;
		}

		public async Task<bool> DeleteMaterialAsync(MaterialHeader material)
		{
			bool isSuccessful = false;
			try
			{
				// Deletion goes through the header-ID API with a one-element list, and the
				// record's IsSubmitted flag is passed along with it. A null material throws here
				// and is logged as an error.
				var result = await _materialBusiness.DeleteMaterialRecordsByHeaderID(new List<string>() { material.ID }, material.IsSubmitted);

				if (result)
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_deletematerial_error), nameof(MaterialService) + "." + nameof(DeleteMaterialAsync), null, material);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_deletematerial_error), nameof(MaterialService) + "." + nameof(DeleteMaterialAsync), ex, material);
			}
			return isSuccessful;
		}

		public async Task<bool> SubmitMaterialsAsync(List<MaterialHeader> materials)
		{
			bool isSuccessful = false;
			try
			{
				// Only the header IDs are sent; an empty list yields an empty ID list. Success
				// requires the response to equal true.
				var response = await _materialBusiness.SubmitMaterialByHeaderIDs(materials.Select(x => x.ID).ToList());
				if (response.Equals(true))
				{
					isSuccessful = true;
				}
				else
				{
					// The entire submitted list is attached to the warning so that the affected
					// records can be identified.
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submitmaterials_error), nameof(MaterialService) + "." + nameof(SubmitMaterialsAsync), null, materials);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submitmaterials_error), nameof(MaterialService) + "." + nameof(SubmitMaterialsAsync), ex, materials);
			}
			return isSuccessful;
		}

		public async Task<bool> SubmitAllMaterialsAsync()
		{
			bool isSuccessful = false;
			try
			{
				// Submits every pending material without a selection, so the warning has no
				// payload to attach.
				var response = await _materialBusiness.SubmitAllMaterial();
				if (response.Equals(true))
				{
					isSuccessful = true;
				}
				else
				{
					await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submitallmaterials_error), nameof(MaterialService) + "." + nameof(SubmitAllMaterialsAsync), null);
				}
			}
			catch (Exception ex)
			{
				await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(Resource.String.mm_submitallmaterials_error), nameof(MaterialService) + "." + nameof(SubmitAllMaterialsAsync), ex);
			}
			return isSuccessful;
		}

		#endregion
	}
}
