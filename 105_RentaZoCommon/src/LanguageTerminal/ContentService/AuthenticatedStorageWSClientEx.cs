/*
 * Builds storage-service client channels that log in again and retry once when a call faults for
 * an invalid session or insufficient privileges. CreateChannel builds one ChannelFactoryEx per
 * client instance on first use, from the ContentServicePort endpoint settings and this client's
 * address, and adds the shared cookie inspector to it. The factory wraps each channel in
 * ExtendedProxy, which calls handleLogin and then handleInputReset before it sends the call again.
 */
using System.ServiceModel;
using RentaZo.Common.LanguageTerminal.CustomProxy;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS;
using System.IO;

namespace RentaZo.Common.LanguageTerminal.ContentService
{
    public class AuthenticatedStorageWSClientEx : AuthenticatedStorageWSClient
    {
        private const string portNameInConfigFile = "ContentServicePort";
        private ChannelFactoryEx<AuthenticatedStorageWS> channelFactoryEx;
        private readonly object syncObject = new object();

        public AuthenticatedStorageWSClientEx()
            : base(portNameInConfigFile)
        {
        }

        public AuthenticatedStorageWSClientEx(string serviceAddress)
            : base(portNameInConfigFile, serviceAddress)
        {  
        }

        protected override AuthenticatedStorageWS CreateChannel()
        {
            if (channelFactoryEx == null)
            {
                lock (syncObject)
                {
                    if (channelFactoryEx == null)
                    {
                        ChannelFactoryEx<AuthenticatedStorageWS> factory = new ChannelFactoryEx<AuthenticatedStorageWS>(portNameInConfigFile, handleLogin, Endpoint.Address, handleInputReset);

                        Bridarix.Utils.WCF.SharedClientCookieManagerMessageInspector behavior = new Bridarix.Utils.WCF.SharedClientCookieManagerMessageInspector();
                        factory.Endpoint.Behaviors.Add(behavior);
                        channelFactoryEx = factory;
                    }
                }
            }

            return channelFactoryEx.CreateChannel();
        }

        private void handleLogin()
        {
            LTLoginManager.Instance.LoginWithStoredCredentials();
        }

        /// <summary>
        /// The proxy passes the call's single argument here. For store(stream), the generated
        /// client sends a store request, so the second branch rewinds that request's stream to
        /// position 0, and a bare Stream argument is rewound directly. The first attempt has
        /// already read the stream, so a retry without the rewind would upload from its end. Seek
        /// throws on a stream that cannot seek.
        /// </summary>
        private void handleInputReset(object param)
        {
            Stream stream = param as Stream;
            if (stream != null)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            store store = param as store;
            if (store != null)
            {
                store.stream.Seek(0, SeekOrigin.Begin);
            }
        }
    }
}
