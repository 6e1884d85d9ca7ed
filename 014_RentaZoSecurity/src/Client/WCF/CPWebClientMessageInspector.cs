using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Runtime.Remoting.Messaging;

namespace RentaZo.Security.Client.WCF
{
    internal class CPWebClientMessageInspector : ClientMessageInspectorBase
    {
        public CPWebClientMessageInspector(HashSet<string> anonymMethods) : base(anonymMethods)
        {
        }

        protected override void doAuthentication(ref Message request)
        {
            // By the time we get here, the proper CallContext.LogicalData has already been loaded by
            // whichever action was called on the server, for example, Login populates it with the newly
            // created session.

            string sessionId = (string) CallContext.LogicalGetData("http://schemas.bridarix.com/ws/identity/claims/memoqsession");
            if (sessionId == null)
            {
                throw new InvalidOperationException("No session found; must call Login method first.");
            }

            addSessionIdHeaderToRequest(ref request, sessionId);
        }

        protected override void invalidateSession()
        {
            // The client must not "forget well its previous sessionid because it will call new actions that will try to read the
            // orginal sessionid (in Login).
        }
    }
}
