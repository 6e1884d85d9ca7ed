/*
 * Subclasses ChannelFactory so that every channel it creates is wrapped in CustomLTProxy. Callers
 * therefore get a channel of type T whose calls retry once after a token-related failure. The
 * endpoint configuration name selects the WCF client settings, and an explicit remote address can
 * replace the configured one.
 */
using System;
using System.Security.Authentication;
using System.ServiceModel;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    public class LTChannelFactory<T> : ChannelFactory<T>
    {
        private readonly Action<object> inputResetHandler;

        public LTChannelFactory(string endpointConfigurationName, Action<object> inputResetHandler = null) : base(endpointConfigurationName)
        {
            this.inputResetHandler = inputResetHandler;
        }

        /// <summary>
        /// remoteAddress is passed to EndpointAddress when set; a null value keeps the configured address.
        /// </summary>
        public LTChannelFactory(string endpointConfigurationName, Action<object> inputResetHandler = null, string remoteAddress = null) : base(endpointConfigurationName, remoteAddress == null ? null : new EndpointAddress(remoteAddress))
        {
            // The handler is only stored here and is passed to each CustomLTProxy when a channel
            // is created.
            this.inputResetHandler = inputResetHandler;
        }

        /// <summary>
        /// Every CreateChannel overload of the base class ends here, so all channels from this
        /// factory go through the retry proxy.
        /// </summary>
        public override T CreateChannel(EndpointAddress address, Uri via)
        {
            var channelProxy = new CustomLTProxy<T>(base.CreateChannel(address, via), inputResetHandler);
            return (T)channelProxy.GetTransparentProxy();
        }
    }
}
