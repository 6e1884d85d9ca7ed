/*
 * Request record pairing one corpus identifier with a reference document filter.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record ListDocuments_REQUEST(
		Guid corpusGuid,
		RentaZo.ReferenceDocuments.Common.RefDocFilter filter
	)
	{
		/// <summary>
		/// The identifier stays default and the filter stays null.
		/// </summary>
		public ListDocuments_REQUEST() : this(default, null) { }
	}
}
