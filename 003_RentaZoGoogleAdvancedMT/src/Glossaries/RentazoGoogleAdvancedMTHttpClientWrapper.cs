using System.Net.Http;

namespace RentaZo.GoogleAdvancedMT.Glossaries
{
    /// <summary>
    /// Blocks on the async GET so callers can stay synchronous.
    /// </summary>
    internal class HttpClientWrapper : IHttpClientWrapper
    {
        private readonly HttpClient _httpClient;

        public HttpClientWrapper(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Perform a GET operation synchronously.
        /// </summary>
        /// <param name="relativeUrl">The URI the request is sent to.</param>
        /// <returns>The response message.</returns>
        public HttpResponseMessage Get(string relativeUrl)
        {
            return _httpClient.GetAsync(relativeUrl).GetAwaiter().GetResult();
        }
    }

    public interface IHttpClientWrapper
    {
        HttpResponseMessage Get(string relativeUrl);
    }
}
