/*
 * Tunes a ServiceHost description before it opens. UpdateServiceThrottling adds a throttling
 * behavior with high limits and lifts the object graph item limit on every operation that uses the
 * data contract serializer. The other helper turns on exception details in faults.
 */
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Bridarix.Utils.WCF
{
	public static class ServiceHelper
	{
		public static void UpdateServiceThrottling(ServiceHost host)
		{
			ServiceThrottlingBehavior throttling = new ServiceThrottlingBehavior();
			throttling.MaxConcurrentCalls = 10000;
			throttling.MaxConcurrentSessions = 100000;
			throttling.MaxConcurrentInstances = 10000;
			// Description.Behaviors is keyed by type, so adding a second ServiceThrottlingBehavior
			// throws; call this once per host.
			host.Description.Behaviors.Add(throttling);

			foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
			{
				foreach (OperationDescription operation in endpoint.Contract.Operations)
				{
					var dataContractBehavior =
						operation.Behaviors.Find<DataContractSerializerOperationBehavior>() as
						DataContractSerializerOperationBehavior;
					if (dataContractBehavior != null)
					{
						dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
					}
				}
			}
		}

		public static void EnableIncludeExceptionDetailInFaultsForHost(ServiceHost host)
		{
			// Find returns null when no ServiceDebugBehavior is in the description, so this
			// expects one to be present.
			host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
		}
	}
}
