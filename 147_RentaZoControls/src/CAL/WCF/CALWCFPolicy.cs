/*
 * Supplies the WCF client settings for CAL servers: the endpoint behaviors, the address built with
 * CALWcfClientHelper's port, the channel factory and proxy wrapper types, and the protocols that
 * may be used. TestProtocol checks a protocol by getting an IServerCommon proxy for the
 * "AuthenticationProvider" object from ChannelManager, passing this policy back in, and calling
 * Ping. The behavior array and the proxy wrapper policy are set in the constructor, and the same
 * instances are returned on every call.
 */
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;
using Bridarix.Utils.WCF.ProtocolDetection;
using RentaZo.Common.WCFCommunication;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace RentaZo.Controls.CAL.WCF
{
	internal class CALWCFPolicy : IWCFPolicy
	{
		private readonly IEndpointBehavior[] endpointBehaviors;

		public CALWCFPolicy()
		{
			// One inserter array is shared by all contracts, because GetEndpointBehaviors ignores
			// TContract and returns this same array.
			this.endpointBehaviors = new IEndpointBehavior[] { new CALClientMessageInspectorInserter() };
			// This is read once, when the policy is built, so a later reassignment in
			// CALWcfClientHelper does not reach this instance.
			this.ProxyWrapperPolicy = CALWcfClientHelper.ProxyWrapperPolicy;
			this.NoCertRevocationCheck = false;
		}

		public bool NoCertRevocationCheck
		{
			get;
			private set;
		}

		public IProxyWrapperPolicy ProxyWrapperPolicy
		{
			get;
			private set;
		}

		public IEnumerable<IEndpointBehavior> GetEndpointBehaviors<TContract>()
		{
			return this.endpointBehaviors;
		}

		public EndpointAddress GetEndpointAddressOnClient(string serverUrl, ConnectionBindingInfo connectionBindingInfo, string serverObjectName)
		{
			// The port is read on each call, so every address uses CALWcfClientHelper's current
			// port.
			int connectionPort = CALWcfClientHelper.ConnectionPort;
			return ClientAddressHelper.GetEndpointAddressOnClient(serverUrl, connectionBindingInfo, connectionPort, serverObjectName);
		}

		public string GetServerKey(string serverUrl)
		{
			return ClientAddressHelper.GetServerKey(serverUrl, -1);
		}

		public void TestProtocol(string serverUrl, BindingProtocol protocol, bool useReliableSession)
		{
			// The call passes no extra properties and no instance context, and uses buffered
			// transfer. TestProtocol returns nothing, so a failed check can reach the caller only
			// as an exception.
			IServerCommon serverCommon = ChannelManager<IServerCommon>.Instance.GetProxy(serverUrl, "AuthenticationProvider", this.ProxyWrapperPolicy, this, (IEnumerable<KeyValuePair<string, object>>)null, (InstanceContext)null, new BindingProtocol?(protocol), useReliableSession, false, TransferMode.Buffered);
			serverCommon.Ping();
		}

		public ChannelFactory<T> CreateDuplexChannelFactory<T>(InstanceContext instanceContext, Binding binding, EndpointAddress remoteAddress)
		{
			return new CALDuplexChannelFactoryEx<T>(instanceContext, binding, remoteAddress);
		}

		public ChannelFactory<T> CreateChannelFactory<T>(Binding binding, EndpointAddress remoteAddress)
		{
			return new CALChannelFactoryEx<T>(binding, remoteAddress);
		}

		public ProxyWrapper<T> CreateProxyWrapper<T>(ChannelManager<T>.ChannelKey channelKey, IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex = null, SecureClientConnectionContext secureClientConnectionContext = null)
		{
			return new CALProxyWrapper<T>(channelKey, policy, wcfPolicy, instanceContextIfDuplex);
		}

		public ProtocolInfo GetDefaultProtocol()
		{
			// NetTcp is also the first entry in GetSupportedProtocols.
			return new ProtocolInfo(BindingProtocol.NetTcp, false);
		}

		public string AdditionalChannelFactoryData
		{
			get
			{
				return null;
			}
		}

		public BindingProtocol[] GetSupportedProtocols()
		{
			// A new array is built on each call, so a caller can change it without affecting later
			// results.
			return new BindingProtocol[]
			{
				BindingProtocol.NetTcp,
				BindingProtocol.NetTcpSmux,
				BindingProtocol.Http
			};
		}
	}
}
