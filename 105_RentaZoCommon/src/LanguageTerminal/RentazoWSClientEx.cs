/*
 * The main service client, whose channels log in again with stored credentials and retry once on
 * the faults ExtendedProxy handles. The channel factory is built on the first CreateChannel call,
 * from the RentazoWSPort endpoint settings and this client's address, and each instance keeps its
 * own.
 */
using System.ServiceModel;
using RentaZo.Common.LanguageTerminal.CustomProxy;
using RentaZo.Common.LTService;

namespace RentaZo.Common.LanguageTerminal
{
    public class RentazoWSClientEx : RentazoWSClient
    {
        private const string portNameInConfigFile = "RentazoWSPort";
        
        private readonly bool useInstanceCookieManagement;
        private ChannelFactoryEx<RentazoWS> channelFactoryEx;
        private readonly object syncObject = new object();
        
        public RentazoWSClientEx(bool useInstanceCookieManagement=false)
            : base(portNameInConfigFile)
        {
            this.useInstanceCookieManagement = useInstanceCookieManagement;  
        }

        protected override RentazoWS CreateChannel()
        {
            if (channelFactoryEx == null)
            {
                lock (syncObject)
                {
                    if (channelFactoryEx == null)
                    {
                        // No input-reset handler is passed, so a retried call resends its
                        // arguments unchanged.
                        ChannelFactoryEx<RentazoWS> factory = new ChannelFactoryEx<RentazoWS>(portNameInConfigFile, handleLogin, Endpoint.Address);
                        // By default this adds the shared cookie inspector, whose cookie
                        // LTLoginManager invalidates on login and logout. With
                        // useInstanceCookieManagement set, it adds a new
                        // ClientCookieManagerMessageInspector instead.
                        System.ServiceModel.Description.IEndpointBehavior behavior =
                            !useInstanceCookieManagement 
                                ? (System.ServiceModel.Description.IEndpointBehavior)new Bridarix.Utils.WCF.SharedClientCookieManagerMessageInspector()
                                : (System.ServiceModel.Description.IEndpointBehavior)new Bridarix.Utils.WCF.ClientCookieManagerMessageInspector();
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
    }
}
