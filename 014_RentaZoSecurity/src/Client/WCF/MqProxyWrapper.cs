/*
 * Proxy wrapper that turns typed server faults back into the exceptions the server raised. It also
 * tells the base wrapper which translated exception means the session has expired.
 */
using System;
using System.ServiceModel;

using Bridarix.Utils;
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;
using RentaZo.Security.Model.WCF;
using RentaZo.Security.WCF;

namespace RentaZo.Security.Client.WCF
{
	/// <summary>
	/// A <see cref="ProxyWrapper{T}"/> for RentaZo server communication.
	/// </summary>
	/// <typeparam name="T">Server interface</typeparam>
	internal class MqProxyWrapper<T> : ProxyWrapper<T>
	{
		public MqProxyWrapper(ChannelManager<T>.ChannelKey channelKey, IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy,
			InstanceContext instanceContextIfDuplex = null, SecureClientConnectionContext secureClientConnectionContext = null)
			: base(channelKey, policy, wcfPolicy, instanceContextIfDuplex, secureClientConnectionContext)
		{
		}

        protected override Exception translateServerException(Exception e)
        {
            var typedException = e as FaultException<MqFaultDetail>;
            if (typedException != null)
            {
                // The fault detail carries the original exception as serialized bytes.
                // Deserializing them through CompatibilitySerializationBinder rebuilds that
                // exception, so callers can catch its real type. Any other exception is returned
                // unchanged.
                return SerializationHelper.DeserializeFromMemory<Exception>(
                    new System.IO.MemoryStream(typedException.Detail.OriginalExceptionSerialized),
                    CompatibilitySerializationBinder.Instance);
            }

            return e;
        }

        protected override bool hasSessionExpired(Exception translatedException)
        {
            // Only InvalidSessionException counts as an expired session. The check runs on the
            // translated exception, so the exception must arrive as a typed fault to be
            // recognized.
            return translatedException is InvalidSessionException;
        }
	}
}
