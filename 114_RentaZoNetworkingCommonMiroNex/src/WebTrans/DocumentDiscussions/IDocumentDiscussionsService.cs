/*
 * Contract with one operation that fetches discussion data for a document, addressed by a project
 * Guid and a document Guid.
 */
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
