using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
	/// <summary>
	/// WCF contract for getting data and editing to display in the Project Resources page.
	/// </summary>
	[ ServiceContract ]
	public interface IProjectResourcesService
	{
		/// <summary>
		/// Get all data to display in the Project Resources page for a project.
		/// </summary>
		[ OperationContract( Name = "GetProjectResourcesData" ) ]
		Task< ProjectResourcesData > GetProjectResourcesData( Guid projectId );

		/// <summary>
		/// Get the display filters of QTerms.
		/// </summary>
		[ OperationContract ]
		Task< QTermFiltersData > GetQTermFiltersData( ListFiltersForQtermsParam qTermGuids );

		/// <summary>
		/// Add a TB to a project. This is using AddTM requests
		/// with the master and working flags: true for the first TB, false otherwise.
		/// </summary>
		[ OperationContract( Name = "AddTB" ) ]
		Task< ProjectResourcesData > AddTB( AddTBParams addTBParams );

		/// <summary>
		/// Remove a TB from a project.
		/// </summary>
		[ OperationContract( Name = "RemoveTB" ) ]
		Task< ProjectResourcesData > RemoveTB( RemoveTBParams removeTBParams );

		/// <summary>
		/// Change ranks of TBs in a project.
		/// </summary>
		[ OperationContract( Name = "ChangeTBRanks" ) ]
		Task ChangeTBRanks( ChangeTBRankParams changeTBRankParams );

		/// <summary>
		/// Set a TB as the primary TB of a project.
		/// </summary>
		[ OperationContract( Name = "SetPrimaryTB" ) ]
		Task SetPrimaryTB( SetPrimaryTBParams setPrimaryTBParams );

		/// <summary>
		/// Update settings of the primary TB of a project.
		/// </summary>
		[ OperationContract( Name = "UpdateTBSettings" ) ]
		Task UpdateTBSettings( UpdateTBSettingsParams UpdateTBSettings );

		/// <summary>
		/// Add new TMs to a project.
		/// </summary>
		[ OperationContract( Name = "AddTM" ) ]
		Task< ProjectResourcesData > AddTM( AddTMParams addTMParams );

		/// <summary>
		/// Remove a TM from a project.
		/// </summary>
		[ OperationContract( Name = "RemoveTM" ) ]
		Task< ProjectResourcesData > RemoveTM( RemoveTMParams removeTMParams );

		/// <summary>
		/// Set read-only flags of TMs in a project, and also set TMs as master and working TMs of the project.
		/// </summary>
		[ OperationContract( Name = "SetMasterAndWorkingTM" ) ]
		Task SetMasterAndWorkingTM( SetMasterAndWorkingTMParams setMasterAndWorkingTMParams );
	}
}
