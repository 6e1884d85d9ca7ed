/*
 * Hands out client proxies for the contract TContract and caches what is costly to build. GetProxy
 * and GetClientProxy both go through GetClientProxyInternal, which either wraps a channel right
 * away when a protocol is given or leaves protocol detection to ClientProxy on its first call.
 * GetWrappedChannelInternal keeps one ProxyWrapper per ChannelKey under a lock. CreateChannel and
 * CreateChannelFactory reach the ChannelFactoryManager, which in turn keeps one ChannelFactory per
 * key. Because Instance is static in a generic class, each closed TContract has its own manager,
 * wrapper dictionary and factory cache.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel.Channels;

namespace Bridarix.Utils.WCF.Client
{
    using Bridarix.Utils.WCF.ProtocolDetection;

    // Manager for channel on the client side
    public class ChannelManager<TContract>
    {
        // This class encapsulates data needed to designate a channel for given server and connection type
        public class ChannelKey : IEquatable<ChannelKey>
        {
            /// <summary>
            /// A ChannelKey's whole identity is this inner factory key, so the same value selects
            /// both the cached wrapper here and the cached factory in ChannelFactoryManager.
            /// </summary>
            internal readonly ChannelFactoryManager<TContract>.ChannelFactoryKey ChannelFactoryKey;

            public ChannelKey(string urlOfServer, string serverObjectName, ConnectionBindingInfo connectionBindingInfo, string additionalChannelFactoryData)
            {
                ChannelFactoryKey = new ChannelFactoryManager<TContract>.ChannelFactoryKey(urlOfServer, serverObjectName, connectionBindingInfo, additionalChannelFactoryData);
            }

            #region IEquatable<ChannelKey> Members

            /// <summary>
            /// Delegates to the inner key's operator==, which compares server URL, object name,
            /// binding info and extra factory data.
            /// </summary>
            public bool Equals(ChannelKey other)
            {
                return ChannelFactoryKey == other.ChannelFactoryKey;
            }

            /// <summary>
            /// ReferenceEquals is used so that the null checks do not call this operator again; two
            /// nulls compare equal, and one null against a key compares unequal.
            /// </summary>
            public static bool operator==(ChannelKey a, ChannelKey b)
            {
                if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                    return object.Equals(a, b);
                else
                    return a.Equals(b);
            }

            /// <summary>
            /// Here `a == null` calls operator==, which handles null through ReferenceEquals, so
            /// this does not recurse.
            /// </summary>
            public static bool operator!=(ChannelKey a, ChannelKey b)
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

                var channelKey = obj as ChannelKey;
                if (channelKey == null)
                    return false;

                return Equals(channelKey);
            }

            /// <summary>
            /// Hashes exactly what Equals compares, so keys that are equal land in the same
            /// Dictionary bucket.
            /// </summary>
            public override int GetHashCode()
            {
                return ChannelFactoryKey.GetHashCode();
            }

            /// <summary>
            /// Only the protocol changes; reliable session, transfer mode, URL, object name and
            /// extra data are copied. Cloning a NetTcp key for another protocol therefore gives an
            /// unequal key, with its own wrapper and factory.
            /// </summary>
            public ChannelKey CloneForProtocol(BindingProtocol protocol)
            {
                return new ChannelKey(ChannelFactoryKey.ServerUrl, ChannelFactoryKey.ServerObjectName, new ConnectionBindingInfo(protocol, ChannelFactoryKey.ConnectionBindingInfo.UseReliableSession, ChannelFactoryKey.ConnectionBindingInfo.TransferMode), ChannelFactoryKey.AdditionalChannelFactoryData);
            }
        }

        // A manager of channel factories
        private readonly ChannelFactoryManager<TContract> channelFactoryManager = new ChannelFactoryManager<TContract>();

        // A dictionary of channels
        private readonly Dictionary<ChannelKey, ProxyWrapper<TContract>> channels = new Dictionary<ChannelKey, ProxyWrapper<TContract>>();

        // Monitor object for locking purposes
        private readonly object syncObject = new object();

        
        /// <summary>
        /// Static fields are per constructed generic type, so ChannelManager&lt;A&gt;.Instance and
        /// ChannelManager&lt;B&gt;.Instance are separate objects with separate caches.
        /// </summary>
        public static readonly ChannelManager<TContract> Instance = new ChannelManager<TContract>();

        // The main method to obtain the client proxy.
        public TContract GetProxy(
            string serverUrl, 
            string serverObjectName, 
            IProxyWrapperPolicy policy, 
            IWCFPolicy wcfPolicy, 
            IEnumerable<KeyValuePair<string, object>> callContextData = null,
            System.ServiceModel.InstanceContext instanceContextIfDuplex = null,
            BindingProtocol? requestedProtocol = null,
            bool useReliableSession = false,
            bool cacheChannel = true,
            TransferMode transferMode = TransferMode.Buffered)
        {
            // GetTransparentProxy returns the remoting proxy, whose calls are routed to
            // ClientProxy.Invoke; no secure connection context is passed on this path.
            return (TContract)GetClientProxyInternal(
                serverUrl, serverObjectName, policy, 
                wcfPolicy, callContextData, instanceContextIfDuplex, 
                requestedProtocol, useReliableSession, cacheChannel, secureClientConnectionContext: null, transferMode: transferMode).GetTransparentProxy();
        }

        public ClientProxy<TContract> GetClientProxy(
            string serverUrl,
            string serverObjectName,
            IProxyWrapperPolicy policy,
            IWCFPolicy wcfPolicy,
            IEnumerable<KeyValuePair<string, object>> callContextData = null,
            InstanceContext instanceContextIfDuplex = null,
            BindingProtocol? requestedProtocol = null,
            bool useReliableSession = false,
            bool cacheChannel = true,
            SecureClientConnectionContext secureClientConnectionContext = null,
            TransferMode transferMode = TransferMode.Buffered)
        {
            return GetClientProxyInternal(serverUrl, serverObjectName, policy, wcfPolicy, callContextData, instanceContextIfDuplex, requestedProtocol, useReliableSession, cacheChannel, secureClientConnectionContext, transferMode);
        }

        internal ClientProxy<TContract> GetClientProxyInternal(
            string serverUrl,
            string serverObjectName,
            IProxyWrapperPolicy policy,
            IWCFPolicy wcfPolicy,
            IEnumerable<KeyValuePair<string, object>> callContextData,
            InstanceContext instanceContextIfDuplex,
            BindingProtocol? requestedProtocol,
            bool useReliableSession,
            bool cacheChannel,
            SecureClientConnectionContext secureClientConnectionContext,
            TransferMode transferMode)
        {
            ClientProxy<TContract> proxy;

            var creationData = new ProxyWrapperCreationData<TContract>(serverUrl, serverObjectName, policy, instanceContextIfDuplex);
            // With an explicit protocol the wrapper is obtained now. Without one, ClientProxy asks
            // ClientProtocolManager for the protocol on its first call and throws
            // CommunicationException if none is known.
            if (requestedProtocol.HasValue)
            {
                proxy = new ClientProxy<TContract>(
                    GetWrappedChannelInternal(creationData, requestedProtocol.Value, useReliableSession, wcfPolicy, cacheChannel, secureClientConnectionContext, transferMode),
                    callContextData,
                    wcfPolicy, 
                    transferMode);
            }
            else
            {
                // Only the creation data is stored; no channel or wrapper exists until the first
                // method call.
                proxy = new ClientProxy<TContract>(creationData, callContextData, wcfPolicy, secureClientConnectionContext, transferMode);
            }
            return proxy;
        }

        internal ProxyWrapper<TContract> GetWrappedChannelInternal(
            ProxyWrapperCreationData<TContract> creationData, 
            BindingProtocol protocol, 
            bool useReliableSession, 
            IWCFPolicy wcfPolicy, 
            bool cacheChannel,
            SecureClientConnectionContext secureClientConnectionContext,
            TransferMode transferMode)
        {
            var connectionBindingInfo = new ConnectionBindingInfo(protocol, useReliableSession, transferMode);
            // The key adds the policy's AdditionalChannelFactoryData, so two policies with
            // different extra data get separate wrappers and factories for the same server.
            var channelKey = new ChannelKey(creationData.ServerUrl, creationData.ServerObjectName, connectionBindingInfo, wcfPolicy.AdditionalChannelFactoryData);
            
            lock (syncObject)
            {
                ProxyWrapper<TContract> wrapper;
                // A cached wrapper is looked up by key alone. A later call with the same key but
                // another policy, instance context or secure context gets the first caller's
                // wrapper.
                if (cacheChannel)
                {
                    if (!channels.TryGetValue(channelKey, out wrapper))
                    {
                        // The wrapper is created while the lock is held, so one key cannot be
                        // created twice, but other threads wait while it is being built.
                        wrapper = wcfPolicy.CreateProxyWrapper<TContract>(channelKey, creationData.Policy, wcfPolicy, creationData.InstanceContextIfDuplex, secureClientConnectionContext);
                        channels.Add(channelKey, wrapper);
                    }
                }
                else
                {
                    // An uncached wrapper is built on every call and is not kept in the
                    // dictionary.
                    wrapper = wcfPolicy.CreateProxyWrapper<TContract>(channelKey, creationData.Policy, wcfPolicy, creationData.InstanceContextIfDuplex, secureClientConnectionContext);
                }
                return wrapper;
            }
        }

        public TContract CreateChannel(ChannelKey channelKey, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex)
        {
            // The factory comes from ChannelFactoryManager's cache, so the instance context only
            // matters on the first request for a key; each call still creates a new channel.
            var factory = channelFactoryManager.GetChannelFactory(channelKey.ChannelFactoryKey, wcfPolicy, instanceContextIfDuplex);
            return factory.CreateChannel();
        }

        /// <summary>
        /// Returns the shared cached factory, not a new one.
        /// </summary>
        public ChannelFactory<TContract> CreateChannelFactory(ChannelKey channelKey, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex)
        {
            return channelFactoryManager.GetChannelFactory(channelKey.ChannelFactoryKey, wcfPolicy, instanceContextIfDuplex);
        }
    }
}
