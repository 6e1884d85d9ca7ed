/*
 * Request record pairing a corpus identifier with an uploaded file identifier.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record BeginImportFromZip_REQUEST(
		Guid corpusGuid,
		Guid uploadedFileGuid
	)
	{
		/// <summary>
		/// Leaves both identifiers at their default value.
		/// </summary>
		public BeginImportFromZip_REQUEST() : this(default, default) { }
	}
}
