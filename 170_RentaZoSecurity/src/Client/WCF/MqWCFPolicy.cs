/*
 * Policy object that the generic channel manager consults to build MQ clients. It supplies
 * endpoint addresses and server keys using the configured port, the endpoint behaviors for each
 * contract, the MQ-specific channel factories and proxy wrapper, and protocol defaults. A protocol
 * is probed by opening an authentication proxy through this same policy and pinging it. All
 * settings are fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.ProtocolDetection;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.WCF;
using ClientGeneric = Bridarix.Utils.WCF.Client;
namespace RentaZo.Security.Client.WCF
{
    internal class MqWCFPolicy : IWCFPolicy
    {
        public bool NoCertRevocationCheck
        {
            get; private set;
        }

        public bool UseReliableSessionAsDefault
        {
            get; private set;
        }

        public ClientGeneric.IProxyWrapperPolicy ProxyWrapperPolicy
        {
            get; private set;
        }

        /// <summary>
        /// Each factory receives the contract type, so a behavior can depend on the contract being
        /// proxied.
        /// </summary>
        readonly Func<Type, IEndpointBehavior>[] endpointBehaviorFactories;

        public MqWCFPolicy(Func<Type, IEndpointBehavior>[] endpointBehaviorFactories, ClientGeneric.IProxyWrapperPolicy proxyWrapperPolicy, bool noCertRevocationCheck, bool useReliableSessionAsDefault)
        {
            this.endpointBehaviorFactories = endpointBehaviorFactories;
            this.ProxyWrapperPolicy = proxyWrapperPolicy;
            this.NoCertRevocationCheck = noCertRevocationCheck;
            this.UseReliableSessionAsDefault = useReliableSessionAsDefault;
        }

        public IEnumerable<IEndpointBehavior> GetEndpointBehaviors<TContract>()
        {
            // Select is lazy: the factories run again each time the result is enumerated,
            // producing fresh behavior instances.
            return endpointBehaviorFactories.Select(factory => factory(typeof(TContract)));
        }

        public EndpointAddress GetEndpointAddressOnClient(string serverUrl, ConnectionBindingInfo connectionBindingInfo, string serverObjectName)
        {
            return ClientAddressHelper.GetEndpointAddressOnClient(serverUrl, connectionBindingInfo, WcfClientHelper.ConfiguredPort, serverObjectName);
        }

        public string GetServerKey(string serverUrl)
        {
            return ClientAddressHelper.GetServerKey(serverUrl, WcfClientHelper.ConfiguredPort);
        }

        public void TestProtocol(string serverUrl, BindingProtocol protocol, bool useReliableSession)
        {
            // The probe uses this policy with the requested protocol and reliable-session flag, so
            // it takes the same path as a real call. Nothing is caught here, so any exception from
            // creating the proxy or from Ping reaches the caller.
            var authenticationProvider = ClientGeneric.ChannelManager<IAuthenticationProvider>.Instance.GetProxy(serverUrl, "AuthenticationProvider", ProxyWrapperPolicy, this, null, null, protocol, useReliableSession);
            authenticationProvider.Ping();
        }

        public ChannelFactory<T> CreateDuplexChannelFactory<T>(InstanceContext instanceContext, Binding binding, EndpointAddress remoteAddress)
        {
            // Both duplex and one-way contracts get the MQ factories, which add the serializer
            // surrogate and the common fault contracts to every operation.
            return new MqDuplexChannelFactoryEx<T>(instanceContext, binding, remoteAddress);
        }

        public ChannelFactory<T> CreateChannelFactory<T>(Binding binding, EndpointAddress remoteAddress)
        {
            return new MqChannelFactoryEx<T>(binding, remoteAddress);
        }

        public ClientGeneric.ProxyWrapper<T> CreateProxyWrapper<T>(ClientGeneric.ChannelManager<T>.ChannelKey channelKey, ClientGeneric.IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex = null, ClientGeneric.SecureClientConnectionContext secureClientConnectionContext = null)
        {
            // The MQ wrapper restores server exceptions from MQ faults and treats
            // InvalidSessionException as an expired session.
            return new MqProxyWrapper<T>(channelKey, policy, wcfPolicy, instanceContextIfDuplex, secureClientConnectionContext);
        }

        public ProtocolInfo GetDefaultProtocol()
        {
            // The default is BasicHttp, with reliable sessions only when the constructor flag
            // asked for them.
            return new ProtocolInfo(BindingProtocol.BasicHttp, UseReliableSessionAsDefault);
        }
        
        public virtual BindingProtocol[] GetSupportedProtocols()
        {
            return new[] { BindingProtocol.BasicHttp, BindingProtocol.WSHttp, BindingProtocol.NetTcp };
        }
        
        public virtual string AdditionalChannelFactoryData { get { return null; } }
    }
}
