using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RentaZo.SystranMT.JsonObjects;

namespace RentaZo.SystranMT.ApiClient
{
    /// <summary>The calls the plug-in makes to a SYSTRAN version 8 server.</summary>
    public interface ISystranApiClient
    {
        Task<Translation> TranslateAsync(IEnumerable<string> inputs, string source, string target, string profile, string tmTarget = null);
        Task<Profiles> GetProfilesAsync();
        Task<SupportedLanguages> GetSupportedLanguagesAsync();
    }

    /// <summary>
    /// REST client of a SYSTRAN version 8 server at the URL of the plug-in's settings, authorized by the API key
    /// ("Authorization: Key ..."). An answer other than success throws <see cref="SystranMTApiException"/> with its body.
    /// </summary>
    public class SystranApiClient : ISystranApiClient
    {
        private readonly HttpClient httpClient;
        private readonly string url;
        private readonly string apiKey;

        public SystranApiClient(HttpClient httpClient, string url, string apiKey)
        {
            this.httpClient = httpClient;
            this.url = (url ?? "").TrimEnd('/');
            this.apiKey = apiKey;
        }

        public Task<Translation> TranslateAsync(IEnumerable<string> inputs, string source, string target, string profile, string tmTarget = null)
        {
            var fields = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("source", source),
                new KeyValuePair<string, string>("target", target),
                new KeyValuePair<string, string>("format", "text/html")
            };
            if (!string.IsNullOrEmpty(profile))
                fields.Add(new KeyValuePair<string, string>("profile", profile));
            if (tmTarget != null)
                fields.Add(new KeyValuePair<string, string>("tmTarget", tmTarget));
            foreach (string input in inputs)
                fields.Add(new KeyValuePair<string, string>("input", input));
            return SendAsync<Translation>(HttpMethod.Post, "translation/text/translate", new FormUrlEncodedContent(fields));
        }

        public Task<Profiles> GetProfilesAsync() => SendAsync<Profiles>(HttpMethod.Get, "translation/profiles", null);

        public Task<SupportedLanguages> GetSupportedLanguagesAsync() => SendAsync<SupportedLanguages>(HttpMethod.Get, "translation/supportedLanguages", null);

        private async Task<T> SendAsync<T>(HttpMethod method, string path, HttpContent content)
        {
            using (var request = new HttpRequestMessage(method, url + "/" + path) { Content = content })
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Key", apiKey ?? "");
                using (HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        throw new SystranMTApiException((int)response.StatusCode + " " + response.ReasonPhrase, body);
                    return JsonConvert.DeserializeObject<T>(body);
                }
            }
        }
    }

    /// <summary>The server answered a call with an error; <see cref="ResponseBody"/> holds its body.</summary>
    public class SystranMTApiException : Exception
    {
        public string ResponseBody { get; }

        public SystranMTApiException(string message, string responseBody) : base(message + (string.IsNullOrEmpty(responseBody) ? "" : ": " + responseBody))
        {
            ResponseBody = responseBody;
        }
    }

    /// <summary>A version 8 call refused with the message of the server's error body.</summary>
    public class SystranVersion8WebException : System.Net.WebException
    {
        public SystranVersion8WebException(string message, Exception innerException) : base(message, innerException) { }
    }
}
