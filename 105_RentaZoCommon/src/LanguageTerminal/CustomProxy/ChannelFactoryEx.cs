/*
 * A channel factory that returns each channel wrapped in ExtendedProxy, passing the login action
 * and the optional input-reset handler into every channel it creates.
 */
using System.ServiceModel;

namespace RentaZo.Common.LanguageTerminal.CustomProxy
{
    internal class ChannelFactoryEx<T> : ChannelFactory<T>
    {
        private readonly System.Action loginAction;
        private readonly System.Action<object> inputResetHandler;

        public ChannelFactoryEx(string endpointConfigurationName, System.Action loginAction, System.ServiceModel.EndpointAddress address, System.Action<object> inputResetHandler=null)
            : base(endpointConfigurationName, address)
        {
            this.loginAction = loginAction;
            this.inputResetHandler = inputResetHandler;
        }

        /// <summary>
        /// The other CreateChannel overloads route to this one, so every channel from this factory
        /// is wrapped. The caller gets the transparent proxy typed as T, not the raw channel.
        /// </summary>
        public override T CreateChannel(EndpointAddress address, System.Uri via)
        {
            T origChannel = base.CreateChannel(address, via);
            ExtendedProxy<T> proxy = new ExtendedProxy<T>(origChannel, loginAction, inputResetHandler);
            T transparentProxy = (T)proxy.GetTransparentProxy();
            return transparentProxy;
        }
    }
}
