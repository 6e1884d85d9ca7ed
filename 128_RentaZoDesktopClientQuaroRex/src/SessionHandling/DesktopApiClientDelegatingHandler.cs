using System;
using System.Runtime.Serialization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;

class DesktopApiClientDelegatingHandler : DesktopApiDelegatingHandler
{
    private IDesktopApiHttpMessageAgent messageAgent;
    public DesktopApiClientDelegatingHandler(IDesktopApiHttpMessageAgent messageAgent)
    {
        this.messageAgent = messageAgent;
    }

    /// <summary>
    /// The agent prepares the request before it is sent. A known server error status is processed
    /// before the agent inspects the response headers.
    /// </summary>
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        messageAgent.BeforeSendRequest(request);

        HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
        if(response.StatusCode == DesktopApiStatusCodes.RequestCantBeServedResponseStatusCode)
        {
            // Handle error for two-way client sessions
            // This is a web client => server client situation, so the
            // web client will likely not be able to handle contract exceptions.
            var serializer = sharedDataContractSerializer.Value;
            await HandleKnownServerError(response, serializer);
        }

        messageAgent.AfterReceiveResponse(response);

        return response;
    }

    /// <summary>
    /// The serializer is created once, lazily, and shared by all handler instances.
    /// </summary>
    private static Lazy<DataContractSerializer> sharedDataContractSerializer = new Lazy<DataContractSerializer>(CreateDataContractSerializer);

}
