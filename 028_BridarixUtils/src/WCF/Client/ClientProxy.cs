using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Bridarix.Utils.WCF.Client
{
    using Bridarix.Utils.WCF.ProtocolDetection;

    // A wrappper class for an object that implements `TContract`. It is a client proxy to remote entities that implement that contract.
    public class ClientProxy<T> :
        RealProxy,
        IRemotingTypeInfo
    {
        // This object encapsulates all the data needed to get actual ("unless your network transport dies") communication channel.
        // (a `.NET` channel AND CLIENT PROTOCOL to communicate over it). Current experience shows that if this field is present, then `proxyCreationData` should be `null`.
        private volatile ProxyWrapper<T> wrapper;

        // Actually, this object encapsulates all the data needed to create `ProxyWrapper<T>` instance when necessary. It proved to be necessary
        // for some more flexible management of the state of client/server connection [or, to be exact, of the client object proxy returned by `GetProxy`].
        // (the data inlude: server host name, port, object type on that server -- i.e. the data managed by `ChannelManager<T>` and `ChannelFactoryManager<T>`;
        //  a policy object and a duplex instance context).
        // ...if this field is present, then `wrapper` should be `null`.
        private readonly ProxyWrapperCreationData<T> proxyCreationData;

        // Monitor object for locking purposes
        private readonly object syncObject = new object();

        // Application-specific call context data.
        private readonly IEnumerable<KeyValuePair<string, object>> callContextData;

        private readonly IWCFPolicy wcfPolicy;

        // Another WCF-related cross-cutting concern...
        private readonly SecureClientConnectionContext secureClientConnectionContext;

        private readonly System.ServiceModel.TransferMode transferMode;

        // Constructs the instance from actual communication entry ("inner representation" is a better term, I think).
        public ClientProxy(ProxyWrapper<T> wrapper, IEnumerable<KeyValuePair<string, object>> callContextData, IWCFPolicy wcfPolicy, TransferMode transferMode)
            : base(typeof(T))
        {
            // Exactly one of wrapper and proxyCreationData is set per constructor;
            // ensureChannelCreated relies on proxyCreationData only when wrapper is null.
            this.wrapper = wrapper ?? throw new ArgumentNullException("wrapper");
            this.callContextData = callContextData;
            this.wcfPolicy = wcfPolicy ?? throw new ArgumentNullException("wcfPolicy");
            this.transferMode = transferMode;
        }

        // Constructs the instance from data needed to create communication entry ("inner representation" is a better term, I think) when necessary
        public ClientProxy(ProxyWrapperCreationData<T> proxyCreationData, IEnumerable<KeyValuePair<string, object>> callContextData, IWCFPolicy wcfPolicy, SecureClientConnectionContext secureClientConnectionContext, TransferMode transferMode)
            : base(typeof(T))
        {
            this.proxyCreationData = proxyCreationData ?? throw new ArgumentNullException("proxyCreationData");
            this.callContextData = callContextData;
            this.wcfPolicy = wcfPolicy ?? throw new ArgumentNullException("wcfPolicy");
            this.transferMode = transferMode;
            this.secureClientConnectionContext = secureClientConnectionContext;
        }

        /// <summary>
        /// Double-checked creation: the unlocked read of the volatile field skips the lock once a
        /// wrapper exists, and the second check inside stops two threads both running detection.
        /// </summary>
        private void ensureChannelCreated()
        {
            if (wrapper != null)
                return;

            lock (syncObject)
            {
                if (wrapper == null)
                {
                    var url = proxyCreationData.ServerUrl;
                    var serverKey = wcfPolicy.GetServerKey(url);

                    // Detection may return null when the server's protocol cannot be determined;
                    // then every call throws until detection succeeds, since wrapper stays null.
                    var protocolInfo = ClientProtocolManager.Instance.GetProtocolForServerWithProtocolDetection(serverKey);

                    if (protocolInfo == null)
                    {
                        throw new CommunicationException("The protocol to be used with the server is unknown.");
                    }

                    // A detected protocol always uses the shared channel cache.
                    wrapper = ChannelManager<T>.Instance.GetWrappedChannelInternal(
                        proxyCreationData,
                        protocolInfo.Protocol,
                        protocolInfo.UseReliableSession,
                        wcfPolicy,
                        cacheChannel: true,
                        secureClientConnectionContext: secureClientConnectionContext,
                        transferMode: transferMode
                    );
                }
            }
        }

        #region RealProxy
        // Proxying
        public override IMessage Invoke(IMessage msg)
        {
            var typeName = (string)msg.Properties["__TypeName"];
            // Calls on the IMqClientChannel interface are invoked by reflection directly on the
            // wrapper instead of being sent as service calls.
            var isIMqClientChannelProxy = typeName.StartsWith(typeof(IMqClientChannel).FullName);
            
            if (isIMqClientChannelProxy)
            {
                ensureChannelCreated();
                if (wrapper == null)
                {
                    throw new Exception("ExtendedProxy: the wrapper has not been created yet, probably because the protocol to be used could not be determined.");
                }
            }

            // Custom handling for IMqClientChannel
            if (isIMqClientChannelProxy)
            {
                var callMessage = (IMethodCallMessage)msg;
                    
                var mi = (MethodInfo)callMessage.MethodBase;
                var parameters = callMessage.Args;
                
                object result;
                try
                {
                    // Requires the wrapper to implement IMqClientChannel, otherwise reflection
                    // throws a TargetException that is not caught here.
                    result = mi.Invoke(wrapper, parameters);
                }
                catch (TargetInvocationException e)
                {
                    // return the actual exception raised, instead of raising the target invocation exception
                    return new ReturnMessage(e.InnerException, callMessage);
                }

                
                // Args are passed back as out-arguments so ref/out parameters set by the wrapper
                // reach the caller.
                return new ReturnMessage( result, parameters, parameters.Length, callMessage.LogicalCallContext, callMessage );
            }

            // Set up THE application-specific call context.
            // Technically speaking, this may be considered a "crosscutting concern." But solving it via a crosscutting-concern aspect is a more serious investment.
            if (callContextData != null)
            {
                foreach (var callContext in callContextData)
                {
                    // Set on the logical call context of the calling thread before every service
                    // call; the values are not removed afterwards.
                    CallContext.LogicalSetData(callContext.Key, callContext.Value);
                }
            }

            // Invoke the service method and return the reply (everything is done inside the `ProxyWrapper<T>` code, `wrapper.Invoke` being the interception method [it wraps WCF channel usage]).
            ensureChannelCreated();
            return wrapper.Invoke(msg, isOneWay: false);
        }

        #endregion

        #region IRemotingTypeInfo
        public bool CanCastTo(Type toType, object o)
        {
            // Lets the transparent proxy be cast to the channel interfaces as well as to T; any
            // other cast fails.
            return
                toType.IsAssignableFrom(typeof(T)) ||
                toType == typeof(IChannel) ||
                toType == typeof(IClientChannel) ||
                toType == typeof(IMqClientChannel);
        }

        public string TypeName
        {
            get
            {
                return typeof (T).FullName;
            }
            // The setter is ignored; the type name is always T's full name.
            set { }
        }

        #endregion
    }
}
