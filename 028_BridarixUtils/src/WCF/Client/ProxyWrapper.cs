/*
 * Wraps a WCF client channel for TContract behind remoting-style Invoke calls. The channel is
 * built lazily from ChannelManager's factory, opened on the first contract call, and each call
 * message is forwarded to the channel's RealProxy. When the channel closes, the wrapper is
 * unregistered from ConnectionManager, its Closed event is raised and a fresh unopened channel
 * replaces the old one, so the wrapper stays usable after a fault or an idle close. Opening and
 * channel swaps share channelLock, use is counted for TryClose, and a failed call may be retried
 * once after a re-login.
 */
using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using Bridarix.Utils.Utils;

namespace Bridarix.Utils.WCF.Client
{
    public class ProxyWrapper<TContract> : IDisposable, IProxyWrapper, ISupportAbort, ILifecycleManaged, ISupportActivity, IMqClientChannel
    {
        /// <summary>
        /// The channel currently in use; null until the first ensureProxy, and replaced whenever
        /// the channel closes.
        /// </summary>
        private IClientChannel wcfProxy = null;
        /// <summary>
        /// The remoting RealProxy behind wcfProxy's transparent proxy; Invoke hands call messages
        /// straight to it.
        /// </summary>
        private System.Runtime.Remoting.Proxies.RealProxy wcfRealProxy = null;
        private readonly ChannelManager<TContract>.ChannelKey channelKey;
        private bool isDisposed;
        /// <summary>
        /// isOpened is cleared with every new channel so that the next contract call opens it;
        /// isOpening stays true after a timed-out open so that the pending BeginOpen is reused.
        /// </summary>
        bool isOpened;
        bool isOpening;

        protected readonly IProxyWrapperPolicy policy;

        private readonly System.ServiceModel.InstanceContext instanceContextIfDuplex;
        private readonly object channelLock = new object();
        private readonly IWCFPolicy wcfPolicy;
        private readonly ManualResetEvent proxyRecreatedEvent = new ManualResetEvent(true);
        private readonly ThreadSafeTimestamp timeStamp = new ThreadSafeTimestamp();
        private SecureClientConnectionContext secureClientConnectionContext;
        /// <summary>
        /// Counts BeginUse calls not yet matched by EndUse, updated with Interlocked; TryClose
        /// leaves the channel alone while the count is above zero.
        /// </summary>
        private int activeUseCount;

        public ProxyWrapper(ChannelManager<TContract>.ChannelKey channelKey, IProxyWrapperPolicy policy, IWCFPolicy wcfPolicy, System.ServiceModel.InstanceContext instanceContextIfDuplex = null,
                SecureClientConnectionContext secureClientConnectionContext = null)
        {
            this.channelKey = channelKey;
            this.policy = policy;
            this.instanceContextIfDuplex = instanceContextIfDuplex;
            this.wcfPolicy = wcfPolicy;
            this.secureClientConnectionContext = secureClientConnectionContext;
        }

        public event EventHandler Closed;

        void ISupportActivity.BeginUse()
        {
            Interlocked.Increment(ref activeUseCount);
        }

        void ISupportActivity.EndUse()
        {
            Interlocked.Decrement(ref activeUseCount);
        }

        bool ILifecycleManaged.IsLifecycleManaged()
        {
            return instanceContextIfDuplex == null;
        }

        DateTime ILifecycleManaged.LastAccessed
        { get { return timeStamp.LastAccessed; } }

        void ILifecycleManaged.TryClose()
        {
            if (Thread.VolatileRead(ref activeUseCount) > 0)
            {
                return;
            }
            // Closing raises the channel's Closed event, so InnerChannel_Closed unregisters the
            // wrapper and installs a fresh unopened channel that the next call reopens.
            this.safeClose(new TimeSpan(0, 0, 3));
        }

        public string GetDescription()
        {
            return (channelKey != null ? string.Format("{0}:{1}", channelKey.ChannelFactoryKey.ServerUrl, channelKey.ChannelFactoryKey.ServerObjectName) : "?");
        }

        private TimeSpan getOpenTimeout()
        {
            // Reliable sessions get 40 seconds to open; other bindings get 25.
            return (channelKey.ChannelFactoryKey.ConnectionBindingInfo.UseReliableSession ? TimeSpan.FromSeconds(40) : TimeSpan.FromSeconds(25));
        }

        void ISupportAbort.Abort()
        {
            // Any exception from Abort is swallowed, including one raised when no channel has been
            // created yet.
            lock (this.channelLock)
            {
                try
                {
                    wcfProxy.Abort();
                }
                catch (Exception)
                { }
            }
        }

        private void ensureProxy()
        {
            if (this.wcfProxy != null)
            {
                return;
            }
            this.createInnerChannel();
        }

        private void createInnerChannel()
        {
            var channelFactory = ChannelManager<TContract>.Instance.CreateChannelFactory(this.channelKey, wcfPolicy, this.instanceContextIfDuplex);
            // Certificate settings go onto the binding and factory before CreateChannel, so the
            // new channel is built with them.
            addSlaveCertificate(this.channelKey.ChannelFactoryKey, channelFactory);

            this.wcfProxy = (IClientChannel)channelFactory.CreateChannel();
            // These handlers track registration and replace the channel; cleanup removes the same
            // handlers before its own Close.
            this.wcfProxy.Faulted += new EventHandler(this.InnerChannel_Faulted);
            this.wcfProxy.Closed += new EventHandler(this.InnerChannel_Closed);
            this.wcfProxy.Opened += new EventHandler(this.InnerChannel_Opened);
            this.wcfRealProxy = System.Runtime.Remoting.RemotingServices.GetRealProxy(this.wcfProxy);
            this.isOpened = false;
        }

        private void addSlaveCertificate(ChannelFactoryManager<TContract>.ChannelFactoryKey channelKey, ChannelFactory<TContract> channelFactory)
        {
            if (this.secureClientConnectionContext == null)
                return;

            // HttpHttps casts the binding to WSHttpBinding and every other protocol casts it to
            // NetTcpBinding; a binding of another type fails with InvalidCastException.
            if (channelKey.ConnectionBindingInfo.BindingProtocol == BindingProtocol.HttpHttps)
                configureClientAuthenticationOverHttps(channelKey);
            else
                configureClientAuthenticationOverTcp(channelKey);

            setClientCertificate(channelFactory);
        }

        private void configureClientAuthenticationOverTcp(ChannelFactoryManager<TContract>.ChannelFactoryKey channelKey)
        {
            var binding = (System.ServiceModel.NetTcpBinding)BindingManager.Instance.GetBinding(channelKey.ConnectionBindingInfo);
            binding.Security.Mode = System.ServiceModel.SecurityMode.TransportWithMessageCredential;
            binding.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Certificate;
            binding.Security.Transport.ClientCredentialType = System.ServiceModel.TcpClientCredentialType.Certificate;
        }

        private void configureClientAuthenticationOverHttps(ChannelFactoryManager<TContract>.ChannelFactoryKey channelKey)
        {
            var binding = (System.ServiceModel.WSHttpBinding)BindingManager.Instance.GetBinding(channelKey.ConnectionBindingInfo);
            binding.Security.Mode = System.ServiceModel.SecurityMode.TransportWithMessageCredential;
            binding.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Certificate;
            binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Certificate;
        }

        private void setClientCertificate(ChannelFactory<TContract> channelFactory)
        {
            var cc = this.secureClientConnectionContext;
            if (cc == null)
                return;

            var credentials = channelFactory.Endpoint.Behaviors.Find<System.ServiceModel.Description.ClientCredentials>();
            // The server's certificate is accepted only if its chain validates.
            credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;

            // A thumbprint takes precedence and is looked up in the configured store; otherwise
            // the certificate is loaded from CertificatePath with CertificatePassword; with
            // neither, no client certificate is set.
            if (!string.IsNullOrWhiteSpace(cc.CertificateThumbprint))
            {
                credentials.ClientCertificate.SetCertificate(cc.StoreLocation, cc.StoreName, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, cc.CertificateThumbprint);
            }
            else if (!string.IsNullOrWhiteSpace(cc.CertificatePath))
            {
                var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(cc.CertificatePath, cc.CertificatePassword);
                credentials.ClientCertificate.Certificate = cert;
            }
        }

        private void recreateProxy()
        {
            this.createInnerChannel();
        }

        void InnerChannel_Opened(object sender, EventArgs e)
        {
            // Opening counts as an access for LastAccessed and registers the wrapper under its
            // server URL in ConnectionManager.
            timeStamp.Touch();
            ConnectionManager.Instance.RegisterProxy(this.channelKey.ChannelFactoryKey.ServerUrl, this);
        }

        void InnerChannel_Closed(object sender, EventArgs e)
        {
            ConnectionManager.Instance.UnregisterProxy(this.channelKey.ChannelFactoryKey.ServerUrl, this);
            EventHandler ehClosed = this.Closed;
            if (ehClosed != null)
            {
                ehClosed(this, new EventArgs());
            }

            // open() holds channelLock while it waits, so this branch rebuilds the channel without
            // taking the lock and so does not block until that wait ends.
            if (this.isOpening)
            {
                this.wcfProxy.Abort();
                this.recreateProxy();
            }
            else
            {
                lock (this.channelLock)
                {
                    if (this.isDisposed)
                    {
                        throw new InvalidOperationException("Cannot use disposed object.");
                    }
                    try
                    {
                        // proxyRecreatedEvent stays unset while the channel is swapped and is set
                        // again even if recreation throws.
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

        void InnerChannel_Faulted(object sender, EventArgs e)
        {
            // Aborting moves a faulted channel to Closed, which runs InnerChannel_Closed and
            // replaces the channel; during an open, channelLock is skipped for the same reason as
            // in that handler.
            if (this.isOpening)
            {
                this.wcfProxy.Abort();
            }
            else
            {
                lock (this.channelLock)
                {
                    if (this.isDisposed)
                    {
                        throw new ObjectDisposedException(typeof(ProxyWrapper<TContract>).Name);
                    }
                    this.wcfProxy.Abort();
                }
            }
        }

        private void ensureProxyCreatedOptionallyOpen(bool doOpen)
        {
            lock (this.channelLock)
            {
                if (this.isDisposed)
                {
                    throw new ObjectDisposedException(typeof(ProxyWrapper<TContract>).Name);
                }
                if (this.isOpened)
                {
                    return;
                }
                this.ensureProxy();
                // With doOpen false the channel is only created, so ICommunicationObject calls
                // other than Open can reach a channel that is not open yet.
                if (doOpen)
                {
                    this.open();
                    this.isOpened = true;
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The pending BeginOpen result; it is kept when the wait times out so that a later open
        /// waits on the same operation instead of starting another.
        /// </summary>
        private IAsyncResult beginOpenAR = null;

        private void open()
        {
            TimeSpan openTimeout = getOpenTimeout();

            if (!this.isOpening)
            {
                this.isOpening = true;
                try
                {
                    beginOpenAR = this.wcfProxy.BeginOpen(null, this.wcfProxy);
                }
                catch (Exception)
                {
                    this.isOpening = false;
                    beginOpenAR = null;
                    throw;
                }
            }

            // On timeout isOpening stays true, so the next open skips BeginOpen and waits on this
            // result again.
            if (!beginOpenAR.AsyncWaitHandle.WaitOne(openTimeout, true))
            {
                throw new TimeoutException("Timeout!");
            }

            // EndOpen runs on the channel that started the open, taken from AsyncState, and
            // rethrows any open failure; the opening state is cleared either way.
            try
            {
                ((IClientChannel)beginOpenAR.AsyncState).EndOpen(beginOpenAR);
            }
            finally
            {
                this.isOpening = false;
                this.beginOpenAR = null;
            }
        }

        public void Dispose()
        {
            // Holding channelLock makes Dispose wait for any open or channel swap in progress.
            lock (this.channelLock)
            {
                this.cleanup();
                this.isDisposed = true;
            }
        }

        private void cleanup()
        {
            ConnectionManager.Instance.UnregisterProxy(this.channelKey.ChannelFactoryKey.ServerUrl, this);
            try
            {
                // The handlers are removed first so that this Close does not run
                // InnerChannel_Closed and build a replacement channel; if Close throws, the
                // channel is aborted instead.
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
                { }
            }
        }

        internal void reLogin(string serverUrl)
        {
            // Locking the interned URL string makes wrappers for the same server in this process
            // re-login one at a time; every proxy registered for that URL is aborted before the
            // policy logs in again.
            lock (string.Intern(serverUrl))
            {
                ConnectionManager.Instance.AbortAll(serverUrl);
                this.policy.InvalidateSecuritySessionAndTryRelogin(serverUrl);
            }
        }

        public System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg, bool isSecondAttempt = false)
        {
            #region check paramerter
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(typeof(ProxyWrapper<TContract>).Name);
            }
            #endregion

            // __TypeName and __MethodName are remoting message properties that name the called
            // interface and method.
            var msgTypeName = (string)msg.Properties["__TypeName"];
            // A contract call, meaning any type other than ICommunicationObject or
            // IMqClientChannel, opens the channel; ICommunicationObject.Open opens it and gets an
            // empty result; ICommunicationObject.Close only makes sure the channel exists before
            // it is forwarded.
            var userOpenMethod = !msgTypeName.StartsWith(typeof(ICommunicationObject).FullName) && !msgTypeName.StartsWith(typeof(IMqClientChannel).FullName);
            var isOpenCall = !userOpenMethod && ((string)msg.Properties["__MethodName"]).Equals("Open");
            ensureProxyCreatedOptionallyOpen(userOpenMethod | isOpenCall);
            if (isOpenCall)
            { // return custom Open's result without really calling it
                return new System.Runtime.Remoting.Messaging.ReturnMessage(null, null);
            }

            this.timeStamp.Touch();

            System.Runtime.Remoting.Messaging.IMethodReturnMessage rm;
            using (new ProxyActivityScope(this))
            {
                // Failures come back in rm.Exception rather than being thrown here.
                rm = (System.Runtime.Remoting.Messaging.IMethodReturnMessage)this.wcfRealProxy.Invoke(msg);
            }

            this.timeStamp.Touch();

            if (rm.Exception != null)
            {
                Exception translatedException = translateServerException(rm.Exception);
                return handleException(translatedException, isSecondAttempt, msg, rm);
            }
            return rm;
        }

        protected virtual System.Runtime.Remoting.Messaging.IMessage handleException(Exception translatedException, bool isSecondAttempt,
            System.Runtime.Remoting.Messaging.IMessage msg, System.Runtime.Remoting.Messaging.IMethodReturnMessage retMsg)
        {
            // Only the first attempt may retry: after a re-login, Invoke runs again with
            // isSecondAttempt true, so a second expiry goes back to the caller; with the base
            // hasSessionExpired, which returns false, there is never a retry.
            if (!isSecondAttempt && this.hasSessionExpired(translatedException))
            {
                string serverUrl = this.serverUrl;
                this.reLogin(serverUrl);
                return this.Invoke(msg, true);
            }
            // The caller receives a ReturnMessage that carries translateServerException applied to
            // the call's original exception.
            return new System.Runtime.Remoting.Messaging.ReturnMessage(translateServerException(retMsg.Exception), (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg);
        }

        protected string serverUrl { get { return this.channelKey.ChannelFactoryKey.ServerUrl; } }

        protected virtual bool hasSessionExpired(Exception translatedException)
        {
            return false;
        }

        private static bool isCommError(Exception e)
        {
            return e is CommunicationException && !(e is FaultException);
        }

        private void safeClose(TimeSpan timeout)
        {
            lock (this.channelLock)
            {
                try
                {
                    this.wcfProxy.Close(timeout);
                }
                catch (Exception)
                {
                    try
                    {
                        this.wcfProxy.Abort();
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        private void handleException(System.Runtime.Remoting.Messaging.IMessage callMessage, ref System.Runtime.Remoting.Messaging.IMethodReturnMessage returnMessage)
        {
            var returnException = returnMessage.Exception;
            returnMessage = new System.Runtime.Remoting.Messaging.ReturnMessage(translateServerException(returnMessage.Exception), (System.Runtime.Remoting.Messaging.IMethodCallMessage)callMessage);
        }

        /// <summary>
        /// Returns the exception unchanged; derived classes can map server faults to other
        /// exception types.
        /// </summary>
        protected virtual Exception translateServerException(Exception exception)
        {
            return exception;
        }
    }

    public class ProxyWrapperCreationData<TContract>
    {
        public ProxyWrapperCreationData(string serverUrl, string serverObjectName, IProxyWrapperPolicy policy, System.ServiceModel.InstanceContext instanceContextIfDuplex)
        {
            ServerUrl = serverUrl;
            ServerObjectName = serverObjectName;
            Policy = policy;
            InstanceContextIfDuplex = instanceContextIfDuplex;
        }

        public readonly string ServerUrl;
        public readonly string ServerObjectName;
        public readonly IProxyWrapperPolicy Policy;
        public readonly System.ServiceModel.InstanceContext InstanceContextIfDuplex;
    }
}
