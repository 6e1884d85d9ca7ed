using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// WCF interface for the Reports dialog of a managed project.
	/// </summary>
	[ ServiceContract( Namespace = "http://bridarix.com/rentazo/v1" ) ]
	[ ServiceKnownType( "GetKnownTypes", typeof( global::RentaZo.Common.KnownTypeProvider< IProjectReportService > ) ) ]
	public interface IProjectReportService
	{
		/// <summary>
		/// Get the specified report according to the specified options.
		/// </summary>
		[ OperationContract ]
		Task< ReportDetail > GetProjectReportAsync( Guid projectGuid, Guid reportGuid );

		/// <summary>
		/// Get all types of reports of the specified project. Note that the reports are not
		/// generated during this call.
		/// </summary>
		[ OperationContract ]
		Task< ReportHeader[] > ListProjectReportsAsync( Guid projectGuid );

		/// <summary>
		/// Returns with whether the specified project has any document in it.
		/// </summary>
		[ OperationContract ]
		Task<bool> ProjectHasAnyDocument( Guid projectGuid );

		/// <summary>
		/// Delete the specified reports.
		/// </summary>
		[ OperationContract ]
		Task DeleteReport( Guid projectGuid, Guid[] reportIds );

		/// <summary>
		/// Export the specified project report into the specified folder. Dialog box may appear if
		/// <see cref="ExportReportRequest.Path"/> is null. Returns the ID of the export start RPC.
		/// </summary>
		[OperationContract]
		Task<Guid> ExportReportAsync( Guid projectGuid, ExportReportRequest request );

		/// <summary>
		/// Generate a new analysis report with a specific configuration.
		/// </summary>
		[ OperationContract ]
		Task<Guid> CreateAnalysisReport( Guid projectGuid, CreateAnalysisReportOptions options );
	}
}
