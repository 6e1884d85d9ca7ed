/*
 * Proxy wrapper that turns server faults back into the exceptions thrown on the server, and tells
 * the base wrapper which of them mean the session has expired.
 */
using System;
using System.IO;
using System.ServiceModel;
using Bridarix.Utils;
using Bridarix.Utils.WCF;
using RentaZo.Security.Model.WCF;
using RentaZo.Security.WCF;
using ClientGeneric = Bridarix.Utils.WCF.Client;
namespace RentaZo.Security.Client.WCF
{
    internal class MqProxyWrapper<T> : ClientGeneric.ProxyWrapper<T>
    {
        public MqProxyWrapper(ClientGeneric.ChannelManager<T>.ChannelKey channelKey, ClientGeneric.IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex = null, ClientGeneric.SecureClientConnectionContext secureClientConnectionContext = null)
            : base(channelKey, policy, wcfPolicy, instanceContextIfDuplex, secureClientConnectionContext)
        {
        }

        protected override Exception translateServerException(Exception e)
        {
            var mqFault = e as FaultException<MqFaultDetail>;
            if (mqFault != null)
            {
                // The fault detail carries the original exception serialized to bytes; it is read
                // back through the compatibility binder and returned in place of the fault.
                var serializedException = new MemoryStream(mqFault.Detail.OriginalExceptionSerialized);
                return (Exception)SerializationHelper.DeserializeFromMemory(serializedException, CompatibilitySerializationBinder.Instance, null);
            }

            return e;
        }

        protected override bool hasSessionExpired(Exception translatedException)
        {
            // This is the exception that ClientMessageInspectorBase throws on a not-authenticated
            // reply.
            return translatedException is InvalidSessionException;
        }
    }
}
