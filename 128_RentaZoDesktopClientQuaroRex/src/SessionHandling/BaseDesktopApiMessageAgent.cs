/*
 * Hooks into every outgoing desktop API request and incoming response, sharing one cache selector
 * and one version provider across both directions. On send it takes the controller/action from the
 * URI and, unless that equals the discovery route, builds an AuthRequirementContext from the
 * request properties. It then asks the selector for the cache matching the server host and
 * attaches session info only when that cache does not report the action as anonymous. The version
 * header and the custom hook follow on every request. On receive, a not-authorized header triggers
 * session invalidation and a broadcast header is forwarded to an overridable hook.
 */
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Security;
using RentaZo.Security.WCF;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;

/// <summary>
/// Subclasses supply how a session is attached and invalidated, and may override the custom send
/// step and the broadcast handling, which do nothing by default.
/// </summary>
public abstract class BaseDesktopApiMessageAgent : IDesktopApiHttpMessageAgent
{
    private IAnonymCallsCacheSelector anonymCallsCacheSelector;
    private IProductVersionProvider versionProvider;

    /// <summary>
    /// Compared with ordinal, case-sensitive string inequality against the value derived from the
    /// request URI.
    /// </summary>
    private const string DiscoveryEndpointRoute = "discovery/index";

    protected BaseDesktopApiMessageAgent(IAnonymCallsCacheSelector anonymCallsCacheSelector, IProductVersionProvider versionProvider)
    {
        this.anonymCallsCacheSelector = anonymCallsCacheSelector;
        this.versionProvider = versionProvider;
    }

    public void BeforeSendRequest(HttpRequestMessage request)
    {
        var controllerAction = DesktopApiAddressHelper.GetControllerAndAction(request.RequestUri);
        // The short-circuit keeps discovery calls away from IsAuthenticationNeeded, so they need
        // none of the caller properties whose absence would otherwise throw.
        if(controllerAction != DiscoveryEndpointRoute && IsAuthenticationNeeded(request, controllerAction))
        {
            AttachSessionInfo(request);
        }

        // Runs whether or not a session was attached, and before the custom action, so an override
        // already sees the version header.
        AttachVersionHeader(request);
        BeforeSendRequestCustomAction(request);
    }

    protected abstract void AttachSessionInfo(HttpRequestMessage request);

    protected virtual void BeforeSendRequestCustomAction(HttpRequestMessage request)
    {
        // intentionally empty
    }

    public void AfterReceiveResponse(HttpResponseMessage response)
    {
        // Only the header's presence is checked; its value is ignored.
        if(response.Headers.Contains(SecuritySessionCustomHeader.NotAuthHeaderName))
        {
            InvalidateClientSession(response);
        }

        if(response.Headers.TryGetValues(SecuritySessionCustomHeader.ActiveBroadcastMessagesHeaderName, out IEnumerable<string> push))
        {
            // Uses the bare URI host here, not the host-and-instance string used for cache
            // selection.
            HandleActiveBroadcastMessages(response.RequestMessage.RequestUri.Host, push);
        }
    }

    protected abstract void InvalidateClientSession(HttpResponseMessage response);

    protected virtual void HandleActiveBroadcastMessages(string host, IEnumerable<string> activeBroadcastMessages)
    {
        // intentional
    }

    /// <summary>
    /// Removing first leaves exactly one session value even if the same request object passes
    /// through twice; Add alone would append a second value.
    /// </summary>
    protected void AddSessionIdHeaderToRequest(HttpRequestMessage request, string sessionKey)
    {
        request.Headers.Remove(SecuritySessionCustomHeader.SessionIdHeaderName);
        request.Headers.Add(SecuritySessionCustomHeader.SessionIdHeaderName, sessionKey);
    }

    private void AttachVersionHeader(HttpRequestMessage request)
    {
        // A null provider or a null version both mean the header is simply not sent.
        var productVersion = this.versionProvider?.GetVersion();
        if(productVersion is not null)
        {
            request.Headers.Remove(Security.Client.DesktopApi.ClientCustomMessagePropertyNames.ClientRentaZoVersion);
            request.Headers.Add(Security.Client.DesktopApi.ClientCustomMessagePropertyNames.ClientRentaZoVersion, productVersion.ToString());
        }
    }

    private bool IsAuthenticationNeeded(HttpRequestMessage request, string controllerAction)
    {
        var context = ExtractAnonymCheckContext(request, controllerAction);
        // The cache is chosen again on every request, so a change in what the host's capability
        // cache reports takes effect on the next call.
        IAnonymCallsCache cache = anonymCallsCacheSelector.SelectFor(context.ServerHost);
        return !cache.IsAnonymousAction(context);
    }

    private AuthRequirementContext ExtractAnonymCheckContext(HttpRequestMessage request, string controllerAction)
    {
        const string AuthorizationClientTypeKey = "AuthorizationClientType";

        // Properties are checked in this order: caller type, action name, authorization client
        // type. Each failure throws InvalidOperationException naming the missing property.
        request.Properties.TryGetValue(Security.Client.DesktopApi.ClientCustomMessagePropertyNames.CallerServiceType, out var callerTypeObj);
        if(callerTypeObj == null)
        {
            throw new InvalidOperationException("The request does not contain the '" + Security.Client.DesktopApi.ClientCustomMessagePropertyNames.CallerServiceType + "' property, or it's invalid.");
        }

        request.Properties.TryGetValue(Security.Client.DesktopApi.ClientCustomMessagePropertyNames.CallerServiceActionName, out var callerActionObj);
        // The as-string test rejects values of any other type, which is why the direct cast to
        // string further down cannot fail.
        if(callerActionObj == null || callerActionObj as string == null)
        {
            throw new InvalidOperationException("The request does not contain the '" + Security.Client.DesktopApi.ClientCustomMessagePropertyNames.CallerServiceActionName + "' property, or it's invalid.");
        }

        request.Properties.TryGetValue(AuthorizationClientTypeKey, out var authTypeObj);
        // The value must be a boxed AuthorizationClientType; for example, a plain int carrying the
        // same number is rejected.
        if(authTypeObj == null || !(authTypeObj is Bridarix.Utils.WCF.AuthorizationClientType))
        {
            throw new InvalidOperationException($"The request does not contain the '{AuthorizationClientTypeKey}' property, or it's invalid.");
        }

        // A non-null value that is not a Type gets here and is reported through its ToString text.
        var callerType = callerTypeObj as Type;
        if(callerType == null)
        {
            throw new InvalidOperationException("The caller type '" + callerTypeObj.ToString() + "' specified in the request is invalid.");
        }

        var callerAction = (string)callerActionObj;
        var authType = (Bridarix.Utils.WCF.AuthorizationClientType)authTypeObj;

        // Only the returned host string goes into the context; both out values are discarded.
        string serverHostWithInstance = DesktopApiAddressHelper.GetHostAndInstanceIdWithoutPort(request.RequestUri, out _, out string instance);

        return new AuthRequirementContext(callerType, callerAction, authType, serverHostWithInstance, controllerAction);
    }
}
