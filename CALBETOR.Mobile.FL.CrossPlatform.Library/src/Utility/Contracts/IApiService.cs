/*
 * Declares one generic async fetch from a base URL, a route and named parameters, returning T.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Contracts
{
    public interface IApiService
    {
        Task<T> GetDataAsync<T>(string baseUrl, string apiRoute, Dictionary<string, string> apiParameters);

    }
}
