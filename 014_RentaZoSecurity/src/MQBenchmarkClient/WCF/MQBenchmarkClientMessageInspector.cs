/*
 * Client inspector for the benchmark client that adds nothing to outgoing messages:
 * BeforeSendRequest returns null without altering the request, and the authentication and
 * session-invalidation hooks are empty.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using RentaZo.Security;
using RentaZo.Security.Client.WCF;
using Bridarix.Utils.WCF;

namespace RentaZo.Security.MQBenchmarkClient.WCF
{
    internal class MQBenchmarkClientMessageInspector : ClientMessageInspectorBase
    {
        public MQBenchmarkClientMessageInspector(HashSet<string> anonymMethods) : base(anonymMethods) { }

        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }

        protected override void doAuthentication(ref Message request)
        {
        }

        protected override void invalidateSession()
        {
        }
    }
}
