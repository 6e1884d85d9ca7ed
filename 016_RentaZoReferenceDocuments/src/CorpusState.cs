using RentaZo.Common;
using RentaZo.Security;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// Denotes the state in which a corpus is in in the actual process.
	/// </summary>
	public enum CorpusState
	{
		/// <summary>
		/// Corpus load states, from not usable through store loaded to index loaded.
		/// </summary>
		Invalid,
		Unloaded,
		StoreLoaded,
		IndexLoaded
	}
}
