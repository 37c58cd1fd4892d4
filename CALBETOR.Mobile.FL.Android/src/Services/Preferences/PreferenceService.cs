/*
 * Stores the selected API environment and the authentication tokens in the app's default shared
 * preferences, one key per field, with key names read from string resources. Writes use an editor
 * committed with Apply, and deletes remove the same keys. Reads rebuild the model, using 0 or null
 * for keys never written. The auth model's expiry and generation time are kept as strings and
 * parsed back, and IsRefreshTokenExpired is built on GetAuthModel. MockPreferenceService
 * implements the same interface without storage, returning empty models and never reporting
 * expiry.
 */
using System;
using Android.App;
using Android.Content;
using Android.Preferences;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;

namespace CALBETOR.Mobile.FL.Android.Services.Preferences
{
	public class MockPreferenceService : IPreferenceService
	{
		public void DeleteApiEnvironment()
		{
			
		}

		public void DeleteAuthModel()
		{
			
		}

		public ApiEnvironmentViewModel GetApiEnvironment()
		{
			return new ApiEnvironmentViewModel();
		}

		public AuthModel GetAuthModel()
		{
			return new AuthModel();
		}

		public void SetApiEnvironment(ApiEnvironmentViewModel apiEnvironment)
		{
			
		}

		public void SetAuthModel(AuthModel authModel)
		{
			
		}

		/// <summary>
		/// Constant false, so callers of this implementation never see the refresh token as
		/// expired.
		/// </summary>
		public bool IsRefreshTokenExpired()
		{
			return false;
		}
	}

	public class PreferenceService : IPreferenceService
	{
		/// <summary>
		/// Rebuilds the view model from preferences. A key never written gives ID 0 and null
		/// strings, so a fresh install gets an object with empty fields rather than null.
		/// </summary>
		public ApiEnvironmentViewModel GetApiEnvironment()
		{
			var apiEnvironment = new ApiEnvironmentViewModel();

			// Application.Context lets every method here run without a context from the caller.
			Context context = Application.Context;

			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);

			apiEnvironment.ID = prefs.GetInt(context.GetString(Resource.String.iq_handheld_pref_api_environment_ID), 0);
			apiEnvironment.Title = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_api_environment_title), null);
			apiEnvironment.AuthApi = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_api_environment_auth_api), null);
			apiEnvironment.FieldLogApi = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_api), null);
			apiEnvironment.FieldLogWeb = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_web), null);
			apiEnvironment.FieldLogHelpApi = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_help_api), null);

			return apiEnvironment;
		}

		/// <summary>
		/// Writes each field under its resource-named key. A null environment still calls Apply
		/// with an empty edit, so nothing changes and stored values remain.
		/// </summary>
		public void SetApiEnvironment(ApiEnvironmentViewModel apiEnvironment)
		{
			Context context = Application.Context;

			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefs.Edit();

			if (apiEnvironment != null)
			{
				editor.PutInt(context.GetString(Resource.String.iq_handheld_pref_api_environment_ID), apiEnvironment.ID);
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_api_environment_title), apiEnvironment.Title);

				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_api_environment_auth_api), apiEnvironment.AuthApi);
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_api), apiEnvironment.FieldLogApi);
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_web), apiEnvironment.FieldLogWeb);
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_help_api), apiEnvironment.FieldLogHelpApi);
			}

			// Apply updates the in-memory preferences at once and writes to disk in the
			// background, so a following Get already sees the new values.
			editor.Apply();
		}

		/// <summary>
		/// Removes the six keys that GetApiEnvironment reads, so the next read returns ID 0 and
		/// null strings.
		/// </summary>
		public void DeleteApiEnvironment()
		{
			Context context = Application.Context;

			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefs.Edit();

			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_api_environment_ID));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_api_environment_title));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_api_environment_auth_api));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_api));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_web));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_api_environment_fieldLog_help_api));

			editor.Apply();
		}

		/// <summary>
		/// Saves the token fields under their keys, turning ExpiresIn and TokenGeneratedTime into
		/// text with ToString; GetAuthModel parses them back. A null model leaves the stored values
		/// unchanged.
		/// </summary>
		public void SetAuthModel(AuthModel authModel)
		{
			Context context = Application.Context;

			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefs.Edit();

			if (authModel != null)
			{
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_auth_model_access_token), authModel.AccessToken);
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_auth_model_refresh_token), authModel.RefreshToken);
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_auth_model_expires_in), authModel.ExpiresIn.ToString());
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_auth_model_token_type), authModel.TokenType);
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_auth_model_token_generated_time), authModel.TokenGeneratedTime.ToString());
				editor.PutString(context.GetString(Resource.String.iq_handheld_pref_auth_model_userId), authModel.UserID);
			}

			editor.Apply();
		}        

		/// <summary>
		/// Returns a new model on every call, never null. Strings never stored stay null.
		/// </summary>
		public AuthModel GetAuthModel()
		{
			var authModel = new AuthModel();

			Context context = Application.Context;

			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);

			authModel.AccessToken = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_auth_model_access_token), null);
			authModel.RefreshToken = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_auth_model_refresh_token), null);
			authModel.TokenType = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_auth_model_token_type), null);
			authModel.UserID = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_auth_model_userId), null);

			var expiresString = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_auth_model_expires_in), null);
			// A missing or non-numeric value leaves ExpiresIn as the new AuthModel set it.
			if (Int64.TryParse(expiresString, out Int64 expires))
			{
				authModel.ExpiresIn = expires;
			}

			var tokenGeneratedTimeString = prefs.GetString(context.GetString(Resource.String.iq_handheld_pref_auth_model_token_generated_time), null);
			// A missing or unparsable time leaves TokenGeneratedTime as constructed. If that is
			// DateTime.MinValue, IsRefreshTokenExpired reports the token as not expired.
			if(DateTime.TryParse(tokenGeneratedTimeString, out DateTime tokenGeneratedTime))
			{
				authModel.TokenGeneratedTime = tokenGeneratedTime;
			}
				
			return authModel;
		}

		/// <summary>
		/// Clears the six token keys, after which GetAuthModel returns a model with null strings.
		/// </summary>
		public void DeleteAuthModel()
		{
			Context context = Application.Context;

			var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefs.Edit();

			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_auth_model_access_token));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_auth_model_refresh_token));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_auth_model_expires_in));			
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_auth_model_token_type));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_auth_model_token_generated_time));
			editor.Remove(context.GetString(Resource.String.iq_handheld_pref_auth_model_userId));
			editor.Apply();
		}

		/// <summary>
		/// Counts the refresh token as expired once local time passes 29 days after the stored
		/// generation time. Example: a token generated on day 1 at 10:00 counts as expired just
		/// after 10:00 on day 30. With no stored or parsable time the result is false.
		/// </summary>
		public bool IsRefreshTokenExpired()
		{
			AuthModel authModel = GetAuthModel();
			// GetAuthModel never returns null, so only the MinValue test decides whether the date
			// check runs.
			if(authModel != null && authModel.TokenGeneratedTime != DateTime.MinValue)
			{
				DateTime generatedTimestamp = authModel.TokenGeneratedTime;
				DateTime expiryDate = generatedTimestamp.AddDays(29);

				if (DateTime.Now > expiryDate)
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
