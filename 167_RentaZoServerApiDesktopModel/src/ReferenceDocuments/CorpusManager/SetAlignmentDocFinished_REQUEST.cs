using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record SetAlignmentDocFinished_REQUEST(
		Guid corpusGuid,
		Guid docGuid,
		bool value
	)
	{
		public SetAlignmentDocFinished_REQUEST() : this(default, default, default) { }
	}
}
