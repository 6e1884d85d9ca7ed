/*
 * Configures the JSON API client for the desktop API, passing its HTTP client and logger factories
 * to the base class under its own client name.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient;
using RentaZo.HttpApiClient.Abstractions;

namespace RentaZo.Desktop.Client.QuaroRex
{
    internal class DesktopApiJsonClient : RentaZo.HttpApiClient.JsonApiClient, IApiClient,
        IHttpClientInitActionProvider, IHttpRequestMessageInitActionProvider
    {
        public DesktopApiJsonClient(IHttpClientFactory httpClientFactory, ILoggerFactory loggerFactory) : base(
            httpClientFactory, loggerFactory)
        {
        }

        protected override string ClientName => "DesktopJsonApi";
    }
}
