/*
 * Configures the data contract API client for the desktop API by passing its HTTP client factory,
 * logger factory, known types and serialization surrogates to the base class and naming the
 * client.
 */
using System.Net.Http;
using System.Runtime.Serialization;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient;
using RentaZo.HttpApiClient.Abstractions;

namespace RentaZo.Desktop.Client.QuaroRex
{
    internal class DesktopApiDataContractClient : DataContractApiClient
    {
        public DesktopApiDataContractClient(IHttpClientFactory httpClientFactory, ILoggerFactory loggerFactory,
            IKnownTypesProvider knownTypesProvider, ISerializationSurrogateProvider serializationSurrogateProvider)
            : base(httpClientFactory, loggerFactory, knownTypesProvider, serializationSurrogateProvider)
        {
        }

        protected override string ClientName => "DesktopDataContractApi";
    }
}
