/*
 * Defines what the WCF client layer takes from a host policy: endpoint behaviors, endpoint
 * addresses and server keys, channel factories for plain and duplex channels, ProxyWrapper
 * creation, protocol testing, and the supported and default protocols.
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
        EndpointAddress GetEndpointAddressOnClient(string serverUrl, ConnectionBindingInfo connectionBindingInfo, string serverObjectName);
        string GetServerKey(string serverUrl);
        ChannelFactory<T> CreateDuplexChannelFactory<T>(InstanceContext instanceContext, Binding binding, EndpointAddress remoteAddress);
        ChannelFactory<T> CreateChannelFactory<T>(Binding binding, EndpointAddress remoteAddress);
        /// <summary>
        /// The parameters match ProxyWrapper's constructor, so an implementation can return a
        /// ProxyWrapper or a subclass of it.
        /// </summary>
        ProxyWrapper<T> CreateProxyWrapper<T>(ChannelManager<T>.ChannelKey channelKey, IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy,
            System.ServiceModel.InstanceContext instanceContextIfDuplex = null, SecureClientConnectionContext secureClientConnectionContext = null);

        ProtocolInfo GetDefaultProtocol();

        string AdditionalChannelFactoryData { get; }

        BindingProtocol[] GetSupportedProtocols();
    }
}
