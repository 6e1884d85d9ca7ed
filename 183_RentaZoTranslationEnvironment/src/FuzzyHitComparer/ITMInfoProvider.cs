/*
 * Looks up a TM's rank flags, and how its language compares to the document's, by the TM's Guid.
 */
using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.FuzzyHitComparer
{
	public interface ITMInfoProvider
	{
		TMRankInfo GetTMRankInfo(Guid guid);

		LanguageCompareResult CompareTMLanguageToDocumentLanguage(Guid tmGuid);
	}
}
