/*
 * Supplies the client-side WCF settings that ChannelManager asks for. It provides endpoint
 * behaviors built per contract type, and builds addresses and server keys with the configured
 * port. It also creates this namespace's channel factories and proxy wrappers, and lists the
 * protocols used in protocol detection. TestProtocol passes this same policy in, so its ping
 * travels a channel built exactly like normal calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Linq;

using RentaZo.Common.WCFCommunication;

using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;

using RentaZo.Security.WCF;

namespace RentaZo.Security.Client.WCF
{
	/// <summary>
	/// This class is used to make custom configuration calls on a <see cref="ChannelManager{T}"/>
	/// </summary>
	internal class MqWCFPolicy : IWCFPolicy
	{
		/// <summary>
		/// Each delegate receives the contract type and returns one behavior for it.
		/// </summary>
		private readonly Func<Type, IEndpointBehavior>[] endpointBehaviorFactories;

		public MqWCFPolicy(Func<Type, IEndpointBehavior>[] endpointBehaviorFactories,
			IProxyWrapperPolicy proxyWrapperPolicy, bool noCertRevocationCheck, bool useReliableSessionAsDefault)
		{
			this.endpointBehaviorFactories = endpointBehaviorFactories;

			this.ProxyWrapperPolicy = proxyWrapperPolicy;
			this.NoCertRevocationCheck = noCertRevocationCheck;
			this.UseReliableSessionAsDefault = useReliableSessionAsDefault;
		}

        public bool NoCertRevocationCheck { get; private set; }
        
        public bool UseReliableSessionAsDefault { get; private set; }

        #region IWCFPolicy Members

        public IProxyWrapperPolicy ProxyWrapperPolicy { get; private set; }

		public IEnumerable<IEndpointBehavior> GetEndpointBehaviors<TContract>()
		{
            // Select is lazy, so the factories run only when the sequence is enumerated. They run
            // again on every enumeration, each time producing new behavior objects.
            return endpointBehaviorFactories.Select((factory) => factory(typeof(TContract)));
		}

        public EndpointAddress GetEndpointAddressOnClient(string serverUrl, ConnectionBindingInfo connectionBindingInfo, string serverObjectName)
        {
            // The address here and the server key below both use WcfClientHelper.ConfiguredPort,
            // so one server URL resolves to the same port in each.
            return ClientAddressHelper.GetEndpointAddressOnClient(serverUrl, connectionBindingInfo,
                                                                       WcfClientHelper.ConfiguredPort,
                                                                       serverObjectName);
        }

        public string GetServerKey(string serverUrl)
        {
            return ClientAddressHelper.GetServerKey(serverUrl, WcfClientHelper.ConfiguredPort);
        }


        /// <summary>
        /// Tests, if connection with a certain protocol (and session/no session) can be established
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="protocol"></param>
        /// <param name="useReliableSession"></param>
        /// <exception cref="CommunicationException" />
        public void TestProtocol(string serverUrl, BindingProtocol protocol, bool useReliableSession)
        {
            // The proxy targets the AuthenticationProvider object with the requested protocol and
            // reliable-session flag and with buffered transfer. The other optional arguments are
            // left null or false.
            var client = ChannelManager<IAuthenticationProvider>.Instance.GetProxy(serverUrl, "AuthenticationProvider", this.ProxyWrapperPolicy, this,
                null, null, protocol, useReliableSession, false, System.ServiceModel.TransferMode.Buffered);

            //      this will throw a communication exception in case of invalid security mode / port
            client.Ping();
        }

        public ChannelFactory<T> CreateDuplexChannelFactory<T>(InstanceContext instanceContext, Binding binding, EndpointAddress remoteAddress)
        {
            return new MqDuplexChannelFactoryEx<T>(instanceContext, binding, remoteAddress);
        }

        public ChannelFactory<T> CreateChannelFactory<T>(Binding binding, EndpointAddress remoteAddress)
        {
            return new MqChannelFactoryEx<T>(binding, remoteAddress);
        }

        public ProxyWrapper<T> CreateProxyWrapper<T>(ChannelManager<T>.ChannelKey channelKey, IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy,
            InstanceContext instanceContextIfDuplex = null, SecureClientConnectionContext secureClientConnectionContext = null)
        {
            return new MqProxyWrapper<T>(channelKey, policy, wcfPolicy, instanceContextIfDuplex, secureClientConnectionContext);
        }

        #endregion

        #region Protocol Detection

	    /// <summary>
	    /// The default is NetTcpWindows. Whether it uses a reliable session comes from the
	    /// constructor flag.
	    /// </summary>
	    public Bridarix.Utils.WCF.ProtocolDetection.ProtocolInfo GetDefaultProtocol()
	    {
		    return new Bridarix.Utils.WCF.ProtocolDetection.ProtocolInfo(BindingProtocol.NetTcpWindows, UseReliableSessionAsDefault);
	    }

	    /// <summary>
	    /// Virtual, so a subclass can change the list. The base list gives NetTcpWindows first,
	    /// then WsWindows and WsAnonymous.
	    /// </summary>
	    public virtual BindingProtocol[] GetSupportedProtocols()
		{
            return new BindingProtocol[]
            {
				  BindingProtocol.NetTcpWindows,
				  BindingProtocol.WsWindows,
				  BindingProtocol.WsAnonymous,
            };
        }

        /// <summary>
        /// Null means no extra channel factory data. Subclasses may override it to supply some.
        /// </summary>
        public virtual string AdditionalChannelFactoryData
        {
            get { return null; }
        }

        #endregion
	}
}
