using System.Linq;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	public partial class TranslationMemoryManager
	{
		/// <summary>
		/// (In no part; written from its caller, 120's ServerProjectDocOperationsHandler, whose local statistics make a
		/// project's TM list of a server's memories and then "handle a list that is still empty or has no primary".)
		/// Gives the list a primary TM where it has none: a project lists its TMs per target language, so each language's
		/// first TM becomes primary when none of that language's is. An empty list is left as it is.
		/// </summary>
		public static void EnsureHasPrimary(TMProjectInfoCollection tmProjectInfos)
		{
			foreach (var byLanguage in tmProjectInfos.Cast<TMProjectInfo>().GroupBy(info => info.LanguageCode))
			{
				if (!byLanguage.Any(info => info.IsPrimary))
					byLanguage.First().IsPrimary = true;
			}
		}
	}
}
