/*
 * Defines a WCF contract with one async operation that returns discussion data for a document
 * identified by project and document Guids.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.DocumentReports;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentDiscussions
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IDocumentDiscussionsService
	{
		[OperationContract]
		Task<DocumentDiscussionsData> GetDocumentDiscussionsData(Guid projectGuid, Guid documentGuid);
	}
}
