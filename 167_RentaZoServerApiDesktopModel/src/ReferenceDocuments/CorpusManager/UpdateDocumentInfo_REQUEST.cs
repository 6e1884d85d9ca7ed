using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record UpdateDocumentInfo_REQUEST(
		Guid corpusGuid,
		RentaZo.ReferenceDocuments.Common.RefDocInfo rdi
	)
	{
		public UpdateDocumentInfo_REQUEST() : this(default, null) { }
	}
}
