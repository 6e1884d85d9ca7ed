using RentaZo.AGTPlugin.ApiEntities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.AGTPlugin.ApiClient
{
    /// <summary>
    /// Client for the AGT service; Authenticate picks a working regional base URL, which later
    /// calls then reuse.
    /// </summary>
    public class AGTApiClient : IAGTApiClient
    {
        /// <summary>
        /// Name passed to the factory, so any handler or policy set up for this named client
        /// applies here.
        /// </summary>
        const string httpClientName = "AGTPlugin";
        /// <summary>
        /// Also quoted in the TimeoutException message, so it has to match the HttpClient.Timeout
        /// set in the constructor.
        /// </summary>
        const int timeoutSeconds = 30;

        // The default AGT root URL.
        // If you need something other than this, you can give a custom service URL to the client.
        const string defaultBaseUrl = "https://agt.rentazo.com";

        // Path prefix of the AGT service API.
        // base url + path = full url
        const string pathPrefix = "api/service/v1.0";
        const string apiKeyHeader = "X-API-KEY";
        /// <summary>
        /// Snake case maps C# property names such as SupportedLanguages to keys like
        /// supported_languages; null properties are left out of request bodies.
        /// </summary>
        internal static readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore,
        };

        private readonly HttpClient httpClient;
        private readonly string customBaseUrl;
        private string regionBaseUrl;
        private string apiKey;

        /// <summary>
        /// Precedence is regional, then custom, then default URL; whitespace-only values count as
        /// unset.
        /// </summary>
        private string BaseUrl
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(regionBaseUrl))
                {
                    return regionBaseUrl;
                }
                else if (!string.IsNullOrWhiteSpace(customBaseUrl))
                {
                    return customBaseUrl;
                }
                else
                {
                    return defaultBaseUrl;
                }
            }
        }

        /// <summary>
        /// Any of the URLs may be null or blank; BaseUrl falls through to the next choice.
        /// </summary>
        public AGTApiClient(IHttpClientFactory httpClientFactory, string customServiceUrl, string regionServiceUrl, string apiKey)
        {
            customBaseUrl = customServiceUrl;
            regionBaseUrl = regionServiceUrl;
            httpClient = httpClientFactory.CreateClient(httpClientName);
            // Set per instance on the client the factory returns.
            httpClient.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
            this.apiKey = apiKey;
        }

        // Optional, if you want to change the API key after construction.
        // Allowed with null values, in case you want to bind it to a UI component.
        public string ApiKey
        {
            set => this.apiKey = value;
        }

        /// <summary>
        /// The AGT API endpoints have their own quirks, each one responding with a slightly different JSON string.
        /// 
        /// Think about; requesting configs don't have a top-level key, whereas
        /// requesting the langauge support would have key 'supported_languages' on the top level.
        /// 
        /// So each endpoint method can 'request everything' here, and throw whatever exceptions might be thrown.
        /// Then, each endpoint method defines what to do with the response.
        /// </summary>
        async Task<HttpResponseMessage> MakeRequest(string path, HttpMethod method, string apiKey, string bodyJson, CancellationToken cancellationToken)
        {
            // The base gets exactly one trailing slash and the path loses its leading one, so a
            // base URL that has a path keeps it when the two are combined.
            HttpRequestMessage apiRequest = new HttpRequestMessage
            {
                RequestUri = new Uri(new Uri($"{BaseUrl.Trim('/')}/", UriKind.Absolute), path.TrimStart('/')),
                Method = method,
            };

            try
            {
                if (apiKey != null) // Some endpoints don't require an API key
                {
                    apiRequest.Headers.Add(apiKeyHeader, apiKey);
                }
                if (bodyJson != null)
                {
                    apiRequest.Content = new StringContent(bodyJson, Encoding.UTF8, "application/json");
                }

                // ConfigureAwait(false) prevents deadlocks in the plugin.
                // This call makes the plugin hang without ConfigureAwait(false).
                return await httpClient.SendAsync(apiRequest, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                // The exact reason why we use a finally instead of a using().
                // "If you are using HttpClient, consider that calling its Dispose method also disposes
                // any HttpRequestMessage still in process and any HttpResponseMessage which did not
                // have its content loaded yet (i.e. still streaming)."
                // Error: Cannot access a disposed object. Object name: 'System.Net.Http.StreamToStreamCopy'.
                apiRequest?.Dispose();
            }
        }

        /// <summary>
        /// Returns the languages and the region that accepted the key; the region is null when the
        /// stored regional URL still works.
        /// </summary>
        public async Task<AuthenticationResult> Authenticate()
        {
            if (!string.IsNullOrWhiteSpace(regionBaseUrl))
            {
                try
                {
                    // A stored region is tried first, so discovery costs an extra request only
                    // when it fails.
                    return new AuthenticationResult((await GetLanguages()).ToList(), null);
                }
                catch (Exception x)
                {
                    Bridarix.Utils.Log.WriteError($"Stored regional endpoint '{regionBaseUrl}' failed. Falling back to region discovery.", x);
                    // Cleared so that BaseUrl falls back to the custom or default URL for the
                    // regions request.
                    regionBaseUrl = null;
                }
            }

            // The regions request has no API key, so it works before any key is accepted.
            var regions = await GetRegions();
            Exception lastNonUnauthorizedException = null;
            bool hadUnauthorizedResponse = false;

            foreach (var region in regions)
            {
                try
                {
                    // Set before the call because GetLanguages builds its URL from BaseUrl; on
                    // success it stays set for Translate.
                    regionBaseUrl = region.Url;
                    return new AuthenticationResult((await GetLanguages()).ToList(), region);
                }
                catch (UnauthorizedException)
                {
                    hadUnauthorizedResponse = true;
                    continue;
                }
                catch (Exception x)
                {
                    Bridarix.Utils.Log.WriteError($"An exception occurred during the /languages endpoint of '{region.Url}'", x);
                    lastNonUnauthorizedException = x;
                    continue;
                }
            }

            // Restore
            regionBaseUrl = null;
            // A network or server error outranks a 401, since the key might be valid in a region
            // that could not be reached.
            if (lastNonUnauthorizedException != null)
            {
                throw lastNonUnauthorizedException;
            }
            if (hadUnauthorizedResponse)
            {
                throw new UnauthorizedException(401, "None of the regional endpoints accepted the API key.");
            }
            // Reached only when the regions list is empty.
            throw new ApiException("No regional endpoints were returned by the regions endpoint.", null);
        }

        public async Task<TranslateResponse> Translate(TranslateRequest translateRequest, CancellationToken cancellationToken)
        {
            string requestJson = JsonConvert.SerializeObject(translateRequest, jsonSerializerSettings);

            HttpResponseMessage apiResponse;
            try
            {
                // The path already carries the service prefix and is resolved against BaseUrl.
                apiResponse = await MakeRequest("api/service/v1.0/translate", HttpMethod.Post, apiKey, requestJson, cancellationToken);
            } catch (TaskCanceledException timedOut) when (!cancellationToken.IsCancellationRequested)
            {
                // 'Helpfully' this fires if the request times out.
                // Users should know it has timed out, and retry if they want to.
                throw new TimeoutException($"AGT request has timed out({timeoutSeconds}s)", timedOut);
            }

            // Status is captured before reading the body, so error responses can still be
            // classified when the read fails.
            int statusCode = (int)apiResponse.StatusCode;
            string responseString = "";
            try
            {
                // A failed read is swallowed only for non-success codes; on 2xx it propagates,
                // because the body is needed.
                responseString = await apiResponse.Content.ReadAsStringAsync();
            }
            catch when (statusCode >= 300)
            {
                // Everything is fine here, we can skip reading the content, just wanted statusCode
            }

            if (apiResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedException(statusCode, responseString);
            }
            else if (apiResponse.StatusCode == HttpStatusCode.Forbidden)
            {
                // 403 is treated as quota exhausted rather than as a permission error.
                throw new OverQuotaException(statusCode, responseString);
            }
            else if (apiResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new ApiException(statusCode, responseString);
            }

            try
            {
                // An HTTP 200 with an unparsable body still becomes an ApiException, so callers
                // need to handle only the one family of exceptions.
                return JsonConvert.DeserializeObject<TranslateResponse>(responseString, jsonSerializerSettings);
            }
            catch (Exception x)
            {
                throw new ApiException("Failed to parse response from AGT service", x);
            }
        }

        private async Task<IEnumerable<string>> GetLanguages()
        {
            // Takes no cancellation token, so Authenticate cannot be cancelled and relies only on
            // the 30 s timeout.
            var apiResponse = await MakeRequest("api/service/v1.0/languages", HttpMethod.Get, apiKey, null, CancellationToken.None);

            int statusCode = (int)apiResponse.StatusCode;
            string responseString = apiResponse.Content == null ? null : await apiResponse.Content.ReadAsStringAsync();

            if (apiResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedException(statusCode, responseString);
            }
            else if (apiResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new ApiException(statusCode, responseString);
            }

            var typedResponse = JsonConvert.DeserializeObject<GetLanguagesResponse>(responseString, jsonSerializerSettings);
            // May be null when the response has no supported_languages key.
            return typedResponse.SupportedLanguages;
        }

        private async Task<SettingRegion[]> GetRegions()
        {
            var apiResponse = await MakeRequest("api/service/v1.0/regions", HttpMethod.Get, null, null, CancellationToken.None);

            int statusCode = (int)apiResponse.StatusCode;
            string responseString = await apiResponse.Content.ReadAsStringAsync();

            // The /regions endpoint can't return unauthorized.
            // Because it doesn't need the API key.
            if (apiResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new ApiException(statusCode, responseString);
            }

            var typedResponse = JsonConvert.DeserializeObject<RegionsResponse>(responseString, jsonSerializerSettings);
            // Throws if the response lacks supported_regions.
            return typedResponse.SupportedRegions.ToArray();
        }
    }
}
