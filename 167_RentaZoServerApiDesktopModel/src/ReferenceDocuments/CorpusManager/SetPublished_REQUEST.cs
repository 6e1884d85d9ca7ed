using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record SetPublished_REQUEST(
		Guid guid,
		bool published
	)
	{
		public SetPublished_REQUEST() : this(default, default) { }
	}
}
