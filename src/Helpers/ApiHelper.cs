/*
 * Each request is built from Constants.ApiUrl, a resource path and escaped query parameters. A
 * Bearer header is added when AppSettingsHelper.AuthToken holds a token, the request goes through
 * one shared HttpClient, and the JSON reply is deserialised into T. GetAsync and PostAsync only
 * choose the method and the body for the private SendAsync. CheckConnectivity stands apart from
 * them: it checks the network state and then makes one short probe request.
 */
using MitaDex.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MitaDex.Helpers
{
    /// <summary>
    /// Calls the company server at Constants.ApiUrl with the stored access token. The parameters go
    /// in the query string and a body as JSON; a failed request or an error status throws.
    /// </summary>
    public static class ApiHelper
    {
        /// <summary>
        /// One client serves every call. Its 60-second timeout applies to all requests; the
        /// connectivity probe cancels sooner, after 5 seconds, through its own token.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>
        /// True when the device is online and the server answers.
        /// </summary>
        public static async Task<bool> CheckConnectivity()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                return false;
            try
            {
                // Any reply counts as reachable, error statuses included. Only an exception, such
                // as no connection or the 5-second cancel, gives false.
                using (var request = new HttpRequestMessage(HttpMethod.Get, Constants.ApiUrl))
                using (var timeout = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
                using (await _client.SendAsync(request, timeout.Token))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the network state only and sends no request to the server.
        /// </summary>
        public static bool CheckConnectivityWifi()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        public static Task<T> GetAsync<T>(string resource, Dictionary<string, string> parameters)
        {
            return SendAsync<T>(HttpMethod.Get, resource, parameters, null);
        }

        public static Task<T> PostAsync<T>(string resource, Dictionary<string, string> parameters, object body)
        {
            return SendAsync<T>(HttpMethod.Post, resource, parameters, body);
        }

        private static async Task<T> SendAsync<T>(HttpMethod method, string resource, Dictionary<string, string> parameters, object body)
        {
            // Example: {"id":"7","q":"a b"} becomes "id=7&q=a%20b". A null value becomes empty
            // ("k="), and a null or empty dictionary gives no query.
            var query = string.Join("&", (parameters ?? new Dictionary<string, string>()).Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            // Uri(base, relative) resolves resource against ApiUrl. With a base path ending in
            // "/api/", "items" gives "/api/items"; without the final slash, "api" is replaced. A
            // resource starting with "/" drops the base path entirely.
            using (var request = new HttpRequestMessage(method, new Uri(new Uri(Constants.ApiUrl), resource + (query.Length > 0 ? "?" + query : ""))))
            {
                // The token is read on every call, so a new login takes effect from the next
                // request on.
                if (!string.IsNullOrEmpty(AppSettingsHelper.AuthToken))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AppSettingsHelper.AuthToken);
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

                using (var response = await _client.SendAsync(request))
                {
                    // Throws HttpRequestException on a non-success status before the body is read.
                    response.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                }
            }
        }
    }
}
