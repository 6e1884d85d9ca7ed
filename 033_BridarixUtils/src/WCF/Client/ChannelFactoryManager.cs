/*
 * Caches one WCF ChannelFactory per distinct ChannelFactoryKey for a single contract type and
 * builds missing factories on demand. GetChannelFactory looks the key up under a lock. On a miss
 * it calls createFactory, which resolves the endpoint through the IWCFPolicy, takes the binding
 * from BindingManager, picks a duplex or plain factory, adds the policy's endpoint behaviors and
 * can turn off certificate revocation checks. The nested ChannelFactoryKey gives the value
 * equality and hash code the dictionary needs, so keys built separately from the same four values
 * find the same factory.
 */
namespace Bridarix.Utils.WCF.Client;

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

/// <summary>
/// Manage active channels. Should be singletons in order to cache ChannelFactories.
/// </summary>
/// <typeparam name="TContract"></typeparam>
internal class ChannelFactoryManager<TContract>
{
    /// <summary>
    /// Gets the channel factory. It will be created if doesn't exist yet. Otherwise there would be a memory leak.
    /// </summary>
    /// <param name="factoryKey">Identifies the server, the object and the protocol to be used.</param>
    /// <param name="instanceContextIfDuplex">Context for duplex channels.</param>
    /// <param name="wcfPolicy">Options for Windows Communication Foundation.</param>
    /// <returns></returns>
    public ChannelFactory<TContract> GetChannelFactory(
        ChannelFactoryKey factoryKey, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex = null)
    {
        // Lookup, creation and insertion all run under one lock, so concurrent callers with equal
        // keys get one factory instance; a slow createFactory also holds up lookups for other
        // keys.
        lock( this.syncObject )
        {
            ChannelFactory<TContract> factory;

            if( !this.channelFactories.TryGetValue(factoryKey, out factory) )
            {
                // Only the first request for a key shapes the factory: later callers with an equal
                // key get it as built, whatever policy or context they pass.
                factory = this.createFactory(factoryKey, instanceContextIfDuplex, wcfPolicy);
                // The entry is stored under the key the caller passed, even when createFactory
                // built the factory from a rewritten copy.
                this.channelFactories.Add(factoryKey, factory);
            }
                
            return factory;
        }
    }

    /// <summary>
    /// Creates the factory described by <see cref="ChannelFactoryKey"/>.
    /// </summary>
    /// <param name="factoryKey">The factory key.</param>
    /// <param name="instanceContextIfDuplex">The instance context if duplex.</param>
    /// <param name="wcfPolicy">The Windows Communciation Framework policy.</param>
    /// <returns></returns>
    private ChannelFactory<TContract> createFactory(
        ChannelFactoryKey factoryKey, InstanceContext instanceContextIfDuplex, IWCFPolicy wcfPolicy)
    {
        // Make sure we don't create an additional channel factory for SecureWebSocket.
        if( factoryKey.ServerObjectName == "ChatServer" && factoryKey.ConnectionBindingInfo.BindingProtocol == BindingProtocol.Https )
        {
            // A ChatServer request over Https is rebuilt as SecureWebSocket without reliable
            // session, keeping URL, object name and extra data. Only this local copy changes, so
            // the factory is cached under the Https key while its endpoint and binding are
            // SecureWebSocket ones.
            factoryKey = new ChannelFactoryKey(factoryKey.ServerUrl, factoryKey.ServerObjectName,
                new ConnectionBindingInfo(
                    bindingProtocol: BindingProtocol.SecureWebSocket, useReliableSession: false
                ),
                factoryKey.AdditionalChannelFactoryData);
        }

        var endpoint = wcfPolicy.GetEndpointAddressOnClient(factoryKey.ServerUrl, factoryKey.ConnectionBindingInfo, factoryKey.ServerObjectName);

        var connectionBindingInfo = factoryKey.ConnectionBindingInfo;

        var binding = BindingManager.Instance.GetBinding(connectionBindingInfo);

        var protocolSupportsDuplex = ProtocolTypeInfo.GetProtocolTypeInfo(connectionBindingInfo.BindingProtocol).SupportsDuplex;

        // A duplex factory is made only when a context is given and the protocol supports duplex.
        // Otherwise the context goes unused and a plain factory results.
        var factory = (instanceContextIfDuplex != null && protocolSupportsDuplex) ?
            wcfPolicy.CreateDuplexChannelFactory<TContract>(instanceContextIfDuplex, binding, endpoint) :
            wcfPolicy.CreateChannelFactory<TContract>(binding, endpoint);

        foreach (var behavior in wcfPolicy.GetEndpointBehaviors<TContract>())
        {
            factory.Endpoint.Behaviors.Add(behavior);
        }

        var clientCredentials = factory.Endpoint.Behaviors.Find<System.ServiceModel.Description.ClientCredentials>();

        // When set, every channel from this factory accepts the server certificate without
        // checking revocation.
        if (wcfPolicy.NoCertRevocationCheck)
        {
            clientCredentials.ServiceCertificate.Authentication.RevocationMode =
                System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
        }

        return factory;
    }

    private readonly object syncObject = new object();
    private readonly Dictionary<ChannelFactoryKey, ChannelFactory<TContract>> channelFactories = new Dictionary<ChannelFactoryKey, ChannelFactory<TContract>>();

    /// <summary>
    /// The fields are readonly, so a key's fields cannot be reassigned after it is used as a
    /// dictionary key.
    /// </summary>
    internal class ChannelFactoryKey:IEquatable<ChannelFactoryKey>
    {
        public readonly string ServerUrl;
        public readonly string ServerObjectName;
        public readonly ConnectionBindingInfo ConnectionBindingInfo;
        public readonly string AdditionalChannelFactoryData;

        public ChannelFactoryKey(string serverUrl, string serverObjectName, ConnectionBindingInfo connectionBindingInfo, string additionalChannelFactoryData)
        {
            ServerUrl = serverUrl;
            ServerObjectName = serverObjectName;
            this.ConnectionBindingInfo = connectionBindingInfo;
            this.AdditionalChannelFactoryData = additionalChannelFactoryData;
        }

        #region IEquatable<ChannelKey> implementation

        public bool Equals(ChannelFactoryKey other)
        {
            // Strings compare ordinally and case-sensitively, so URLs differing only in case give
            // different keys.
            return (
                  (this.ServerUrl == other.ServerUrl)
                  && (this.ServerObjectName == other.ServerObjectName)
                  && (this.ConnectionBindingInfo == other.ConnectionBindingInfo)
                  && (this.AdditionalChannelFactoryData == other.AdditionalChannelFactoryData)
                  );
        }

        public static bool operator ==(ChannelFactoryKey a, ChannelFactoryKey b)
        {
            // Casting to object avoids re-entering this operator; with a null side, Object.Equals
            // is true only if both are null.
            if ((object)a == null || (object)b == null)
                return System.Object.Equals(a, b);

            return a.Equals(b);
        }

        public static bool operator !=(ChannelFactoryKey a, ChannelFactoryKey b)
        {
            if (a == null || b == null)
                return !System.Object.Equals(a, b);

            return !(a.Equals(b));
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            ChannelFactoryKey key = obj as ChannelFactoryKey;

            if (key == null)
                return false;

            return Equals(key);
        }

        public override int GetHashCode()
        {
            // Each hash step multiplies by 23 and adds the next field's hash, starting from 391.
            // For example, field hashes 1, 2 and 3 with null extra data give
            // (((391+1)*23+2)*23+3)*23 = 4770591. Only the extra data may be null and it then adds
            // 0; the other three fields must be non-null.
            return (((((unchecked(17 * 23) + this.ServerUrl.GetHashCode())
                        * 23) + this.ServerObjectName.GetHashCode())
                        * 23) + this.ConnectionBindingInfo.GetHashCode())
                        * 23 + (this.AdditionalChannelFactoryData?.GetHashCode() ?? 0);
        }
        #endregion
    }
}
