using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// Endpoint behavior that puts the IP-filtering ServerMessageInspector on the endpoint.
	/// </summary>
	public class ServerMessageInspectorInserter : IEndpointBehavior
	{
		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
			endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ServerMessageInspector());
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}
	}
}
