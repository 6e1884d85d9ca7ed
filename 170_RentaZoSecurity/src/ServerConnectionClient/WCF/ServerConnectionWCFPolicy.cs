/*
 * A WCF policy for server-to-server channels, built on MqWCFPolicy. It hands the base class one
 * endpoint behavior factory. For each contract type, that factory gets an inspector inserter that
 * creates ServerConnectionClientMessageInspector instances carrying both project GUIDs. The
 * slave-side project GUID also becomes AdditionalChannelFactoryData, and only TCP and HTTP are
 * offered as protocols.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;
using RentaZo.Security.Client.WCF;

namespace RentaZo.Security.ServerConnectionClient.WCF
{
    /// <summary>
    /// These methods will be used when the master server connects to the child server.
    /// </summary>
    class ServerConnectionWCFPolicy : MqWCFPolicy
    {
        private readonly string additionalChannelFactoryKey;

        public ServerConnectionWCFPolicy(Guid? serverProjectGuid, Guid? serverProjectGuidOnMaster, IProxyWrapperPolicy proxyWrapperPolicy, bool noCertRevocationCheck, bool useReliableSessionAsDefault)
            : base(getEndpointBehaviorFactories(serverProjectGuid, serverProjectGuidOnMaster), proxyWrapperPolicy, noCertRevocationCheck, useReliableSessionAsDefault)
        {
            // The constructor's serverProjectGuid is the value passed as serverProjectGuidOnSlave
            // above; a null value gives null channel factory data.
            if (serverProjectGuid.HasValue)
            {
                additionalChannelFactoryKey = serverProjectGuid.Value.ToString();
            }
            else
            {
                additionalChannelFactoryKey = null;
            }
        }

        private static Func<Type, IEndpointBehavior>[] getEndpointBehaviorFactories(Guid? serverProjectGuidOnSlave, Guid? serverProjectGuidOnMaster)
        {
            // The lambdas capture the GUIDs, so each inspector built later sees the values given
            // to this constructor.
            return new Func<Type, IEndpointBehavior>[] { type =>
                ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter( anonymMethods =>
                        new ServerConnectionClientMessageInspector(anonymMethods, serverProjectGuidOnSlave, serverProjectGuidOnMaster),
                    type, AuthorizationClientType.Server2ServerConnection)
            };
        }

        public override string AdditionalChannelFactoryData => additionalChannelFactoryKey;

        public override BindingProtocol[] GetSupportedProtocols()
        {
            return new[] { BindingProtocol.Tcp, BindingProtocol.Http };
        }
    }
}
