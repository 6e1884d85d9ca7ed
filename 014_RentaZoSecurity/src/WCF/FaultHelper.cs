/*
 * Adds to an operation a fault entry named MqFaultDetail, with detail type MqFaultDetail, in the
 * contract's namespace; each call adds another entry.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using RentaZo.Common;
using RentaZo.Common.Exception;

namespace RentaZo.Security.WCF
{
	public static class FaultHelper
	{
		public static void AddCommonFaultContracts(OperationDescription od)
		{
			FaultDescription fd;

            fd = new FaultDescription(od.Name) { Name = "MqFaultDetail", Namespace = od.DeclaringContract.Namespace, DetailType = typeof(MqFaultDetail) };
            od.Faults.Add(fd);

		}
	}
}
