/*
 * Serves as the backing proxy for contract T and can put off creating the real channel until the
 * first call. It is built either with a ready ProxyWrapper or with creation data. In the second
 * case ensureChannelCreated detects the server's protocol through ClientProtocolManager and gets a
 * cached wrapper from ChannelManager<T>.Instance. Invoke sends IMqClientChannel calls to the
 * wrapper by reflection and every other call to the wrapper's own Invoke, after setting the call
 * context data.
 */
namespace Bridarix.Utils.WCF.Client;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Bridarix.Utils.WCF.ProtocolDetection;

/// <summary>
/// ClientProxy may delay the retrieval of the underlying channel to a service.
/// Once a method is invoked, the underlying channel is retrieved if needed and the method is invoked on it.
/// 
/// ClientProxy also provides access to the underlying channel if required from the outside.
/// </summary>
/// <typeparam name="T"></typeparam>
public class ClientProxy<T>: RealProxy, IRemotingTypeInfo
{
	/// <summary>
	/// Volatile so the unlocked first check in ensureChannelCreated sees a wrapper published by
	/// another thread.
	/// </summary>
	private volatile ProxyWrapper<T> wrapper = null;
	private readonly object syncObject = new object();
	private readonly ProxyWrapperCreationData<T> proxyCreationData;
	private readonly IEnumerable<KeyValuePair<string, Object>> callContextData;
	private readonly IWCFPolicy wcfPolicy;
	private readonly SecureClientConnectionContext secureClientConnectionContext;

	public ClientProxy(ProxyWrapper<T> wrapper,
		IEnumerable<KeyValuePair<string, Object>> callContextData, IWCFPolicy wcfPolicy)
		: base(typeof(T))
	{
		if (wrapper == null)
		{
			throw new ArgumentNullException("wrapper");
		}
		if (wcfPolicy == null)
		{
			throw new System.ArgumentNullException("wcfPolicy");
		}

		this.wrapper = wrapper;
		this.callContextData = callContextData;
		this.wcfPolicy = wcfPolicy;
	}

	public ClientProxy(ProxyWrapperCreationData<T> proxyCreationData, IEnumerable<KeyValuePair<string, Object>> callContextData, IWCFPolicy wcfPolicy, SecureClientConnectionContext secureClientConnectionContext = null)
		: base(typeof(T))
	{
		if (proxyCreationData == null)
		{
			throw new ArgumentNullException("proxyCreationData");
		}
		if (wcfPolicy == null)
		{
			throw new System.ArgumentNullException("wcfPolicy");
		}

		this.proxyCreationData = proxyCreationData;
		this.callContextData = callContextData;
		this.wcfPolicy = wcfPolicy;
		this.secureClientConnectionContext = secureClientConnectionContext;
	}

	/// <summary>
	/// Call this every time before a method is invoked.
	/// </summary>
	private void ensureChannelCreated()
	{
		if (wrapper == null)
		{
			lock (this.syncObject)
			{
				// Checked again inside the lock so threads racing past the first check create only
				// one wrapper.
				if (wrapper == null)
				{
					string serverUrl = proxyCreationData.ServerUrl;
					var serverKey = wcfPolicy.GetServerKey(serverUrl);
					var protocolInfo = ClientProtocolManager.Instance.GetProtocolForServerWithProtocolDetection(serverKey);

					if (protocolInfo == null)
					{
						// The throw leaves wrapper null, so the next call tries detection again.
						throw new CommunicationException("The protocol to be used with the server is unknown.");
					}

					wrapper = ChannelManager<T>.Instance.GetWrappedChannelInternal(proxyCreationData,
						protocolInfo.Protocol, protocolInfo.UseReliableSession,
						this.wcfPolicy,
						true,
						this.secureClientConnectionContext);
				}
			}
		}
	}

	public override IMessage Invoke(IMessage msg)
	{
		// Calls are picked out by the message's type name. IMqClientChannel members run directly
		// on the wrapper by reflection, without setting call context data.
		if (((string)msg.Properties["__TypeName"]).StartsWith(typeof(IMqClientChannel).FullName))
		{
			ensureChannelCreated();

			if (wrapper == null)
				throw new Exception("ExtendedProxy: the wrapper has not been created yet, probably because the protocol to be used could not be determined.");
			var callMessage = (IMethodCallMessage)msg;
			var method = (MethodInfo)callMessage.MethodBase;
			object retVal;

			var args = callMessage.Args;

			try
			{
				retVal = method.Invoke(wrapper, args);
			}
			catch (TargetInvocationException e)
			{
				// Unwraps the reflection exception so the caller sees the exception the wrapper
				// method threw.
				return new ReturnMessage(e.InnerException, callMessage);
			}

			// Passing args back as out arguments returns any ref or out values the method wrote.
			return new ReturnMessage(retVal,
				args, args.Length,
				callMessage.LogicalCallContext,
				callMessage);
		}
		else
		{
			if (this.callContextData != null)
			{
				foreach (var keyValuePair in this.callContextData)
				{
					// The entries are set in the calling thread's logical call context before the
					// call so they flow with it; nothing here removes them afterwards.
					CallContext.LogicalSetData(keyValuePair.Key, keyValuePair.Value);
				}
			}

			ensureChannelCreated();

			return wrapper.Invoke(msg, false);
		}
	}

	public bool CanCastTo(Type toType, object o)
	{
		// Allows casts of the proxy to T, to any type T derives from or implements, and to the
		// three channel interfaces.
		return toType.IsAssignableFrom(typeof(T))
			   || (toType == typeof(IChannel))
			   || (toType == typeof(IClientChannel))
			   || (toType == typeof(IMqClientChannel));
	}

	public string TypeName
	{
		get
		{
			return typeof(T).FullName;
		}
		// The setter ignores assignments, so the name always reports T.
		set
		{
		}
	}
}
