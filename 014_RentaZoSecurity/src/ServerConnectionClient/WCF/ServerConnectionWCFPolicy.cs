/*
 * Configures the WCF client channels one server uses to call another. Each channel gets a message
 * inspector carrying the project GUIDs on both servers, and channel factories are kept apart per
 * local project.
 */
using System;
using System.ServiceModel.Description;
using RentaZo.Security.Client.WCF;
using RentaZo.Security.ServerConnectionClient.WCF;
using Bridarix.Utils.WCF.Client;
using Bridarix.Utils.WCF;

namespace RentaZo.Security.ServerConnectionClient.WCF
{
	class ServerConnectionWCFPolicy : MqWCFPolicy
	{
		private readonly string additionalChannelFactoryKey;

		public ServerConnectionWCFPolicy(Guid? serverProjectGuid, Guid? serverProjectGuidOnMaster, IProxyWrapperPolicy proxyWrapperPolicy, bool noCertRevocationCheck, bool useReliableSessionAsDefault)
			: base(getEndpointBehaviorFactories(serverProjectGuid, serverProjectGuidOnMaster), proxyWrapperPolicy, noCertRevocationCheck, useReliableSessionAsDefault)
		{
			// The local project GUID text becomes extra channel-factory data, so channels for
			// different projects do not share a factory; with no project it stays null.
			if (serverProjectGuid != null)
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
			// A single factory returns, for each contract type, an inspector inserter whose
			// inspectors carry both project GUIDs for the server-to-server client type.
			return new Func<Type, IEndpointBehavior>[] {
				type => ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter( 
																			anonymMethods => new ServerConnectionClientMessageInspector( anonymMethods, serverProjectGuidOnSlave, serverProjectGuidOnMaster ),
																			type, AuthorizationClientType.ServerToServerConnectionClient ),
			};
        }

        public override string AdditionalChannelFactoryData
        {
            get { return additionalChannelFactoryKey; }
        }

        public override BindingProtocol[] GetSupportedProtocols()
        {
			// Only net.tcp and web HTTP bindings are offered for these connections.
			return new BindingProtocol[] { BindingProtocol.NetTcp, BindingProtocol.WebHttpBinding };
        }
    }
}
