/*
 * Client inspector that attaches the caller's active session key to outgoing messages and reads
 * two reply headers. The base class handles the not-authenticated marker, and this class hands the
 * list of active broadcast message ids to the broadcast helper. The session key is looked up per
 * server address, using a behavior object taken from the logical call context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.WCF;
using Microsoft.Extensions.DependencyInjection;
namespace RentaZo.Security.Client.WCF
{
    internal class ClientMessageInspector : ClientMessageInspectorBase
    {
        public const string CallContextKey = "WcfCallContext";

        public ClientMessageInspector(HashSet<string> anonymMethods) : base(anonymMethods)
        {
        }

        /// <summary>
        /// The base calls this only for operations not in the anonymous set; when no valid key
        /// exists, the request goes out without a session header.
        /// </summary>
        protected override void doAuthentication(ref Message request)
        {
            var callContext = (RemotingGuiBehavior)System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(CallContextKey);
            var sessionKey = ((ClientSessionManagerLogic)ClientSessionManager.Instance).GetActiveSessionKey(serverAddress, callContext);
            if (sessionKey.IsValid())
                addSessionIdHeaderToRequest(ref request, sessionKey.GetStringEncoded());
        }
        public override void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // The base runs first, so a not-authenticated reply invalidates the session and throws
            // before any broadcast ids are read.
            base.AfterReceiveReply(ref reply, correlationState);

    		int activeBroadcastMessagesHeaderIndex = reply.Headers.FindHeader(SecuritySessionCustomHeader.ActiveBroadcastMessagesHeaderName, SecuritySessionCustomHeader.HeaderNamespace);
		    if (activeBroadcastMessagesHeaderIndex != -1)
		    {
			    var broadcastMessagesClientHelper = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IBroadcastMessagesClientHelper>();
			    if (broadcastMessagesClientHelper != null)
			    {
				    string idList = reply.Headers.GetHeader<string>(activeBroadcastMessagesHeaderIndex);
				    // The header value is a semicolon-separated list, so "3;7;12" becomes {3, 7,
				    // 12}; an empty or non-numeric entry makes int.Parse throw.
				    broadcastMessagesClientHelper.OnNewPushMessages(serverAddressWithoutPort, idList.Split(';').Select(n => int.Parse(n)).ToArray());
			    }
		    }
		}
        protected override void invalidateSession()
        {
            ((ClientSessionManagerLogic)ClientSessionManager.Instance).InvalidateClientSession(this.serverAddress);
        }
    }
}
