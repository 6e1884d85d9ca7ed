/*
 * Base client inspector that decides for each request whether authentication is needed and reacts
 * when a reply rejects it. BeforeSendRequest reduces the SOAP action to Contract/Operation,
 * records the target server address, and calls doAuthentication unless that name is in the
 * anonymous set. AfterReceiveReply invalidates the session and throws InvalidSessionException when
 * the not-authenticated header is present. The address fields are overwritten on every send and
 * are read afterwards by subclasses.
 */
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.WCF;
namespace RentaZo.Security.Client.WCF
{
    public abstract class ClientMessageInspectorBase : IClientMessageInspector
    {
        readonly HashSet<string> anonymMethods;
        protected string serverAddress;
        protected string serverAddressWithoutPort;
        protected abstract void doAuthentication(ref Message request);

        public ClientMessageInspectorBase(HashSet<string> anonymMethods)
        {
            this.anonymMethods = anonymMethods;
        }

        public virtual object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            var action = request.Headers.Action;
            var indexOfLastSlash = action.LastIndexOf('/');
            var indexOfSecondToLastSlash = action.LastIndexOf('/', indexOfLastSlash - 1);
            var plainActionName = action.Substring(indexOfSecondToLastSlash + 1);

            serverAddress = ClientAddressHelper.GetServerAddress(channel.RemoteAddress.Uri, true);
            serverAddressWithoutPort = ClientAddressHelper.GetServerAddressWithoutPort(channel.RemoteAddress.Uri);

            if (!anonymMethods.Contains(plainActionName))
                doAuthentication(ref request);

            return null;
        }

        protected void addSessionIdHeaderToRequest(ref Message request, string sessionKey)
        {
            request.Headers.Add(MessageHeader.CreateHeader(SecuritySessionCustomHeader.SessionIdHeaderName, SecuritySessionCustomHeader.HeaderNamespace, sessionKey));
        }

        public virtual void AfterReceiveReply(ref Message reply, object correlationState)
        {
            var notAuthHeaderIndex = reply.Headers.FindHeader(SecuritySessionCustomHeader.NotAuthHeaderName, SecuritySessionCustomHeader.HeaderNamespace);
            if (notAuthHeaderIndex != -1)
            {
                invalidateSession();
                throw new InvalidSessionException(serverAddress);
            }
        }

        protected abstract void invalidateSession();
    }
}
