/*
 * Adds InvalidSessionFault and GenericFault descriptions to a WCF operation, using the operation
 * name as the action and the contract's namespace, so either can reach clients as a typed fault.
 */
using System.ServiceModel.Description;

namespace RentaZo.Licensing.Common
{
	public static class FaultsHelper
	{
		public static void AddCommonFaultContracts(OperationDescription op)
		{
			op.Faults.Add(new FaultDescription(op.Name) { Name = "InvalidSessionFault", Namespace = op.DeclaringContract.Namespace, DetailType = typeof(InvalidSessionFault) });
			op.Faults.Add(new FaultDescription(op.Name) { Name = "GenericFault", Namespace = op.DeclaringContract.Namespace, DetailType = typeof(GenericFault) });
		}
	}
}
