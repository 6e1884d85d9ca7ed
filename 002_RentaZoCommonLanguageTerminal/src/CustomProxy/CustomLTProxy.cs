/*
 * Wraps a WCF client channel in a remoting proxy so that each service call goes through Invoke,
 * which forwards it to the channel's own real proxy. When a call fails with a protocol or
 * message-security error, the cached JWT is removed through JWTManager and the call is sent once
 * more. LTChannelFactory builds one of these around each channel it creates and hands out its
 * transparent proxy.
 */
using RentaZo.Common.Activation;
using Bridarix.Utils;
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;

namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    public class CustomLTProxy<T> : RealProxy, IRemotingTypeInfo 
    {
        private readonly T wcfProxy;
        private readonly Action<object> inputResetHandler;

        /// <summary>
        /// inputResetHandler is optional; when given, it receives the single argument of a failed
        /// call before that call is retried.
        /// </summary>
        public CustomLTProxy(T wcfProxy, Action<object> inputResetHandler = null) : base(typeof(T))
        {
            this.wcfProxy = wcfProxy;
            this.inputResetHandler = inputResetHandler;
        }

        public override IMessage Invoke(IMessage msg)
        {
            // The wrapped channel is itself a transparent proxy, so its RealProxy does the actual
            // WCF work.
            RealProxy wcfRealProxy = RemotingServices.GetRealProxy(wcfProxy);
            var response = (IMethodReturnMessage)wcfRealProxy.Invoke(msg);
            // Only these two exception types lead to a retry; any other failure is rethrown below
            // without dropping the token.
            if (response.Exception is ProtocolException || response.Exception is MessageSecurityException)
            {
                Log.WriteVerbose("Token has timed-out. Retrying the operation and trying to create a new token...");
                JWTManager.Current.RemoveToken(); 

                var callMsg = (IMethodCallMessage)msg;
                // The handler runs only for calls with exactly one argument, so a call with zero
                // or two arguments is retried with its arguments unchanged.
                if (callMsg.ArgCount == 1 && inputResetHandler != null)
                {
                    inputResetHandler(callMsg.Args[0]);
                }

                // The retry result is returned without being checked, so a second failure is not
                // retried again.
                IMessage retryResponse = wcfRealProxy.Invoke(msg);
                Log.WriteVerbose("Token has successfully been restored.");

                return retryResponse;
            }
            
            if (response.Exception != null)
            {
                throw response.Exception;
            }

            return response;
        }

        /// <summary>
        /// Allowing IChannel and IClientChannel lets callers cast the returned proxy to close or
        /// abort the underlying channel, besides casting to T or any of its base types.
        /// </summary>
        public bool CanCastTo(Type toType, object o)
        {
            return toType.IsAssignableFrom(typeof(T)) || toType == typeof(IChannel) || toType == typeof(IClientChannel);
        }

        public string TypeName
        {
            get
            {
                return typeof(T).FullName;
            }
            // The setter ignores assignments, so TypeName always reports T's full name.
            set
            {
            }
        }
    }
}
