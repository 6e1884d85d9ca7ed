/*
 * Desktop-client variant of the message agent, backed by IDesktopApiClientSessionManager. The
 * session key is looked up by request URI and the request's RemotingGuiBehavior. Invalidation
 * reads the session GUID back from the header of the request that produced the response. Broadcast
 * message ids are parsed as integers and passed to a helper resolved from the static container.
 */
using RentaZo.Common.Remoting;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Security;
using RentaZo.Security.Client.DesktopApi;
using RentaZo.Security.WCF;

using Microsoft.Extensions.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;

public class ClientDesktopApiMessageAgent : BaseDesktopApiMessageAgent
{
    private IDesktopApiClientSessionManager clientSessionManager;

    public ClientDesktopApiMessageAgent(IAnonymCallsCacheSelector anonymCallsCacheSelector, IDesktopApiClientSessionManager clientSessionManager, IProductVersionProvider versionProvider) : base(anonymCallsCacheSelector, versionProvider)
    {
        this.clientSessionManager = clientSessionManager;
    }

    protected override void AttachSessionInfo(HttpRequestMessage request)
    {
        // The empty branch exists only to bind behavior; a missing or wrongly typed property
        // throws before the session manager is consulted.
        if(request.Properties.TryGetValue(ClientCustomMessagePropertyNames.RemotingGuiBehavior, out var guiBehaviorObj) && guiBehaviorObj is RemotingGuiBehavior behavior)
        {
        }
        else
        {
            throw new InvalidOperationException($"{nameof(ClientDesktopApiMessageAgent)}: Missing or invalid type of request parameter: {ClientCustomMessagePropertyNames.RemotingGuiBehavior}");
        }

        var sessionKey = clientSessionManager.GetActiveSessionKeyForDesktopApi(request.RequestUri, behavior);
        // With an invalid key the request goes out without a session header rather than failing.
        if(sessionKey.IsValid())
        {
            AddSessionIdHeaderToRequest(request, sessionKey.GetStringEncoded());
        }
    }

    protected override void InvalidateClientSession(HttpResponseMessage response)
    {
        var requestMessageHeaders = response.RequestMessage.Headers;

        // A request that carried no session header has nothing to invalidate.
        if(!requestMessageHeaders.Contains(SecuritySessionCustomHeader.SessionIdHeaderName))
        {
            return;
        }

        var sessionIdString = requestMessageHeaders.GetValues(SecuritySessionCustomHeader.SessionIdHeaderName).FirstOrDefault();
        // Only the first header value is used; a value that is not a GUID, or is Guid.Empty, is
        // silently ignored.
        if(string.IsNullOrEmpty(sessionIdString)
            || !Guid.TryParse(sessionIdString, out Guid sessionKey)
            || sessionKey == Guid.Empty)
        {
            return;
        }

        clientSessionManager.InvalidateSession(response.RequestMessage.RequestUri, sessionKey);
    }

    protected override void HandleActiveBroadcastMessages(string host, IEnumerable<string> activeBroadcastMessages)
    {
        // Resolved from the static container on each call instead of being injected.
        IBroadcastMessagesClientHelper messagesHelper = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IBroadcastMessagesClientHelper>();

        // int.Parse throws FormatException on any non-integer value, and that exception leaves
        // AfterReceiveResponse.
        messagesHelper?.OnNewPushMessages(
            host,
            activeBroadcastMessages
                .Select(n => int.Parse(n))
                .ToArray());
    }
}
