/*
 * Configures the proto API client for the desktop API by handing its factories to the base class
 * and setting its own client name.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient;

namespace RentaZo.Desktop.Client.QuaroRex
{
    internal class DesktopApiProtoClient : ProtoApiClient
    {
        public DesktopApiProtoClient(IHttpClientFactory httpClientFactory, ILoggerFactory loggerFactory) : base(
            httpClientFactory, loggerFactory)
        {
        }

        protected override string ClientName => "DesktopProtoApi";
    }
}
