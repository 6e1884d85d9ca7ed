/*
 * Plain pair of a document guid and a name; it is not marked Serializable.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	public class DashboardProjectDocumentHeaderInfo
	{
		public Guid DocumentGuid;
		public string DocumentName;
	}
}
