/*
 * Adds outgoing headers to every WCF request made through the endpoint it is attached to. It acts
 * both as an endpoint behavior and as the message inspector that behavior registers. Before each
 * send it sets the User-Agent and optional Accept-Language HTTP headers. When authentication is
 * enabled, it also adds a SOAP header with the server LT id, a Bearer Authorization HTTP header
 * from JWTManager and a SOAP header with the server UUID, in that order. Nothing is done on
 * replies, and no correlation state is kept.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;

namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    /// <summary>
    /// Message inspector that adds the User-Agent, server identifier and Authorization headers to the request.
    /// Necessary for the creation of custom LT proxy.
    /// </summary>
    public class LTCallMessageInspector : IClientMessageInspector, IEndpointBehavior
    {
        /// <summary>
        /// The header names are static, and both SOAP headers are created in the same namespace,
        /// rentazoServerIdHeaderNamespace.
        /// </summary>
        private static string rentazoServerIdHeaderName = @"RentaZoServerLTIdentifier";
        private static string rentazoServerIdHeaderNamespace = @"http://bridarix.com/rentazo";
        private static string rentazoServerUuidHeaderName = @"RentaZoServerUUID";
        private static string ltIDHeaderName = @"UserId";

        private readonly ILTUserAgentProvider ltUserAgentProvider;
        private readonly IRentazoServerLTIdProvider rentazoServerLtIdProvider;
        private readonly IUserLTIdProvider ltIdProvider;
        private readonly bool authenticationNeeded;

        /// <summary>
        /// Static and public, so one value set anywhere applies to every inspector instance; while
        /// it is null, no Accept-Language header is sent.
        /// </summary>
        public static string AcceptLanguage;

        public LTCallMessageInspector(bool authenticationNeeded, ILTUserAgentProvider ltUserAgentProvider, IRentazoServerLTIdProvider rentazoServerLtIdProvider, IUserLTIdProvider ltIdProvider)
        {
            this.authenticationNeeded = authenticationNeeded;
            this.ltUserAgentProvider = ltUserAgentProvider;
            this.ltIdProvider = ltIdProvider;
            this.rentazoServerLtIdProvider = rentazoServerLtIdProvider;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState) 
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Reuses the HTTP property if one is already attached and creates it otherwise, so
            // headers are added to the property that will actually be sent.
            if (!request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
            {
                request.Properties.Add(HttpRequestMessageProperty.Name, new HttpRequestMessageProperty());
            }
            HttpRequestMessageProperty httpRequest = (HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name];

            addVersionAndLanguageToRequest(httpRequest);

            // Without authentication only the user-agent and language headers are sent; the id
            // providers and JWTManager are not consulted.
            if (authenticationNeeded)
            {
                addServerLtIdToRequest(ref request);
                addJWTTokenToRequest(ref request, httpRequest);
                addServerUuidToRequest(ref request);
            }

            return null;
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        /// <summary>
        /// WCF calls this when the endpoint's client runtime is built, which is how adding this
        /// object to the endpoint's behaviors also makes it inspect each request.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        private void addJWTTokenToRequest(ref Message request, HttpRequestMessageProperty httpRequest)
        {
            // GetOrCreateJWTStore is called on every request, so after CustomLTProxy removes the
            // token the retried call carries whatever token the store then returns.
            string jwt = JWTManager.Current.GetOrCreateJWTStore().JWT;
            httpRequest.Headers.Add(HttpRequestHeader.Authorization, @"Bearer " + jwt);
        }

        private void addServerLtIdToRequest(ref Message request)
        {
            // Server id providers are optional; with a null provider neither the id header nor the
            // UUID header is added.
            if (rentazoServerLtIdProvider == null)
            {
                return;
            }

            string rentazoServerLtId = rentazoServerLtIdProvider.GetRentazoServerLTId();
            // An empty string is treated like null, so no header with an empty value is ever
            // written.
            if (!String.IsNullOrEmpty(rentazoServerLtId))
            {
                MessageHeader rentazoServerIdHeader = MessageHeader.CreateHeader(rentazoServerIdHeaderName, rentazoServerIdHeaderNamespace, rentazoServerLtId);
                request.Headers.Add(rentazoServerIdHeader);
            }
        }

        private void addServerUuidToRequest(ref Message request)
        {
            if (rentazoServerLtIdProvider == null)
            {
                return;
            }

            string rentazoServerUuid = rentazoServerLtIdProvider.GetRentazoServerUuid();
            if (!String.IsNullOrEmpty(rentazoServerUuid))
            {
                MessageHeader rentazoServerUuidHeader = MessageHeader.CreateHeader(
                    rentazoServerUuidHeaderName, rentazoServerIdHeaderNamespace, rentazoServerUuid);
                request.Headers.Add(rentazoServerUuidHeader);
            }
        }

        private void addUserLTIdToRequest(ref Message request)
        {
            if (ltIdProvider == null)
            {
                return;
            }

            string userId = ltIdProvider.GetLTIdOfSession();
            if (!String.IsNullOrEmpty(userId))
            {
                MessageHeader userIDHeader = MessageHeader.CreateHeader(ltIDHeaderName, rentazoServerIdHeaderNamespace, userId);
                request.Headers.Add(userIDHeader);
            }
        }

        /// <summary>
        /// The user agent is queried on every request rather than cached.
        /// </summary>
        private void addVersionAndLanguageToRequest(HttpRequestMessageProperty httpRequest)
        {
            httpRequest.Headers.Add(HttpRequestHeader.UserAgent, ltUserAgentProvider.GetUserAgent());

            if (AcceptLanguage != null)
            {
                httpRequest.Headers.Add(HttpRequestHeader.AcceptLanguage, AcceptLanguage);
            }
        }
    }
}
