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
        /// <summary>
        /// Creates a fresh client per call; the named client "DeepLPlugin" carries the base address
        /// and headers configured at module initialization, so the container must already be built.
        /// </summary>
        public IDeepLApiClient Create(string authKey)
        {
            var httpClientFactory = DependencyContainer.Instance.ServiceProvider
                .GetRequiredService<System.Net.Http.IHttpClientFactory>();
            return new DeepLApiClient(httpClientFactory.CreateClient("DeepLPlugin"), authKey);
        }
    }
}
