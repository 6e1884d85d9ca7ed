using RentaZo.DeepLV2MT.ApiClient;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DeepLV2MT
{
    /// <summary>
    /// Default implementation: resolves IHttpClientFactory via the DI container.
    /// The authKey is a per-request parameter — no shared state, so the same factory
    /// instance safely serves concurrent MT engines.
    /// </summary>
    internal class DeepLApiClientFactory : IDeepLApiClientFactory
    {
        /// <summary>The service address of the settings last read (none: the client's, DeepL's).</summary>
        public string ServiceUrl { get; set; }

        /// <summary>
        /// Creates a fresh client per call; the named client "DeepLPlugin" carries the base address
        /// and headers configured at module initialization, so the container must already be built.
        /// </summary>
        public IDeepLApiClient Create(string authKey)
        {
            var httpClientFactory = DependencyContainer.Instance.ServiceProvider
                .GetRequiredService<System.Net.Http.IHttpClientFactory>();
            var client = httpClientFactory.CreateClient("DeepLPlugin");
            if (!string.IsNullOrEmpty(ServiceUrl))
                client.BaseAddress = new System.Uri(ServiceUrl);
            return new DeepLApiClient(client, authKey);
        }
    }
}
