/*
 * Hands out client proxies for one service contract and caches the wrappers and factories behind
 * them. GetProxy and GetClientProxy both go through GetClientProxyInternal. For an explicit
 * protocol it builds a ProxyWrapper at once through GetWrappedChannelInternal; otherwise it
 * returns a ClientProxy that waits for its first call to detect the protocol.
 * GetWrappedChannelInternal caches wrappers by ChannelKey under a lock, while CreateChannel and
 * CreateChannelFactory use the per-key factory cache in ChannelFactoryManager. ChannelKey wraps a
 * ChannelFactoryKey, so equal keys find the same cached wrapper and the same factory.
 */
namespace Bridarix.Utils.WCF.Client;

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Bridarix.Utils.WCF.ProtocolDetection;

/// <summary>
/// Manages underlying IChannel instances.
/// </summary>
/// <typeparam name="TContract">The service contract for a WCF client.</typeparam>
public class ChannelManager<TContract>
{
    /// <summary>
    /// Default shared instance.
    /// </summary>
    public static readonly ChannelManager<TContract> Instance = new ChannelManager<TContract>();

    public TContract GetProxy(
        string serverUrl, string serverObjectName,
        IProxyWrapperPolicy policy,
        IWCFPolicy wcfPolicy,
        IEnumerable<KeyValuePair<string, Object>> callContextData = null,
        InstanceContext instanceContextIfDuplex = null,
        BindingProtocol? requestedProtocol = null,
        bool useReliableSession = false,
        bool cacheChannel = true,
        TransferMode transferMode = TransferMode.Buffered
    )
    {
        // GetProxy passes no SecureClientConnectionContext, so the internal call gets null for it.
        var clientProxy = this.GetClientProxyInternal(serverUrl, serverObjectName,
            policy,
            wcfPolicy,
            callContextData,
            instanceContextIfDuplex,
            requestedProtocol,
            useReliableSession,
            cacheChannel,
            transferMode: transferMode);

        // The cast works because ClientProxy.CanCastTo accepts TContract; every call on the result
        // is routed to ClientProxy.Invoke.
        return (TContract)clientProxy.GetTransparentProxy();
    }

    public ClientProxy<TContract> GetClientProxy(
        string serverUrl, string serverObjectName,
        IProxyWrapperPolicy policy,
        IWCFPolicy wcfPolicy,
        IEnumerable<KeyValuePair<string, Object>> callContextData = null,
        InstanceContext instanceContextIfDuplex = null,
        BindingProtocol? requestedProtocol = null,
        bool useReliableSession = false,
        bool cacheChannel = true,
        SecureClientConnectionContext secureClientConnectionContext = null,
        TransferMode transferMode = TransferMode.Buffered
    )
    {
        return GetClientProxyInternal(serverUrl, serverObjectName,
            policy,
            wcfPolicy,
            callContextData,
            instanceContextIfDuplex,
            requestedProtocol,
            useReliableSession,
            cacheChannel,
            secureClientConnectionContext,
            transferMode);
    }

	/// <summary>
	/// Create and open a client to a specified server and object name.
	/// </summary>
	/// <param name="serverUrl">Domain and port of server.</param>
	/// <param name="serverObjectName">Expected name of the object (can be in brackets).</param>
	/// <param name="instanceContextIfDuplex">The instance context (in case of a duplex channel).</param>
	/// <param name="requestedProtocol">The requested binding protocol. If null, will be automatically detected.</param>
	/// <param name="useReliableSession">Reliable transfer via TCP.</param>
	/// <param name="cacheChannel">If true, will reuse the WCF channel managed by this manager. Unless you have good reason, this should be true because re-use increases performance.</param>
	/// <param name="secureClientConnectionContext">Information on how the client is connecting to the server (well-known or not).</param>
	internal ClientProxy<TContract> GetClientProxyInternal(
		string serverUrl, string serverObjectName,
		IProxyWrapperPolicy policy,
		IWCFPolicy wcfPolicy,
		IEnumerable<KeyValuePair<string, Object>> callContextData = null,
		InstanceContext instanceContextIfDuplex = null,
		BindingProtocol? requestedProtocol = null,
		bool? useReliableSession = null,
		bool cacheChannel = true,
		SecureClientConnectionContext secureClientConnectionContext = null,
		TransferMode transferMode = TransferMode.Buffered)
	{
		ClientProxy<TContract> retval;

		var preetyMuchCreationData = new ProxyWrapperCreationData<TContract>(serverUrl, serverObjectName,
			policy,
			instanceContextIfDuplex) { TransferMode = transferMode };

		// With an explicit protocol the wrapper is fetched or built now. useReliableSession must
		// then be non-null, and both public entry points pass a plain bool.
		if (requestedProtocol != null)
		{
			retval = new ClientProxy<TContract>(
				this.GetWrappedChannelInternal(
					preetyMuchCreationData, requestedProtocol.Value, useReliableSession.Value,
					wcfPolicy, cacheChannel, secureClientConnectionContext),
				callContextData, wcfPolicy);
		}
		else
		{
			// Without a protocol nothing is connected yet. ClientProxy detects the protocol on its
			// first call and always caches the resulting wrapper, whatever cacheChannel was passed
			// here.
			retval = new ClientProxy<TContract>(preetyMuchCreationData, callContextData, wcfPolicy, secureClientConnectionContext);
		}

		return retval;
	}

	internal ProxyWrapper<TContract> GetWrappedChannelInternal(
		ProxyWrapperCreationData<TContract> creationData,
		BindingProtocol protocol,
		bool useReliableSession,
		IWCFPolicy wcfPolicy,
		bool cacheChannel,
		SecureClientConnectionContext secureClientConnectionContext = null)
	{
		// TransferMode belongs to the binding info and so to the key. For example, Buffered and
		// Streamed requests to the same server and object get separate wrappers and factories.
		var bindingInfo = new ConnectionBindingInfo(bindingProtocol: protocol, useReliableSession: useReliableSession, transferMode: creationData.TransferMode);

		// The policy's AdditionalChannelFactoryData joins the key too, so policies with different
		// data never share a cached wrapper or factory.
		var channelKey = new ChannelKey(
			urlOfServer: creationData.ServerUrl,
			serverObjectName: creationData.ServerObjectName,
			connectionBindingInfo: bindingInfo,
			additionalChannelFactoryData: wcfPolicy.AdditionalChannelFactoryData);

		ProxyWrapper<TContract> retval;

		// Both branches run under the lock, so wrapper creation is serialized even when nothing is
		// cached.
		lock (this.syncObject)
		{
			if (cacheChannel)
			{
				if (!this.channels.TryGetValue(channelKey, out retval))
				{
					// The first caller's policy, duplex context and connection context shape the
					// cached wrapper; later callers with an equal key get that same wrapper.
					retval = wcfPolicy.CreateProxyWrapper<TContract>(channelKey, creationData.Policy, wcfPolicy,
						creationData.InstanceContextIfDuplex, secureClientConnectionContext);
					this.channels.Add(channelKey, retval);
				}
			}
			else
			{
				// An uncached wrapper is not stored here, so each call returns a new one held only
				// by the caller.
				retval = wcfPolicy.CreateProxyWrapper<TContract>(channelKey, creationData.Policy, wcfPolicy,
					creationData.InstanceContextIfDuplex, secureClientConnectionContext);
			}
		}

		return retval;
	}

	public TContract CreateChannel(ChannelKey channelKey, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex)
	{
		// Each call makes a new channel from the factory shared by all equal keys.
		var factory = this.channelFactoryManager.GetChannelFactory(channelKey.ChannelFactoryKey,
			wcfPolicy,
			instanceContextIfDuplex);

		return factory.CreateChannel();
	}

	public ChannelFactory<TContract> CreateChannelFactory(ChannelKey channelKey, IWCFPolicy wcfPolicy, InstanceContext instanceContextIfDuplex)
	{
		// Returns the cached factory itself, the same instance every caller with an equal key
		// receives.
		return this.channelFactoryManager.GetChannelFactory(channelKey.ChannelFactoryKey,
			wcfPolicy,
			instanceContextIfDuplex);
	}

	private readonly ChannelFactoryManager<TContract> channelFactoryManager =
		new ChannelFactoryManager<TContract>();

	private readonly Dictionary<ChannelKey, ProxyWrapper<TContract>> channels =
		new Dictionary<ChannelKey, ProxyWrapper<TContract>>();

	private readonly object syncObject = new object();

	#region ChannelKey

	#region class ChannelKey

	/// <summary>
	/// A key to be used in a Dictionary to retrieve an active channel for particular circumstances.
	/// </summary>
	public class ChannelKey : IEquatable<ChannelKey>
	{
		/// <summary>
		/// Holds all of the key's data; equality and hashing below delegate to it entirely.
		/// </summary>
		internal readonly ChannelFactoryManager<TContract>.ChannelFactoryKey ChannelFactoryKey;

		public ChannelKey(string urlOfServer, string serverObjectName, ConnectionBindingInfo connectionBindingInfo,
			string additionalChannelFactoryData)
		{
			this.ChannelFactoryKey = new ChannelFactoryManager<TContract>.ChannelFactoryKey(urlOfServer, serverObjectName,
				connectionBindingInfo, additionalChannelFactoryData);
		}

		#region IEquatable<ChannelKey> implementation

		public bool Equals(ChannelKey other)
		{
			// Goes through ChannelFactoryKey's == operator, which compares the four fields when
			// both sides are non-null.
			return (this.ChannelFactoryKey == other.ChannelFactoryKey);
		}

		public static bool operator ==(ChannelKey a, ChannelKey b)
		{
			if ((object)a == null || (object)b == null)
				return System.Object.Equals(a, b);

			return a.Equals(b);
		}

		public static bool operator !=(ChannelKey a, ChannelKey b)
		{
			if (a == null || b == null)
				return !System.Object.Equals(a, b);

			return !(a.Equals(b));
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			ChannelKey key = obj as ChannelKey;

			if (key == null)
				return false;

			return Equals(key);
		}

		public override int GetHashCode()
		{
			return this.ChannelFactoryKey.GetHashCode();
		}

		#endregion

		/// <summary>
		/// Copies URL, object name, reliable-session flag, transfer mode and extra data, changing
		/// only the protocol. For example, an Https key cloned for SecureWebSocket differs only in
		/// protocol, so it hashes and caches separately.
		/// </summary>
		public ChannelKey CloneForProtocol(BindingProtocol protocol)
		{
			var connectionBindingInfo = new ConnectionBindingInfo(
				protocol, this.ChannelFactoryKey.ConnectionBindingInfo.UseReliableSession, this.ChannelFactoryKey.ConnectionBindingInfo.TransferMode);

			return new ChannelKey(this.ChannelFactoryKey.ServerUrl, this.ChannelFactoryKey.ServerObjectName,
				connectionBindingInfo, this.ChannelFactoryKey.AdditionalChannelFactoryData);
		}
	}
	#endregion

	#endregion
}
