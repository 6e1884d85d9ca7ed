using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// A service for loading and creating reports in managed projects.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	[ServiceKnownType("GetKnownTypes", typeof(RentaZo.Common.KnownTypeProvider<IProjectReportService>))]
	public interface IProjectReportService
	{
		/// <summary>
		/// Returns the project report with given guid.
		/// </summary>
		[OperationContract]
		Task<ReportDetail> GetProjectReportAsync(Guid projectGuid, Guid reportGuid);

		/// <summary>
		/// Gets the list of reports from a project
		/// </summary>
		[OperationContract]
		Task<ReportHeader[]> ListProjectReportsAsync(Guid projectGuid);

		/// <summary>
		/// Returns true if the project contains any project documents.
		/// </summary>
		[OperationContract]
		Task<bool> ProjectHasAnyDocument(Guid projectGuid);

		/// <summary>
		/// Deletes the reports from the project.
		/// </summary>
		[OperationContract]
		Task DeleteReport(Guid projectGuid, Guid[] reportIds);

		/// <summary>
		/// Returns a Guid instead of the exported report.
		/// </summary>
		[OperationContract]
		Task<Guid> ExportReportAsync(Guid projectGuid, ExportReportRequest request);

		/// <summary>
		/// Returns a Guid instead of the created report.
		/// </summary>
		[OperationContract]
		Task<Guid> CreateAnalysisReport(Guid projectGuid, CreateAnalysisReportOptions options);
	}
}
