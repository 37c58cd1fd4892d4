using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Contracts;
using System.Threading;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library
{
	/// <summary>
	/// This is the cross-plat IApiService interface implementation using the HttpClient class. It's designed
	/// to access APIs that return JSON.
	/// </summary>
	public class FLAPIService : IApiService
	{
		/// <summary>
		/// Reassigned by each call to GetGeotaggingReportData and disposed when that call ends, so
		/// it never holds a usable client between calls.
		/// </summary>
		private HttpClient _client;
		private string _baseURI = AppConfigurationCommon.syncApiUrl;
		private AuthModel _authModel;
		private double _apiVersion = AppConfigurationCommon.API_VERSION;
		private User _userInfo;
		private Func<System.Threading.Tasks.Task> _generateNewToken;

		/// <summary>
		/// When baseURI is null or empty the configured sync API URL is kept; auth model and token
		/// callback are read once here from the shared configuration.
		/// </summary>
		public FLAPIService(User userInfo, string baseURI = null)
		{
			_authModel = AppConfigurationCommon.authModel;
			if (!string.IsNullOrEmpty(baseURI))
			{
				_baseURI = baseURI;
			}
			_generateNewToken = AppConfigurationCommon.generateNewToken;
			_userInfo = userInfo;
		}

		/// <summary>
		/// Gets the api http client.
		/// </summary>
		/// <returns>The http client.</returns>
		/// <param name="authModel">Auth model.</param>
		/// <param name="userInfo">User info.</param>
		/// <param name="baseURI">Base URI.</param>
		/// <param name="mode">Mode.</param> Defaults to Mediatype enum Json
		public static HttpClient GetHttpClient(AuthModel authModel = null, User userInfo = null, string baseURI = null, AppConfigurationCommon.MediaTypeModeEnum mode = AppConfigurationCommon.MediaTypeModeEnum.Json, DelegateCredentials delegateCredentials = null)
		{
			// The handler unzips gzip responses itself, which matches the gzip Accept-Encoding
			// header added below.
			var httpClientHandler = new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.GZip };

			var client = new HttpClient(httpClientHandler);
			// When baseURI is given it is used as is, without "/api/" appended; only the default
			// case adds it. A base address without a trailing slash drops its last segment when
			// relative routes are resolved.
			client.BaseAddress = new Uri(baseURI ?? AppConfigurationCommon.syncApiUrl + "/api/");
			client.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("gzip"));

			// You typically want to indicate to the API that you are wanting json
			// back as the results. So, add it to the request.
			switch (mode)
			{
				// Only one Accept type is sent; any mode not listed here sends no Accept header.
				case AppConfigurationCommon.MediaTypeModeEnum.Json:
					client.DefaultRequestHeaders.Accept.Add(
					new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
					break;
				case AppConfigurationCommon.MediaTypeModeEnum.Text:
					client.DefaultRequestHeaders.Accept.Add(
					new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));
					break;
				case AppConfigurationCommon.MediaTypeModeEnum.Html:
					client.DefaultRequestHeaders.Accept.Add(
					new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/html"));
					break;
				default:
					break;
			}

			// Now when Http connect to the restful API, WebApiConfig.cs in api solution may use the token to validate access.
			if (authModel != null)
			{
				// The token is read when the client is built, so a client created before a token
				// refresh keeps sending the old token.
				client.DefaultRequestHeaders.Add("Authorization", "Bearer " + authModel.AccessToken);
			}

			if (userInfo != null)
			{
				// The whole user object is serialized as JSON into a header, so its size counts
				// toward server header limits.
				client.DefaultRequestHeaders.Add("UserInfo", JsonConvert.SerializeObject(userInfo));
			}

			if (delegateCredentials != null)
			{
				client.DefaultRequestHeaders.Add("Delegate-Credentials", JsonConvert.SerializeObject(delegateCredentials));
			}

			return client;
		}

		/// <summary>
		/// Post a filter set and download the geolocation report.
		/// </summary>
		/// <param name="geolocationFilter"></param>
		/// <returns></returns>
		public async Task<HttpResponseMessage> GetGeotaggingReportData(string geolocationFilter)
		{
			// Relative route, resolved against the client's base address.
			var reportUrl = AppConfigurationFL.GeotaggingReportGetRoute;

			// The client and its handler are disposed when the method returns, but the returned
			// response stays readable by the caller.
			using (_client = GetHttpClient(_authModel, _userInfo))
			{
				HttpResponseMessage response = await _client.PostAsync(reportUrl, new StringContent(geolocationFilter, System.Text.Encoding.UTF8, "application/json"));
				// On success the response is returned without reading its body; the caller owns it
				// and should dispose it.
				if (response.IsSuccessStatusCode)
				{
					return response;
				}
				
				switch (response.StatusCode)
				{
					// 403 Forbidden is reported as unauthorized; other failures, 401 among them,
					// fall to the default branch.
					case HttpStatusCode.Forbidden:
						throw (new Exception("User is unauthorized to access the API."));
						
					case HttpStatusCode.NotFound:
						throw (new Exception("Bad API URL Request: " + reportUrl));
						
					default:
						// The server's response body becomes the exception message, and it may be
						// empty.
						throw (new Exception(await response.Content.ReadAsStringAsync()));
				}

			}

		}

		/// <summary>
		/// This will do a async call to the api service and return the results.
		/// </summary>
		/// <returns>The response.</returns>
		/// <param name="apiRoute"></param>
		/// <param name="apiParameters"></param>
		/// <typeparam name="T"></typeparam>
		public async Task<T> GetDataAsync<T>(string baseUrl, string apiRoute, Dictionary<string, string> apiParameters)
		{
			// Passes no cancellation token, so the request cannot be cancelled through this
			// method.
			return await new APIService<T>(_userInfo, baseUrl).GetData(_authModel, apiRoute, apiParameters, default(CancellationToken));
		}
	}
}
