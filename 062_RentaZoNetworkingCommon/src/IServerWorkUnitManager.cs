/*
 * WCF service contract for listing, configuring and deleting server-side work units. Known types
 * are resolved at runtime through KnownTypeProvider.
 */
using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common.BackroundTask;
using System;
using System.Collections.Generic;
using System.ServiceModel;
namespace RentaZo.Networking.Common
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerWorkUnitManager>))]
	public interface IServerWorkUnitManager
	{
		/// <summary>
		/// The two ListWorkUnits overloads need distinct OperationContract names, because WCF does
		/// not allow overloaded operation names in a contract.
		/// </summary>
		[Obsolete]
		[OperationContract(Name = "ListWorkUnits_Filtered")]
		List<PersistentWorkUnitInfo> ListWorkUnits(IListWorkUnitsFilter filter);

		/// <summary>
		/// This newer overload returns BackgroundTaskInfo records instead of
		/// PersistentWorkUnitInfo.
		/// </summary>
		[OperationContract(Name = "ListWorkUnitsEx")]
		BackgroundTaskInfo[] ListWorkUnits(ListWorkUnitsRequest listRequest);

		[OperationContract]
		WorkUnitServiceConfig GetConfiguration();

		[OperationContract]
		void SetConfiguration(WorkUnitServiceConfig config);

		[OperationContract]
		void DeleteWorkUnits(List<Guid> ids);
	}
}
