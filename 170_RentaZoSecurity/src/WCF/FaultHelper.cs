/*
 * Adds a fault to an operation's description so it declares MqFaultDetail faults, named after that
 * type and placed in the contract's namespace.
 */
using System.ServiceModel.Description;

namespace RentaZo.Security.WCF
{
	public static class FaultHelper
	{
		public static void AddCommonFaultContracts(OperationDescription od)
		{
			FaultDescription faildescr = new FaultDescription(od.Name);
			faildescr.Name = nameof(MqFaultDetail);
			faildescr.Namespace = od.DeclaringContract.Namespace;
			faildescr.DetailType = typeof(RentaZo.Security.WCF.MqFaultDetail);
			od.Faults.Add(faildescr);
		}
	}
}
