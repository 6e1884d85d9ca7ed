/*
 * Defines a WCF contract for document reports: GetDocumentReport returns report information
 * directly, whereas StartDownloadReport returns only a Guid.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentReports
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IDocumentReportsService
	{
		[OperationContract]
		Task<DocumentAnalysisReportInfo> GetDocumentReport(GetDocumentReportParams getDocumentReportParams);
		
		[OperationContract]
		Task<Guid> StartDownloadReport(DownloadDocumentReportParams downloadReportParams);
	}
}
