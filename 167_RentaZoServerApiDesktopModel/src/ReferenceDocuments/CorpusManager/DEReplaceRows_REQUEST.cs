/*
 * Request record binding replace-rows parameters, packed as bytes, to one edit session identifier.
 */
using System;
namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record DEReplaceRows_REQUEST(
		Guid editSessionId,
		byte[] replaceRowsParamsBytes
	)
	{
		/// <summary>
		/// The session stays default and the bytes stay null.
		/// </summary>
		public DEReplaceRows_REQUEST() : this(default, null) { }
	}
}
