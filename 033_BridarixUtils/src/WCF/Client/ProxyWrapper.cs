/*
 * Wraps a WCF client channel for TContract and serves remoting call messages through Invoke.
 * Invoke creates the channel lazily through ChannelManager and opens it unless the call targets
 * ICommunicationObject or IMqClientChannel members. It forwards the message to the channel's own
 * RealProxy and passes any fault through overridable hooks, which may relogin and retry once.
 * Channel events register and unregister the wrapper with ConnectionManager, and a closed channel
 * is rebuilt. channelLock guards creation, opening, abort, close and disposal, while the use count
 * and timestamp let a lifecycle manager close idle wrappers.
 */
using System;
using System.Security.Principal;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using Bridarix.Utils.Utils;
using Bridarix.Utils.Threading;
using System.Threading;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.ServiceModel.Channels;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using Bridarix.Utils.WCF.Client;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Activation;
using IMessage = System.Runtime.Remoting.Messaging.IMessage;
using IMethodReturnMessage = System.Runtime.Remoting.Messaging.IMethodReturnMessage;
using System.Runtime.Remoting;

namespace Bridarix.Utils.WCF.Client
{
	/// <summary>
	/// Bundles the inputs for building a wrapper; every field except TransferMode is fixed at
	/// construction.
	/// </summary>
	public class ProxyWrapperCreationData<TContract>
	{
		public readonly String ServerUrl;
		public readonly string ServerObjectName;
		public readonly IProxyWrapperPolicy Policy;
		public readonly InstanceContext InstanceContextIfDuplex;
		// The transfer mode asked of ChannelManager, used once the protocol is detected
		public TransferMode TransferMode = TransferMode.Buffered;

		public ProxyWrapperCreationData(string serverUrl, string serverObjectName, IProxyWrapperPolicy policy, InstanceContext instanceContextIfDuplex)
		{
			this.ServerUrl = serverUrl;
			this.ServerObjectName = serverObjectName;
			this.Policy = policy;
			this.InstanceContextIfDuplex = instanceContextIfDuplex;
		}
	}

	/// <summary>
	/// Proxy wrapper that handles Invoke and exception translation. Client side.
	/// </summary>
	public class ProxyWrapper<TContract> : IDisposable, IProxyWrapper, ISupportAbort, ILifecycleManaged, ISupportActivity, IMqClientChannel
	{
		private IClientChannel wcfProxy;
		private RealProxy wcfRealProxy;
		private readonly ChannelManager<TContract>.ChannelKey channelKey;
		private object channelLock = new object();
		/// <summary>
		/// isOpening is true while a BeginOpen is pending; the channel event handlers check it so
		/// they don't block on channelLock, which the opening thread holds.
		/// </summary>
		private bool isDisposed = false, isOpened = false, isOpening = false;
		protected readonly IProxyWrapperPolicy policy;
		private readonly InstanceContext instanceContextIfDuplex;
		/// <summary>
		/// beginOpenAR and openingProxy survive an open timeout, so a later open resumes waiting on
		/// the same pending BeginOpen.
		/// </summary>
		private IAsyncResult beginOpenAR;
		/// <summary>
		/// Starts signaled; the Closed handler resets it while the channel is being rebuilt and
		/// sets it again when done.
		/// </summary>
		private readonly ManualResetEvent proxyRecreatedEvent = new ManualResetEvent(true);
		private IWCFPolicy wcfPolicy;
		private SecureClientConnectionContext secureClientConnectionContext;
		private ThreadSafeTimestamp timeStamp = new ThreadSafeTimestamp();
		private bool isUsed = false;
		/// <summary>
		/// Count of active uses; TryClose skips closing while it is above zero, and isUsed mirrors
		/// whether it is positive.
		/// </summary>
		private int useCount = 0;
		private IClientChannel openingProxy;

		public ProxyWrapper(ChannelManager<TContract>.ChannelKey channelKey, IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy,
			InstanceContext instanceContextIfDuplex = null, SecureClientConnectionContext secureClientConnectionContext = null)
		{
			this.channelKey = channelKey;
			this.policy = policy;
			this.instanceContextIfDuplex = instanceContextIfDuplex;
			this.wcfPolicy = wcfPolicy;
			this.secureClientConnectionContext = secureClientConnectionContext;
		}

		/// <summary>
		/// Occurs when the underlying communication channel closes.
		/// </summary>
		public event EventHandler Closed;

		bool ILifecycleManaged.IsLifecycleManaged()
		{
			// Only non-duplex wrappers are lifecycle-managed, so duplex channels carrying
			// callbacks are never closed for being idle.
			return this.instanceContextIfDuplex == null;
		}

		DateTime ILifecycleManaged.LastAccessed
		{
			get { return this.timeStamp.LastAccessed; }
		}

		void ILifecycleManaged.TryClose()
		{
			if (Thread.VolatileRead(ref this.useCount) > 0)
				return;
			// Idle wrappers get a graceful close with a 3-second timeout, falling back to abort.
			safeClose(TimeSpan.FromSeconds(3));
		}

		public string GetDescription()
		{
			if (!(this.channelKey == null))
				return string.Format("{0}:{1}", (object) this.channelKey.ChannelFactoryKey.ServerUrl,
					(object) this.channelKey.ChannelFactoryKey.ServerObjectName);
			return "?";
		}

		private TimeSpan getOpenTimeout()
		{
			// 25 seconds normally, 40 seconds when the binding uses a reliable session.
			if (!this.channelKey.ChannelFactoryKey.ConnectionBindingInfo.UseReliableSession)
				return TimeSpan.FromSeconds(25.0);
			return TimeSpan.FromSeconds(40.0);
		}

		void ISupportAbort.Abort()
		{
			lock (this.channelLock)
			{
				try
				{
					// Any exception is swallowed, including the case where no channel has been
					// created yet.
					this.wcfProxy.Abort();
				}
				catch (Exception ex)
				{
				}
			}
		}

		void ISupportActivity.BeginUse()
		{
			Interlocked.Increment(ref this.useCount);
			this.isUsed = true;
		}

		void ISupportActivity.EndUse()
		{
			this.isUsed = Interlocked.Decrement(ref this.useCount) > 0;
		}

		private void ensureProxy()
		{
			if (this.wcfProxy != null)
				return;
			this.createInnerChannel();
		}

		/// <summary>
		/// Builds a factory on each call, applies certificate settings, creates the channel and
		/// subscribes to its events. isOpened is cleared so the next non-lifecycle call opens the
		/// new channel.
		/// </summary>
		private void createInnerChannel()
		{
			ChannelFactory<TContract> channelFactory = ChannelManager<TContract>.Instance.CreateChannelFactory(this.channelKey,
				this.wcfPolicy, this.instanceContextIfDuplex);
			this.addSlaveCertificate(this.channelKey.ChannelFactoryKey, channelFactory);
			this.wcfProxy = (IClientChannel) channelFactory.CreateChannel();
			this.wcfProxy.Faulted += new EventHandler(this.InnerChannel_Faulted);
			this.wcfProxy.Closed += new EventHandler(this.InnerChannel_Closed);
			this.wcfProxy.Opened += new EventHandler(this.InnerChannel_Opened);
			// CreateChannel returns a transparent proxy; its RealProxy is what Invoke forwards
			// remoting messages to.
			this.wcfRealProxy = RemotingServices.GetRealProxy((object) this.wcfProxy);
			this.isOpened = false;
		}

		private void addSlaveCertificate(ChannelFactoryManager<TContract>.ChannelFactoryKey channelKey,
			ChannelFactory<TContract> channelFactory)
		{
			if (this.secureClientConnectionContext == null)
				return;
			// HTTPS expects a WSHttpBinding and every other protocol a NetTcpBinding; a different
			// binding type makes the cast throw.
			if (channelKey.ConnectionBindingInfo.BindingProtocol == BindingProtocol.Https)
				this.configureClientAuthenticationOverHttps(channelKey);
			else
				this.configureClientAuthenticationOverTcp(channelKey);
			this.setClientCertificate(channelFactory);
		}

		private void configureClientAuthenticationOverTcp(
			ChannelFactoryManager<TContract>.ChannelFactoryKey channelKey)
		{
			// Switches the binding to transport security with message credentials, using
			// certificates at both the message and transport levels.
			NetTcpBinding binding = (NetTcpBinding) BindingManager.Instance.GetBinding(channelKey.ConnectionBindingInfo);
			binding.Security.Mode = SecurityMode.TransportWithMessageCredential;
			binding.Security.Message.ClientCredentialType = MessageCredentialType.Certificate;
			binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;
		}

		private void configureClientAuthenticationOverHttps(
			ChannelFactoryManager<TContract>.ChannelFactoryKey channelKey)
		{
			WSHttpBinding binding = (WSHttpBinding) BindingManager.Instance.GetBinding(channelKey.ConnectionBindingInfo);
			binding.Security.Mode = SecurityMode.TransportWithMessageCredential;
			binding.Security.Message.ClientCredentialType = MessageCredentialType.Certificate;
			binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
		}

		private void setClientCertificate(ChannelFactory<TContract> channelFactory)
		{
			SecureClientConnectionContext clientConnectionContext = this.secureClientConnectionContext;
			if (clientConnectionContext == null)
				return;
			ClientCredentials endpointBehavior = channelFactory.Endpoint.Behaviors.Find<ClientCredentials>();
			// The server certificate must chain to a trusted root.
			endpointBehavior.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.ChainTrust;
			// A thumbprint takes precedence over a file path; when both are blank, no client
			// certificate is set.
			if (!string.IsNullOrWhiteSpace(clientConnectionContext.CertificateThumbprint))
				endpointBehavior.ClientCertificate.SetCertificate(clientConnectionContext.StoreLocation, clientConnectionContext.StoreName,
					X509FindType.FindByThumbprint, (object) clientConnectionContext.CertificateThumbprint);
			else if (!string.IsNullOrWhiteSpace(this.secureClientConnectionContext.CertificatePath))
			{
				X509Certificate2 x509Certificate2 = new X509Certificate2(this.secureClientConnectionContext.CertificatePath,
					this.secureClientConnectionContext.CertificatePassword);
				endpointBehavior.ClientCertificate.Certificate = x509Certificate2;
			}
		}

		private void recreateProxy()
		{
			this.createInnerChannel();
		}

		private void InnerChannel_Opened(object sender, EventArgs e)
		{
			this.timeStamp.Touch();
			// Registration is keyed by server URL, which is what reLogin's AbortAll uses to reach
			// every wrapper for that server.
			ConnectionManager.Instance.RegisterProxy(this.channelKey.ChannelFactoryKey.ServerUrl, (IProxyWrapper) this);
		}

		private void InnerChannel_Closed(object sender, EventArgs e)
		{
			ConnectionManager.Instance.UnregisterProxy(this.channelKey.ChannelFactoryKey.ServerUrl, (IProxyWrapper) this);
			EventHandler closed = this.Closed;
			if (closed != null)
				closed((object) this, new EventArgs());
			// While an open is pending, the opening thread holds channelLock, so the channel is
			// rebuilt without taking the lock.
			if (this.isOpening)
			{
				this.wcfProxy.Abort();
				this.recreateProxy();
			}
			else
			{
				lock (this.channelLock)
				{
					// On a disposed wrapper, the exception is thrown from inside the channel's
					// Closed event.
					if (this.isDisposed)
						throw new InvalidOperationException("Cannot use disposed object.");
					try
					{
						this.proxyRecreatedEvent.Reset();
						this.wcfProxy.Abort();
						this.recreateProxy();
					}
					finally
					{
						this.proxyRecreatedEvent.Set();
					}
				}
			}
		}

		private void InnerChannel_Faulted(object sender, EventArgs e)
		{
			// Faulted only aborts; aborting moves the channel to Closed, whose handler then
			// rebuilds it.
			if (this.isOpening)
			{
				this.wcfProxy.Abort();
			}
			else
			{
				lock (this.channelLock)
				{
					if (this.isDisposed)
						throw new ObjectDisposedException(typeof (ProxyWrapper<TContract>).Name);
					this.wcfProxy.Abort();
				}
			}
		}

		private void ensureProxyCreatedOptionallyOpen(bool doOpen)
		{
			lock (this.channelLock)
			{
				if (this.isDisposed)
					throw new ObjectDisposedException(typeof (ProxyWrapper<TContract>).Name);
				// Once the channel is open this returns at once; with doOpen false the channel is
				// only created, not opened.
				if (this.isOpened)
					return;
				this.ensureProxy();
				if (doOpen)
				{
					this.open();
					this.isOpened = true;
				}
			}
		}

		private void open()
		{
			TimeSpan openTimeout = this.getOpenTimeout();
			// After an earlier timeout isOpening is still true, so no second BeginOpen is started;
			// the earlier one is awaited again.
			if (!this.isOpening)
			{
				this.isOpening = true;
				try
				{
					this.openingProxy = this.wcfProxy;
					this.beginOpenAR = this.openingProxy.BeginOpen((AsyncCallback) null, (object) null);
				}
				catch (Exception ex)
				{
					this.isOpening = false;
					this.beginOpenAR = (IAsyncResult) null;
					this.openingProxy = null;
					throw;
				}
			}
			if (!this.beginOpenAR.AsyncWaitHandle.WaitOne(openTimeout, true))
				throw new TimeoutException("Timeout!");
			try
			{
				// EndOpen rethrows any open failure; the finally clears the pending state either
				// way.
				this.openingProxy.EndOpen(this.beginOpenAR);
			}
			finally
			{
				this.isOpening = false;
				this.beginOpenAR = (IAsyncResult) null;
				this.openingProxy = null;
			}
		}

		public void Dispose()
		{
			lock (this.channelLock)
			{
				this.cleanup();
				this.isDisposed = true;
			}
		}

		private void cleanup()
		{
			try
			{
				// The handlers are removed before Close so the Closed handler doesn't rebuild a
				// channel during disposal; if Close throws, the channel is aborted and any further
				// error is swallowed.
				this.wcfProxy.Closed -= new EventHandler(this.InnerChannel_Closed);
				this.wcfProxy.Faulted -= new EventHandler(this.InnerChannel_Faulted);
				this.wcfProxy.Opened -= new EventHandler(this.InnerChannel_Opened);
				this.wcfProxy.Close();
			}
			catch
			{
				try
				{
					this.wcfProxy.Abort();
				}
				catch
				{
				}
			}
		}

		internal void reLogin(string serverUrl)
		{
			// Locking on the interned URL string serializes relogin across every wrapper in the
			// process for the same server, so each server's connections are aborted and
			// re-authenticated one at a time.
			lock (string.Intern(serverUrl))
			{
				ConnectionManager.Instance.AbortAll(serverUrl);
				this.policy.InvalidateSecuritySessionAndTryRelogin(serverUrl);
			}
		}

		public IMessage Invoke(IMessage msg, bool isSecondAttempt = false)
		{
			if (this.isDisposed)
				throw new ObjectDisposedException(typeof (ProxyWrapper<TContract>).Name);
			string str = (string) msg.Properties["__TypeName"];
			// For example, a contract method gives doOpen true; ICommunicationObject.Open gives
			// isOpen true, so the channel opens and an empty return comes back without forwarding;
			// ICommunicationObject.Close only ensures the channel exists, then forwards.
			bool doOpen = !str.StartsWith("System.ServiceModel.ICommunicationObject") && !str.StartsWith(typeof (IMqClientChannel).FullName);
			bool isOpen = !doOpen && ((string) msg.Properties["__MethodName"]).Equals("Open");
			this.ensureProxyCreatedOptionallyOpen(doOpen || isOpen);
			if (isOpen)
				return (IMessage) new ReturnMessage((Exception) null, (IMethodCallMessage) null);
			// The timestamp is touched before and after the call, so LastAccessed reflects
			// long-running calls too.
			this.timeStamp.Touch();
			IMethodReturnMessage result;
			using (new ProxyActivityScope(this))
				result = (IMethodReturnMessage) this.wcfRealProxy.Invoke(msg);
			this.timeStamp.Touch();
			if (result.Exception != null)
			{
				Exception translated = this.translateServerException(result.Exception);
				return this.handleException(translated, isSecondAttempt, msg, result);
			}
			return (IMessage) result;
		}

		protected virtual IMessage handleException(Exception translatedException, bool isSecondAttempt, IMessage msg, IMethodReturnMessage retMsg)
		{
			// A retry happens only on the first attempt and only when the subclass reports an
			// expired session, so at most one relogin and one retry happen per call; the base
			// class never retries.
			if (!isSecondAttempt && this.hasSessionExpired(translatedException))
			{
				this.reLogin(this.serverUrl);
				return this.Invoke(msg, true);
			}
			// The result is built by translating the original exception again, not from
			// translatedException.
			return (IMessage) new ReturnMessage(this.translateServerException(retMsg.Exception), (IMethodCallMessage) msg);
		}

		protected string serverUrl
		{
			get { return this.channelKey.ChannelFactoryKey.ServerUrl; }
		}

		protected virtual bool hasSessionExpired(Exception translatedException)
		{
			return false;
		}

		private static bool isCommError(Exception e)
		{
			return e is CommunicationException && !(e is FaultException);
		}

		/// <summary>
		/// Runs under channelLock; a failed graceful close falls back to abort, and any further
		/// error is swallowed.
		/// </summary>
		private void safeClose(TimeSpan timeout)
		{
			lock (this.channelLock)
			{
				try
				{
					this.wcfProxy.Close(timeout);
				}
				catch (Exception ex)
				{
					try
					{
						this.wcfProxy.Abort();
					}
					catch (Exception ex1)
					{
					}
				}
			}
		}

		private void handleException(IMessage callMessage, ref IMethodReturnMessage returnMessage)
		{
			Exception exception = returnMessage.Exception;
			returnMessage = new ReturnMessage(this.translateServerException(returnMessage.Exception),
				(IMethodCallMessage) callMessage);
		}

		/// <summary>
		/// Base behavior returns the exception unchanged; subclasses map server faults here, and
		/// the result feeds hasSessionExpired.
		/// </summary>
		protected virtual Exception translateServerException(Exception exception)
		{
			return exception;
		}
	}
}
