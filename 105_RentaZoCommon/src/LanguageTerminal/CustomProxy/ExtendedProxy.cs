/*
 * A remoting proxy that stands in for a WCF channel and forwards each call to it. On an
 * invalid-session or insufficient-privileges fault, it logs in and replays the same call once.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    internal class ExtendedProxy<T> : RealProxy, IRemotingTypeInfo 
    {
        private readonly T wcfProxy;
        private readonly System.Action loginAction;
        private readonly System.Action<object> inputResetHandler;

        public ExtendedProxy(T wcfProxy, System.Action loginAction, System.Action<object> inputResetHandler=null)
            : base(typeof(T))
        {
            this.wcfProxy = wcfProxy;
            this.loginAction = loginAction;
            this.inputResetHandler = inputResetHandler;
        }

        /// <summary>
        /// Forwards the message to the wrapped proxy and intercepts the result.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            RealProxy proxy = RemotingServices.GetRealProxy(wcfProxy);
            IMethodReturnMessage ret = (IMethodReturnMessage)proxy.Invoke(msg);

            // Only these two fault types cause a retry, and any other exception or a success is
            // returned untouched. The retry result is returned as it is, so a second fault reaches
            // the caller with no further login.
            if (ret.Exception is System.ServiceModel.FaultException<LTService.InvalidSessionException> ||
                ret.Exception is System.ServiceModel.FaultException<Proxies.AuthenticatedStorageWS.InsufficientPrivilegesException>)
            {
                loginAction();
                IMethodCallMessage mcm = (IMethodCallMessage)msg;
                // The reset runs only for calls with exactly one argument, such as the generated
                // clients' wrapped request objects, so a consumed stream can be rewound before the
                // message is replayed.
                if(mcm.ArgCount == 1 && inputResetHandler != null)
                {
                    inputResetHandler(mcm.Args[0]);
                }

                IMessage retryRet = proxy.Invoke(msg);
                return retryRet;                
            }

            return ret;
        }

        /// <summary>
        /// Allows casts of the transparent proxy to T, to any base type or interface of T, and to
        /// IChannel and IClientChannel. Any other cast fails.
        /// </summary>
        public bool CanCastTo(Type toType, object o)
        {
            return toType.IsAssignableFrom(typeof(T)) || toType == typeof(IChannel) || toType == typeof(IClientChannel);
        }

        public string TypeName
        {
            get { return typeof(T).FullName; }
            set { }
        }
    }
}
