/*
 * Hands out client proxies for a WCF contract and caches the wrapped channels behind them, keyed
 * by server URL, server object name and binding settings. GetProxy and GetProxyForWeb both go
 * through GetProxyInternal. When a protocol is requested, that path fetches or creates a
 * ProxyWrapper through GetWrappedChannelInternal; otherwise the ClientProxy is built straight from
 * the creation data. The channel dictionary is shared per closed TContract type through the static
 * Instance and guarded by syncObject. CreateChannel makes a new channel from a factory that
 * channelFactoryManager supplies.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using RentaZo.Common.Remoting;
using RentaZo.Security.Client.WCF;

namespace RentaZo.Security.Client.WCF
{
    /// <summary>
    /// Cache ChannelFactories and Proxies.
    /// </summary>
    /// <typeparam name="TContract"></typeparam>
    class ChannelManager<TContract>
    {
        public TContract GetProxy(string serverUrl, string serverObjectName, IProxyWrapperPolicy policy, RemotingGuiBehavior guiBehavior, InstanceContext instanceContextIfDuplex = null)
        {
            return this.GetProxyInternal(serverUrl, serverObjectName, policy, guiBehavior, instanceContextIfDuplex);
        }

        /// <summary>
        /// The only difference from GetProxy is that no GUI behavior is passed, so the proxy gets a
        /// null guiBehavior.
        /// </summary>
        public TContract GetProxyForWeb(string serverUrl, string serverObjectName, IProxyWrapperPolicy policy, InstanceContext instanceContextIfDuplex = null)
        {
            return this.GetProxyInternal(serverUrl, serverObjectName, policy, null, instanceContextIfDuplex);
        }

        /// <summary>
        /// Without requestedProtocol the ClientProxy receives only the creation data. With
        /// requestedProtocol it receives a ready ProxyWrapper, which is cached unless cacheChannel
        /// is false.
        /// </summary>
        internal TContract GetProxyInternal(string serverUrl, string serverObjectName, IProxyWrapperPolicy policy, RemotingGuiBehavior? guiBehavior, InstanceContext instanceContextIfDuplex = null, BindingProtocol? requestedProtocol = null, bool cacheChannel = true)
        {
            ClientProxy<TContract> clientProxy;
            var creationData = new ProxyWrapperCreationData<TContract>(serverUrl, serverObjectName, false, policy, instanceContextIfDuplex);
            if (requestedProtocol != null)
            {
                // not using delegation, because will be using ChannelFactory cache anyway (via this.channelFactoryManager)
                var wrappedChannel = this.GetWrappedChannelInternal(creationData, requestedProtocol.Value, cacheChannel);
                clientProxy = new ClientProxy<TContract>(wrappedChannel, guiBehavior);
            }
            else
            {
                clientProxy = new ClientProxy<TContract>(creationData, guiBehavior);
            }

            // The caller gets the transparent proxy cast to the contract interface, not the
            // ClientProxy object itself.
            return (TContract) clientProxy.GetTransparentProxy();
        }

        /// <summary>
        /// With cacheChannel set, the first wrapper created for a key is kept and returned to every
        /// later caller with an equal key. Such a caller gets it even if it passes a different
        /// policy or instance context.
        /// </summary>
        internal ProxyWrapper<TContract> GetWrappedChannelInternal(ProxyWrapperCreationData<TContract> creationData, BindingProtocol protocol, bool cacheChannel)
        {
            var connectionBindingInfo = new ConnectionBindingInfo(protocol, creationData.UseReliableSession);
            var channelKey = new ChannelKey(creationData.ServerUrl, creationData.ServerObjectName, connectionBindingInfo);
            // Doing the lookup and the Add under one lock stops two threads from both missing the
            // key. Without it both would create a wrapper, and the second Add on the
            // non-thread-safe Dictionary would throw on the duplicate key.
            lock (this.syncObject)
            {
                ProxyWrapper<TContract> proxyWrapper;
                if (cacheChannel)
                {
                    if (!this.channels.TryGetValue(channelKey, out proxyWrapper))
                    {
                        proxyWrapper = new ProxyWrapper<TContract>(channelKey, creationData.Policy, creationData.InstanceContextIfDuplex);

                        this.channels.Add(channelKey, proxyWrapper);
                    }
                }
                else
                {
                    // An uncached wrapper is neither stored nor looked up, so each such call
                    // yields a fresh one.
                    proxyWrapper = new ProxyWrapper<TContract>(channelKey, creationData.Policy, creationData.InstanceContextIfDuplex);
                }
                return proxyWrapper;
            }
        }

        /// <summary>
        /// Equality and hashing both delegate to the wrapped ChannelFactoryKey, so dictionary
        /// matches depend entirely on how that key compares.
        /// </summary>
        public class ChannelKey : IEquatable<ChannelKey>
        {
            public readonly ChannelFactoryManager<TContract>.ChannelFactoryKey ChannelFactoryKey;

            public ChannelKey(string urlOfServer, string serverObjectName, ConnectionBindingInfo connectionBindingInfo)
            {
                this.ChannelFactoryKey = new ChannelFactoryManager<TContract>.ChannelFactoryKey(urlOfServer, serverObjectName, connectionBindingInfo);
            }

            public bool Equals(ChannelKey other)
            {
                return this.ChannelFactoryKey == other.ChannelFactoryKey;
            }

            public static bool operator ==(ChannelKey a, ChannelKey b)
            {
                // The operator checks for null by reference so it does not recurse into itself.
                // Two nulls are equal, and one null is unequal.
                if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                    return Object.Equals(a, b);

                return a.Equals(b);
            }
            public static bool operator !=(ChannelKey a, ChannelKey b)
            {
                if (a == null || b == null)
                    return !Object.Equals(a, b);

                return !a.Equals(b);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                ChannelKey chKey = obj as ChannelKey;
                if (chKey == null)
                    return false;

                return this.Equals(chKey);
            }

            public override int GetHashCode()
            {
                return this.ChannelFactoryKey.GetHashCode();
            }

            /// <summary>
            /// The copy keeps the URL, object name and reliable-session flag and replaces only the
            /// binding protocol.
            /// </summary>
            public ChannelKey CloneForProtocol(BindingProtocol protocol)
            {
                return new ChannelKey(
                    this.ChannelFactoryKey.ServerUrl,
                    this.ChannelFactoryKey.ServerObjectName,
                    new ConnectionBindingInfo(protocol, this.ChannelFactoryKey.ConnectionBindingInfo.UseReliableSession)
                );
            }
        }

        public TContract CreateChannel(ChannelKey channelKey, InstanceContext instanceContextIfDuplex)
        {
            var channelFactory = this.channelFactoryManager.GetChannelFactory(channelKey.ChannelFactoryKey, instanceContextIfDuplex);
            // The factory may come from the manager's cache, but each call creates a new channel.
            return channelFactory.CreateChannel();
        }

        private readonly ChannelFactoryManager<TContract> channelFactoryManager = new ChannelFactoryManager<TContract>();
        private readonly Dictionary<ChannelKey, ProxyWrapper<TContract>> channels = new Dictionary<ChannelKey, ProxyWrapper<TContract>>();
        private readonly object syncObject = new object();

        public static readonly ChannelManager<TContract> Instance = new ChannelManager<TContract>();
    }
}
