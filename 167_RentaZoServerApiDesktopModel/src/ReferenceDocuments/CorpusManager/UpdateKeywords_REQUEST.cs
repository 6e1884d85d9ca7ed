using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record UpdateKeywords_REQUEST(
		Guid corpusGuid,
		Guid docGuid,
		string[] keywords
	)
	{
		public UpdateKeywords_REQUEST() : this(default, default, null) { }
	}
}
