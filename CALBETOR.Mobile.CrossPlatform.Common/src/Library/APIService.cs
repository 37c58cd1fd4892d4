/*
 * Wraps HTTP calls to a REST API whose default route is named after the model type T. Responses
 * come back as T, lists of T, raw responses, booleans or validation results. The constructor
 * captures the auth model, base URL and user. Each request method then builds a fresh HttpClient
 * through GetHttpClient, which sets the gzip, Accept, bearer-token, user-info and delegate
 * headers, and disposes it when the request ends. Most routes are relative to a base address
 * ending in /api/ and carry an api-version query value. Non-success responses mostly become plain
 * Exceptions holding the response body, while the validation methods return failures as values.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System.Linq;
using System;
using System.Net;
using System.Threading;
using System.IO;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using AuthModel = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.AuthModel;
using DelegateCredentials = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.DelegateCredentials;
using ValidateUserResponse = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ValidateUserResponse;

namespace CALBETOR.Mobile.CrossPlatform.Common.Library
{
    public class APIService<T>
    {
        /// <summary>
        /// Points at the client of the request in progress; each request method assigns it inside a
        /// using block, so after that method ends it refers to a disposed client.
        /// </summary>
        private HttpClient _client;
        /// <summary>
        /// Appended to most request URLs as the api-version query value.
        /// </summary>
        private double _apiVersion = AppConfigurationCommon.API_VERSION;
        private AuthModel _authModel;

        private User _userInfo;
        private string _baseURI = AppConfigurationCommon.syncApiUrl;
        private Func<Task> _generateNewToken;


        public APIService(User userInfo = null, string baseURI = null)
        {
            // Read once here, so assigning a different auth model to AppConfigurationCommon later
            // does not reach an instance that already exists.
            _authModel = AppConfigurationCommon.authModel;
            // A null or empty argument keeps the configured API URL.
            if (!string.IsNullOrEmpty(baseURI))
            {
                _baseURI = baseURI;
            }
            else
            {
                _baseURI = AppConfigurationCommon.syncApiUrl;
            }
            _generateNewToken = AppConfigurationCommon.generateNewToken;
            // When this is null, requests carry no UserInfo header.
            _userInfo = userInfo;
        }

        /// <summary>
        /// Builds a new client per request; the caller owns it and must dispose it, which every
        /// method here does with a using block.
        /// </summary>
        public HttpClient GetHttpClient(AuthModel authModel = null,
                                        User userInfo = null,
                                        string baseURI = null,
                                        AppConfigurationCommon.MediaTypeModeEnum mode = AppConfigurationCommon.MediaTypeModeEnum.Json,
                                        DelegateCredentials delegateCredentials = null)
        {
                   
            HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.GZip });
            // With no baseURI argument the address is the configured URL plus /api/; the trailing
            // slash makes a relative route such as Job?api-version=… resolve to …/api/Job instead
            // of replacing the last path segment.
            client.BaseAddress = new Uri(baseURI ?? _baseURI + "/api/");
            // The handler decompresses gzip bodies transparently, so callers always read plain
            // text or bytes.
            client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            // Any mode without a case here, such as XSqlite, adds no Accept header at all.
            switch (mode)
            {
                // Add an Accept header for JSON format
                case AppConfigurationCommon.MediaTypeModeEnum.Json:
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    break;
                case AppConfigurationCommon.MediaTypeModeEnum.Text:
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));
                    break;
                case AppConfigurationCommon.MediaTypeModeEnum.Html:
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/html"));
                    break;
                case AppConfigurationCommon.MediaTypeModeEnum.Stream:
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
                    break;
                default:
                    break;
            }

            //Applying authentication credentials
            if (authModel != null)
            {
                client.DefaultRequestHeaders.Add(
                    "Authorization",
                    "Bearer " + authModel.AccessToken
                );
            }

            if (userInfo != null)
            {
                // The whole user object is serialized to JSON and sent as a single header value on
                // every request made with this client.
                client.DefaultRequestHeaders.Add(
                    "UserInfo",
                    JsonConvert.SerializeObject(userInfo)
                );
            }

            if (delegateCredentials != null)
            {
                // Delegate credentials travel as JSON in their own header, alongside the bearer
                // token of the signed-in user.
                client.DefaultRequestHeaders.Add(
                    "Delegate-Credentials",
                    JsonConvert.SerializeObject(delegateCredentials)
                );
            }

            return client;
        }

        /// <summary>
        /// With an empty jobId this fetches every record from the route named after T; otherwise it
        /// fetches the images of that job.
        /// </summary>
        public async Task<List<T>> GetData(string jobId = "")
        {
            using (_client = GetHttpClient(_authModel, _userInfo))
            {
                string apiRoute;
                // For example, with T named Job and no jobId the URL becomes Job?api-version=…;
                // with jobId 42 it becomes Image/GetImagesByJobId?jobId=42&api-version=….
                if (jobId.Length <= 0)
                {
                    apiRoute = typeof(T).Name ?? "";
                }
                else
                {
                    apiRoute = "Image/GetImagesByJobId?jobId=" + jobId;
                }
                // The image route already holds a query string, so api-version must be joined with
                // & rather than a second ?.
                var separator = apiRoute.Contains("?") ? "&" : "?";
                var url = $"{apiRoute}{separator}api-version={_apiVersion}";
                HttpResponseMessage response = await _client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string responseResult = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(responseResult))
                    {
                        return JsonConvert.DeserializeObject<List<T>>(responseResult);
                    }
                    // A successful response with an empty body yields null, not an empty list, so
                    // callers must check for null.
                    return null;
                }
                else
                {
                    // The server's error body becomes the exception message; the status code
                    // itself is not kept.
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }

        }

        /// <summary>
        /// Builds an absolute URL from the base URL, so the client's base address is ignored, and
        /// it uses the auth model passed in instead of the captured one.
        /// </summary>
        public async Task<T> GetData(AuthModel authModel, string ApiRoute,
            Dictionary<string, string> ApiParameters = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (HttpClient client = GetHttpClient(authModel, _userInfo))
            {
                var url = $"{_baseURI}/api/{ApiRoute}";
                url = $"{url}?api-version={AppConfigurationCommon.API_VERSION}";
                if (ApiParameters != null && ApiParameters.Count > 0)
                {
                    foreach (var apiParameter in ApiParameters)
                    {
                        // Parameters whose value is null are skipped; the others are escaped, so
                        // {"name": "a b"} appends &name=a%20b.
                        if (ApiParameters[apiParameter.Key] != null)
                        {
                            var escapedData = Uri.EscapeDataString(apiParameter.Value);
                            url = $"{url}&{apiParameter.Key}={escapedData}";
                        }
                    }
                }
                HttpResponseMessage response = await client.GetAsync(url, cancellationToken);
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // The body is deserialized as a single T, not a list.
                    return responseString != null ? JsonConvert.DeserializeObject<T>(responseString) : default(T);
                }
                else
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }
        /// <summary>
        /// Returns the successful response unread, so the caller decides how to read its content.
        /// </summary>
        public async Task<HttpResponseMessage> GetHttpResponse(AuthModel authModel, string ApiRoute)
        {
            using (HttpClient client = GetHttpClient(authModel, _userInfo))
            {
                var url = $"{_baseURI}/api/{ApiRoute}";
                url = $"{url}?api-version={AppConfigurationCommon.API_VERSION}";
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return response;
                }
                else
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }

        /// <summary>
        /// Requests the route T/{Id}, for example Job/7?api-version=…, and deserializes one T.
        /// </summary>
        public async Task<T> GetById(string Id)
        {
            using (_client = GetHttpClient(_authModel, _userInfo))
            {
                var url = $"{typeof(T).Name}/{Id}?api-version={_apiVersion}";
                HttpResponseMessage response = await _client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }

        /// <summary>
        /// Fetches records of T changed since the given date string; the date comes first in the
        /// query and api-version last.
        /// </summary>
        public async Task<List<T>> GetByDateTime(string lastSyncDateTime, string ApiRoute, Dictionary<string, List<string>> ApiParameters)
        {
            using (_client = GetHttpClient(_authModel, _userInfo))
            {
                var url = $"{ApiRoute}?date={lastSyncDateTime}";
                if (ApiParameters != null && ApiParameters.Count > 0)
                {
                    foreach (var parameter in ApiParameters)
                    {
                        foreach (var parameterValue in parameter.Value)
                        {
                            // Each value in a parameter's list repeats the key, so {"status":
                            // ["A","B"]} appends &status=A&status=B.
                            url = $"{url}&{parameter.Key}={parameterValue}";
                        }
                    }
                }
                url = $"{url}&api-version={_apiVersion}";
                HttpResponseMessage response = await _client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string responseResult = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(responseResult))
                    {
                        return JsonConvert.DeserializeObject<List<T>>(responseResult);
                    }
                    return null;
                }
                else
                {
                    // Unauthorized and NotFound get fixed messages, and NotFound includes the URL
                    // that was requested; any other failure falls through to the body text.
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            throw new Exception("User is unauthorized to access the API.");
                        case HttpStatusCode.NotFound:
                            throw new Exception($"Bad API URL Request: { url }");
                    }
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }

        /// <summary>
        /// Fetches a file by id and type and returns the raw successful response, so binary image
        /// or PDF content is left for the caller to read.
        /// </summary>
        public async Task<HttpResponseMessage> GetImageById(string id, string type, string ApiRoute, Dictionary<string, List<string>> ApiParameters)
        {
            using (_client = GetHttpClient(_authModel, _userInfo))
            {
                // These are added after the JSON Accept header already set by GetHttpClient, so
                // the server may answer with JSON, PDF or one of the image types.
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/pdf"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/jpg"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/jpeg"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/png"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/gif"));
                var url = $"{ApiRoute}?id={id}&type={type}";
                if (ApiParameters != null && ApiParameters.Count > 0)
                {
                    foreach (var parameter in ApiParameters)
                    {
                        foreach (var parameterValue in parameter.Value)
                        {
                            url = $"{url}&{parameter.Key}={parameterValue}";
                        }
                    }
                }
                url = $"{url}&api-version={_apiVersion}";
                HttpResponseMessage response = await _client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return response;
                }
                else
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            throw new Exception("User is unauthorized to access the API.");
                        case HttpStatusCode.NotFound:
                            throw new Exception($"Bad API URL Request: { url }");
                    }
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }

        /// <summary>
        /// Shared body of every POST that deserializes its result as U. Stream and XSqlite modes
        /// send the data as raw bytes; every other mode serializes it as JSON.
        /// </summary>
        private async Task<U> Post<U>(object data, string ApiRoute,
            DelegateCredentials delegateCredentials = null,
            AppConfigurationCommon.MediaTypeModeEnum mode = AppConfigurationCommon.MediaTypeModeEnum.Json,
            Dictionary<string, string> ApiParameters = null)
        {
            // A null payload sends no request and yields default(U), which is false for bool and
            // null for reference types.
            if (data == null)
            {
                return default(U);
            }
            using (_client = GetHttpClient(_authModel, _userInfo, mode: mode, delegateCredentials: delegateCredentials))
            {
                var url = $"{ApiRoute}?api-version={_apiVersion}";
                if (ApiParameters != null && ApiParameters.Count > 0)
                {
                    foreach (var apiParameter in ApiParameters)
                    {
                        if (ApiParameters[apiParameter.Key] != null)
                        {
                            var escapedData = Uri.EscapeDataString(apiParameter.Value);
                            url = $"{url}&{apiParameter.Key}={escapedData}";
                        }
                    }
                }

                HttpContent content = null;
                // In these modes the data must be a MemoryStream, or the cast throws
                // InvalidCastException.
                if (mode == AppConfigurationCommon.MediaTypeModeEnum.Stream || mode == AppConfigurationCommon.MediaTypeModeEnum.XSqlite)
                {

                    content = new StreamContent((MemoryStream)data);
                }
                if(mode == AppConfigurationCommon.MediaTypeModeEnum.Stream || mode == AppConfigurationCommon.MediaTypeModeEnum.XSqlite)
                {
                    // ContentLength is the stream's full length while the body is read from its
                    // current position, so callers should pass the stream positioned at 0.
                    content.Headers.ContentLength = ((MemoryStream)data).Length;
                }
                // An XSqlite body is a whole SQLite database file.
                if (mode == AppConfigurationCommon.MediaTypeModeEnum.XSqlite)
                {
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-sqlite3");
                }
                // Json, Text, Html and any other mode without stream content reach this line and
                // are sent as a JSON body.
                if (content == null)
                {
                    content = CreateJsonHttpContent(data);
                }
                HttpResponseMessage response = await _client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    // The response is deserialized straight from the stream instead of first being
                    // buffered into a string.
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    using (var sr = new StreamReader(stream))
                    using (var reader = new JsonTextReader(sr))
                    {
                        var serializer = new JsonSerializer();
                        return serializer.Deserialize<U>(reader);
                    }
                }
                else
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }

        /// <summary>
        /// Serializes data as compact UTF-8 JSON without a byte-order mark into a rewound
        /// MemoryStream; it returns null for null data.
        /// </summary>
        private static HttpContent CreateJsonHttpContent(object data)
        {
            HttpContent resultContent = null;

            if (data != null)
            {
                var ms = new MemoryStream();
                // The leaveOpen argument is true, so disposing the writer flushes it but keeps the
                // MemoryStream open for the StreamContent.
                using (var sw = new StreamWriter(ms, new UTF8Encoding(false), 1024, true))
                using (var jsonTextWriter = new JsonTextWriter(sw)
                {
                    Formatting = Newtonsoft.Json.Formatting.None
                })
                {
                    var js = new JsonSerializer();
                    js.Serialize(jsonTextWriter, data);
                    jsonTextWriter.Flush();
                }

                // Writing left the position at the end; without rewinding, the request body would
                // be empty.
                ms.Seek(0, SeekOrigin.Begin);
                resultContent = new StreamContent(ms);
                resultContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            }

            return resultContent;
        }

        /// <summary>
        /// Uploads stream data, by default as octet-stream, and returns the server's JSON boolean;
        /// null data returns false without a request.
        /// </summary>
        public async Task<bool> PostStream<U>(U data,
            string ApiRoute,
            DelegateCredentials delegateCredentials = null,
            AppConfigurationCommon.MediaTypeModeEnum mode = AppConfigurationCommon.MediaTypeModeEnum.Stream,
            Dictionary<string, string> ApiParameters = null)
        {
            if (data == null)
            {
                return false;
            }
            return await Post<bool>(data, ApiRoute, delegateCredentials, mode, ApiParameters);
        }

        /// <summary>
        /// Posts a list of T and returns the list the server sends back; an empty list returns null
        /// without any request.
        /// </summary>
        public async Task<List<T>> PostData(List<T> data,
            string ApiRoute,
            DelegateCredentials delegateCredentials = null,
            AppConfigurationCommon.MediaTypeModeEnum mode = AppConfigurationCommon.MediaTypeModeEnum.Json)
        {
            if (data.Count <= 0)
            {
                return null;
            }

            return await Post<List<T>>(data, ApiRoute, delegateCredentials, mode);
        }

        /// <summary>
        /// Takes a single T as the body; the object overload below accepts a body of any type and
        /// still reads the reply as T.
        /// </summary>
        public async Task<T> PostData(T data, string ApiRoute, DelegateCredentials delegateCredentials = null, Dictionary<string, string> ApiParameters = null)
        {
            return await Post<T>(data, ApiRoute, delegateCredentials, AppConfigurationCommon.MediaTypeModeEnum.Json, ApiParameters);
        }

        /// <summary>
        /// Posts the whole list as JSON to T/PostDataByBatches with no api-version value. An empty
        /// list counts as success and sends nothing.
        /// </summary>
        public async Task<bool> PostDataByBatches(List<T> data)
        {
            if (data.Count <= 0)
            {
                return true;
            }
            using (_client = GetHttpClient(_authModel, _userInfo))
            {
                var url = $"{typeof(T).Name}/PostDataByBatches";

                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await _client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // An empty response body counts as false; otherwise the body must parse as a
                    // JSON boolean.
                    return !string.IsNullOrEmpty(responseString) && JsonConvert.DeserializeObject<bool>(responseString);
                }
                else
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }

        public async Task<T> PostData(object data, string ApiRoute, DelegateCredentials delegateCredentials = null, Dictionary<string, string> ApiParameters = null)
        {
            return await Post<T>(data, ApiRoute, delegateCredentials, AppConfigurationCommon.MediaTypeModeEnum.Json, ApiParameters);
        }

        /// <summary>
        /// Requests Image/GetImage with the path as the imagePath query value and no api-version,
        /// then deserializes the body as T.
        /// </summary>
        public async Task<T> GetImageByPath(string path)
        {
            using (_client = GetHttpClient(_authModel, _userInfo))
            {
                var url = $"Image/GetImage?imagePath=" + path;
                HttpResponseMessage response = await _client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
        }

        /// <summary>
        /// Returns the response body whether or not the status is a success, so callers must
        /// inspect the text itself.
        /// </summary>
        public async Task<string> ValidateApi(AuthModel authModel)
        {
            try
            {
                using (_client = GetHttpClient(authModel, null, _baseURI, AppConfigurationCommon.MediaTypeModeEnum.Text))
                {
                    var url = $"{_baseURI}/api/ValidateApi";
                    HttpResponseMessage response = await _client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including a network failure, is returned as text starting with
                // "Error: Invalid API" rather than thrown.
                return ("Error: Invalid API" +
                        e.Message);

            }
        }

        /// <summary>
        /// Fetches the app message for a platform. The version falls back to the configured API
        /// version when none, or only whitespace, is given.
        /// </summary>
        public async Task<AppMessage> GetAppMessageAsync(AuthModel authModel, AppConfigurationCommon.AppMessagePlatformEnum platform, string apiVersion = null)
        {
            try
            {
                using (_client = GetHttpClient(authModel, null, _baseURI, AppConfigurationCommon.MediaTypeModeEnum.Text))
                {
                    // The platform is sent as the numeric value of its enum member.
                    int appPlatformId = Convert.ToInt32(platform);
                    if (string.IsNullOrWhiteSpace(apiVersion))
                    {
                        apiVersion = _apiVersion.ToString();
                    }
                    var url = $"{_baseURI}/api/AppMessage?api-version={apiVersion}&appPlatformID={appPlatformId}";
                    HttpResponseMessage response = await _client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<AppMessage>(await response.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        throw new Exception(await response.Content.ReadAsStringAsync());
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including the non-success response raised above, is rethrown with
                // a prefixed message, but the original exception is not kept as the inner
                // exception.
                throw new Exception("Error: Could not get message for user: " + e.Message);
            }
        }

        /// <summary>
        /// Checks whether the token's user may use the API and never throws; a failure is reported
        /// through IsValidUser and ErrorMessage.
        /// </summary>
        public async Task<ValidateUserResponse> ValidateUser(AuthModel authModel)
        {
            // Starts as valid with an empty message; only a non-success status or an exception
            // changes it.
            var returnResponse = new ValidateUserResponse() { IsValidUser = true, ErrorMessage = "" };
            try
            {
                using (_client = GetHttpClient(authModel, null, _baseURI, AppConfigurationCommon.MediaTypeModeEnum.Text))
                {
                    var url = $"{_baseURI}/api/ValidateUser?api-version={_apiVersion}";
                    HttpResponseMessage response = await _client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        return returnResponse;
                    }    
                    else
                    {
                        returnResponse.IsValidUser = false;
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                                returnResponse.ErrorMessage = "User is unauthorized to access the API";
                                break;
                            case HttpStatusCode.Forbidden:
                                // A Forbidden response with an empty body gets a generic no-access
                                // message; otherwise the server's own text is shown.
                                if (string.IsNullOrEmpty(await response.Content.ReadAsStringAsync()))
                                {
                                    returnResponse.ErrorMessage = "User does not have access to this product. Please contact your administrator.";
                                }
                                else
                                {
                                    returnResponse.ErrorMessage = await response.Content.ReadAsStringAsync();
                                }
                                break;
                            case HttpStatusCode.NotFound:
                                returnResponse.ErrorMessage = "API cannot validate the user. Please contact your administrator.";
                                break;
                            default:
                                returnResponse.ErrorMessage = "Unspecified error has occurred. Please contact your administrator.";
                                break;
                        }    
                        return returnResponse;
                    }
                }
            }
            catch (Exception)
            {
                // Network or other exceptions are reported with the same message as a 401
                // response.
                returnResponse.IsValidUser = false;
                returnResponse.ErrorMessage = "User is unauthorized to access the API";
                return returnResponse;
            }
        }

    }
}
