/*
 * Request record naming a corpus, source and target language codes, and a flag for monolingual
 * matches.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record HasIndexForLangPair_REQUEST(
		Guid corpusGuid,
		string srcLangCode,
		string trgLangCode,
		bool monoLingAllowed
	)
	{
		/// <summary>
		/// Both language codes start null and the flag starts false.
		/// </summary>
		public HasIndexForLangPair_REQUEST() : this(default, null, null, false) { }
	}
}
