/*
 * Request record pairing a server project identifier with a corpus list filter.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record GetCorpusInfosForProject_REQUEST(
		Guid serverProjectGuid,
		RentaZo.ReferenceDocuments.Common.CorpusListFilter filter
	)
	{
		/// <summary>
		/// Leaves the project identifier default and the filter null.
		/// </summary>
		public GetCorpusInfosForProject_REQUEST() : this(default, null) { }
	}
}
