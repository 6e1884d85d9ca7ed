using System;
using System.Collections.Generic;
using System.ServiceModel;

// Use: A channel factory [or an object that wraps it, like `ProxyWrapper`); is needed for creating channels
// to given server (on the client side, obviously).
// Thus, to get channel for the given server that is ready to use, the client has to provide a background info about the server.
// This background info takes form of the `ChannelFactoryKey` class instance and encompasses:
// + server's URL (`System.String`)
// + name of the object being internally the service of the communication channel created (`System.String`) -- in a sense, this specifies
// *which* type of service is being obtained from that server
// + binding information (type `BindingInfo`) that spans:
//   + _protocol_ to be used for communication (type `BindingProtocol`)
//   + whether the reliability should be used
// + additional data that distinguishes between proxies

// Tag: Convenient central manager for channel factories
namespace Bridarix.Utils.WCF.Client
{
    using Bridarix.Utils.WCF.ProtocolDetection;

    // A factory of channel factories. In other words, wraps a collection or dictionary of channel factories.
    // There is one channel factory for each requested set of entities of the channel factory key type.
    internal class ChannelFactoryManager<TContract>
    {
        // This method returns a channel factory for a given channel factory key.
        // if such a factory did not exist before this call, it is created and persisted in the dictionary,
        // so that no new channel factories for the key are created in the future.
        public ChannelFactory<TContract> GetChannelFactory(ChannelFactoryKey factoryKey, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex = null)
        {
            // The whole lookup-or-create runs under one lock, so two threads asking for the same
            // key never build two factories; the cost is that factory creation blocks every other
            // lookup meanwhile.
            lock (syncObject)
            {
                ChannelFactory<TContract> factory;
                if (!channelFactories.TryGetValue(factoryKey, out factory))
                {
                    // The factory is stored under the caller's key, not under the key that
                    // createFactory may rewrite, so later lookups with the same original key still
                    // hit this entry.
                    factory = createFactory(factoryKey, instanceContextIfDuplex, wcfPolicy);                        
                    channelFactories.Add(factoryKey, factory);
                }
                return factory;
            }
        }

        // The dictionary that stores channel factories.
        private readonly Dictionary<ChannelFactoryKey, ChannelFactory<TContract>> channelFactories = new Dictionary<ChannelFactoryKey, ChannelFactory<TContract>>();

        // Solely for locking purposes -- a monitor object.
        private readonly object syncObject = new object();

        // Create a new channel factory. Invoked within a lock block.
        private ChannelFactory<TContract> createFactory(ChannelFactoryKey factoryKey, InstanceContext instanceContextIfDuplex, IWCFPolicy wcfPolicy)
        {
            // A "ChatServer" request over plain NetTcp is always built as NetTcpWithSecurity
            // without a reliable session, whatever reliability the caller asked for; the transfer
            // mode is kept.
            if (factoryKey.ServerObjectName == "ChatServer" && factoryKey.ConnectionBindingInfo.BindingProtocol == BindingProtocol.NetTcp)
            {
                factoryKey = new ChannelFactoryKey(factoryKey.ServerUrl, factoryKey.ServerObjectName, new ConnectionBindingInfo(BindingProtocol.NetTcpWithSecurity, false, factoryKey.ConnectionBindingInfo.TransferMode), factoryKey.AdditionalChannelFactoryData);
            }

            var endpointAddress = wcfPolicy.GetEndpointAddressOnClient(factoryKey.ServerUrl, factoryKey.ConnectionBindingInfo, factoryKey.ServerObjectName);
            var connectionBindingInfo = factoryKey.ConnectionBindingInfo;
            var binding = BindingManager.Instance.GetBinding(connectionBindingInfo);
            // A duplex factory is made only when a callback context is given and the protocol
            // supports duplex; otherwise the context is ignored and a plain factory is returned.
            var supportsDuplex = ProtocolTypeInfo.GetProtocolTypeInfo(connectionBindingInfo.BindingProtocol).SupportsDuplex;

            var factory =
                instanceContextIfDuplex != null && supportsDuplex
                    ? wcfPolicy.CreateDuplexChannelFactory<TContract>(instanceContextIfDuplex, binding, endpointAddress)
                    : wcfPolicy.CreateChannelFactory<TContract>(binding, endpointAddress);

            // Behaviors from the policy are added before credentials are looked up, so a
            // ClientCredentials behavior supplied by the policy is the one adjusted below.
            foreach (var behavior in wcfPolicy.GetEndpointBehaviors<TContract>())
            {
                factory.Endpoint.Behaviors.Add(behavior);
            }

            var credentials = factory.Endpoint.Behaviors.Find<System.ServiceModel.Description.ClientCredentials>();
            // Find returns null when no ClientCredentials behavior is present, so this branch
            // needs one on the endpoint.
            if (wcfPolicy.NoCertRevocationCheck)
            {
                credentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
            }

            return factory;
        }

        // Key type for the internal dictionary of channel factories
        internal class ChannelFactoryKey : IEquatable<ChannelFactoryKey>
        {
            public readonly string ServerUrl;
            public readonly string ServerObjectName;
            public readonly ConnectionBindingInfo ConnectionBindingInfo;
            public readonly string AdditionalChannelFactoryData;

            public ChannelFactoryKey(string serverUrl, string serverObjectName, ConnectionBindingInfo connectionBindingInfo, string additionalChannelFactoryData)
            {
                ServerUrl = serverUrl;
                ServerObjectName = serverObjectName;
                ConnectionBindingInfo = connectionBindingInfo;
                AdditionalChannelFactoryData = additionalChannelFactoryData;
            }

            #region IEquatable<ChannelFactoryKey> Members
            /// <summary>
            /// Ordinal string comparison on all four parts; ConnectionBindingInfo is compared with
            /// its own == operator.
            /// </summary>
            public bool Equals(ChannelFactoryKey other)
            {
                return
                    ServerUrl == other.ServerUrl && 
                    ServerObjectName == other.ServerObjectName && 
                    ConnectionBindingInfo == other.ConnectionBindingInfo &&                            
                    AdditionalChannelFactoryData == other.AdditionalChannelFactoryData;
            }

            public static bool operator==(ChannelFactoryKey a, ChannelFactoryKey b)
            {
                // Reference checks avoid recursing into this operator; two null keys are equal,
                // one null key is unequal.
                if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                    return object.Equals(a, b);
                else
                    return a.Equals(b);
            }

            public static bool operator!=(ChannelFactoryKey a, ChannelFactoryKey b)
            {
                if (a == null || b == null)
                    return !object.Equals(a, b);
                else
                    return !a.Equals(b);
            }
                        
            #endregion

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                
                var factoryKey = obj as ChannelFactoryKey;
                if (factoryKey == null)
                    return false;
                
                return Equals(factoryKey);
            }

            public override int GetHashCode()
            {
                // ServerUrl, ServerObjectName and ConnectionBindingInfo must not be null here,
                // while a null AdditionalChannelFactoryData hashes as 0. unchecked lets the 17/23
                // multiply-add wrap instead of throwing on overflow.
                return unchecked(
                    (((17 * 23 + ServerUrl.GetHashCode()) * 23 +
                    ServerObjectName.GetHashCode()) * 23 +
                    ConnectionBindingInfo.GetHashCode()) * 23 +
                    (AdditionalChannelFactoryData == null ? 0 : AdditionalChannelFactoryData.GetHashCode()));
            }
        }
    }
}
