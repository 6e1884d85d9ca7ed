/*
 * Supplies rank information and a document-language comparison for a translation memory given by
 * its Guid.
 */
using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.FuzzyHitComparer
{
	public interface ITMInfoProvider
	{
		TMRankInfo GetTMRankInfo(Guid tmGuid);

		LanguageCompareResult CompareTMLanguageToDocumentLanguage(Guid tmGuid);
	}
}
