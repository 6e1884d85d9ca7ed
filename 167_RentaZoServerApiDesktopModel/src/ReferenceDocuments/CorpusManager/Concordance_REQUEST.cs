/*
 * Request record carrying several corpus identifiers plus concordance parameters packed as raw
 * bytes.
 */
using System;
//api models
namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record Concordance_REQUEST(
		Guid[] corpusGuids,
		byte[] concordanceParamsBytes
	)
	{
		/// <summary>
		/// Both arrays are null after this constructor.
		/// </summary>
		public Concordance_REQUEST() : this(null, null) { }
	}
}
