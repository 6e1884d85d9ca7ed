using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record RemoveDocuments_REQUEST(
		Guid corpusGuid,
		Guid[] documentIds
	)
	{
		public RemoveDocuments_REQUEST() : this(default, null) { }
	}
}
