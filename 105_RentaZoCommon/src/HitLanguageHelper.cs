/*
 * Decides whether the language codes of a document, a TM hit or a corpus are close enough to
 * match, leaving the code rules themselves to the Language helpers.
 */
using System;
using RentaZo.Languages;

namespace RentaZo.Common
{
	public class HitLanguageHelper {
		/// <summary> This method will evaluate if language of the document is sublanguage or language of the TM Hit. </summary>
		public static bool IsDocLanguageInStrictMatchWithHitLanguage(string docLangTrg, string hitTrg) {
			// A code counts as major when it equals its own major language; a major target then
			// needs exact equality, while a sublanguage target also accepts a hit that is equal to
			// it or a sublanguage of it, or the reverse.
			bool isTargetLanguageMajor = docLangTrg == RentaZo.Languages.Language.GetMajorLang(docLangTrg);
			if (isTargetLanguageMajor) {
				return docLangTrg == hitTrg;
			}
			else
				return RentaZo.Languages.Language.EqualOrSubLangOfTheOther(docLangTrg, hitTrg);
		}

		public static bool IsCorpusLanguageUsableForTarget(string corpusLangCode, string targetLangCode, bool strictSubLangMatching) {
			if (strictSubLangMatching) {
				return IsDocLanguageInStrictMatchWithHitLanguage(targetLangCode, corpusLangCode);
			}
			else
				return RentaZo.Languages.Language.Similar(targetLangCode, corpusLangCode);
		}

		public static LanguageCompareResult CompareTMLanguageToDocumentLanguage(string tmLangCode, string docLangCode) {
			// Object.Equals makes two null codes an exact match.
			if (Object.Equals(docLangCode, tmLangCode)) {
				return LanguageCompareResult.ExactMatch;
			}
			else if (RentaZo.Languages.Language.EqualOrSubLangOfTheOther(docLangCode, tmLangCode)) {
				return LanguageCompareResult.Major;
			}
			else {
				return LanguageCompareResult.Different;
			}
		}
	}
}
