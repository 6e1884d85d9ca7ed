/*
 * A client message inspector that adds nothing to outgoing messages: BeforeSendRequest returns
 * null without calling the base class, and the authentication and session-invalidation hooks are
 * empty.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using RentaZo.Security.Client.WCF;

namespace RentaZo.Security.MQBenchmarkClient.WCF
{
    class MQBenchmarkClientMessageInspector : ClientMessageInspectorBase
    {
        public MQBenchmarkClientMessageInspector(HashSet<string> anonymMethods)
            : base(anonymMethods)
        {
        }

        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }

        protected override void doAuthentication(ref Message request)
        { }

        protected override void invalidateSession()
        { }
    }
}
