/*
 * Declares what a WCF setup supplies on the client side: endpoint behaviors, endpoint addresses,
 * channel factories for plain and duplex contracts, proxy wrappers, and the supported and default
 * protocols. ProxyWrapper gets one through its constructor and passes it to ChannelManager when
 * building factories.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Bridarix.Utils.WCF.Client;
using Bridarix.Utils.WCF.ProtocolDetection;

namespace Bridarix.Utils.WCF
{
	public interface IWCFPolicy
	{
		IProxyWrapperPolicy ProxyWrapperPolicy { get; }
		bool NoCertRevocationCheck { get; }

		IEnumerable<IEndpointBehavior> GetEndpointBehaviors<TContract>();

		void TestProtocol(string serverUrl, BindingProtocol protocol, bool useReliableSession);

		EndpointAddress GetEndpointAddressOnClient(string serverUrl, ConnectionBindingInfo connectionBindingInfo,
			string serverObjectName);

		string GetServerKey(string serverUrl);

		ChannelFactory<T> CreateDuplexChannelFactory<T>(InstanceContext instanceContext, Binding binding,
			EndpointAddress remoteAddress);

		ChannelFactory<T> CreateChannelFactory<T>(Binding binding, EndpointAddress remoteAddress);

		/// <summary>
		/// Returns a ProxyWrapper&lt;T&gt;, so an implementation can supply a subclass that
		/// overrides exception translation and session-expiry detection.
		/// </summary>
		ProxyWrapper<T> CreateProxyWrapper<T>(ChannelManager<T>.ChannelKey channelKey, IProxyWrapperPolicy policy,
			IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex = null, SecureClientConnectionContext secureClientConnectionContext = null);

		ProtocolInfo GetDefaultProtocol();

		string AdditionalChannelFactoryData { get; }

		BindingProtocol[] GetSupportedProtocols();
	}
}
