/*
 * Classifies a project's source and target language codes against a termbase's language list as an
 * exact match, a match on the main language code only (lazy), or no match. matchProjectLang
 * compares one code and encodes the outcome as a nullable bool. MatchTBLangsWithProjectLangs
 * gathers these outcomes into a result object. AddMissingLanguages uses that result to extend a
 * TBGlobalInfo's language list, rebuilding the list only when something was added.
 */
using RentaZo.Common;
using RentaZo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.Common
{
	public class TBLanguagesHelper
	{
		public class MatchTBLangsWithProjectLangsResult
		{
			public readonly bool SourceLangExactMatch;
			public readonly bool SourceLangLazyMatch;
			public readonly List<string> ExactMatchedTargetLangs;
			public readonly List<string> LazyMatchedTargetLangs;
			public readonly List<string> NotMatchedTargetLangs;

			public MatchTBLangsWithProjectLangsResult(bool srcExactMatch, bool srcLazyMatch, List<string> exactMatchedTargetLangs, List<string> lazyMatchedTargetLangs, List<string> notMatchedTargetLangs)
			{
				SourceLangExactMatch = srcExactMatch;
				SourceLangLazyMatch = srcLazyMatch;
				ExactMatchedTargetLangs = exactMatchedTargetLangs;
				LazyMatchedTargetLangs = lazyMatchedTargetLangs;
				NotMatchedTargetLangs = notMatchedTargetLangs;
			}

			// TB is not fully identical with the project
			// can be added partially
			public bool CanTBAddedToProject
			{
				// True with an exact source match alone, or with any matched target language even
				// if the source does not match at all.
				get { return SourceLangExactMatch || TargetLangsAnyMatch; }
			}
			public bool SourceAndTargetLangsAnyMatch
			{
				get { return SourceLangAnyMatch && TargetLangsAnyMatch; }
			}
			public bool SourceLangAnyMatch
			{
				get { return SourceLangExactMatch || SourceLangLazyMatch; }
			}
			public bool TargetLangsAnyMatch
			{
				get { return MatchedTargetLangs.Any(); }
			}
			public List<string> MatchedTargetLangs
			{
				// Built again on each access; Union drops codes that appear in both lists.
				get { return ExactMatchedTargetLangs.Union(LazyMatchedTargetLangs).ToList(); }
			}
		}

		public static MatchTBLangsWithProjectLangsResult MatchTBLangsWithProjectLangs(string projectSrcLang, IEnumerable<string> projectTrgLangs, IEnumerable<string> tbLangs)
		{
			// A null or empty project source language counts as an exact match, so
			// AddMissingLanguages never adds it to the global info.
			var exactMatchesForSourceLang = String.IsNullOrEmpty(projectSrcLang) ? true : matchProjectLang(projectSrcLang, tbLangs);

			var exactMatchesForTargetLangs = new List<string>();
			var lazyMatchesForTargetLangs = new List<string>();
			var notMatchedTargetLangs = new List<string>();

			foreach (string projectTrgLang in projectTrgLangs)
			{
				var matched = matchProjectLang(projectTrgLang, tbLangs);
				// null means no match, true an exact match, false a match on the main code only.
				// For example, "en-GB" against a termbase holding only "en-US" is lazy when the
				// helper maps both codes to the same main code.
				if (!matched.HasValue)
					notMatchedTargetLangs.Add(projectTrgLang);
				else if (matched.HasValue && matched.Value)
					exactMatchesForTargetLangs.Add(projectTrgLang);
				else if(matched.HasValue && !matched.Value)
					lazyMatchesForTargetLangs.Add(projectTrgLang);
			}

			return new MatchTBLangsWithProjectLangsResult(
				exactMatchesForSourceLang.HasValue && exactMatchesForSourceLang.Value,
				exactMatchesForSourceLang.HasValue && !exactMatchesForSourceLang.Value,
				exactMatchesForTargetLangs, 
				lazyMatchesForTargetLangs, 
				notMatchedTargetLangs);
		}

		/// <summary>
		/// Returns true for an exact or lazy match; exactMatch is true only when a termbase code
		/// equals lang exactly.
		/// </summary>
		public static bool TBContainsMainLanguage(IEnumerable<string> tbLangs, String lang, out bool exactMatch)
		{
			var matchHelper = matchProjectLang(lang, tbLangs);
			exactMatch = matchHelper.HasValue && matchHelper.Value;
			return matchHelper.HasValue;
		}

		public static bool AddMissingLanguages(TBGlobalInfo globalInfo, string sourceLangCode, IEnumerable<string> targetLangCodes)
		{
			bool hadToModify = false;
			// A set, so adding a code already in the list changes nothing and leaves no duplicate.
			HashSet<string> globalInfoLangs = new HashSet<string>(globalInfo.LanguagesAsArray);
			var matchHelper = MatchTBLangsWithProjectLangs(sourceLangCode, targetLangCodes, globalInfo.LanguagesAsArray);

			// any match to src lang is always exact
			if(!matchHelper.SourceLangExactMatch)
			{
				// A source language with only a lazy match is added too, because only an exact
				// match counts here.
				hadToModify = true;
				globalInfoLangs.Add(sourceLangCode);
			}

			foreach(var notMatchedLang in matchHelper.NotMatchedTargetLangs)
			{
				hadToModify = true;
				globalInfoLangs.Add(notMatchedLang);
			}

			foreach (var lazyMatchedLang in matchHelper.LazyMatchedTargetLangs)
			{
				hadToModify = true;
				// matches can ONLY be on the "main" language level
				// i.e. if "en" was in the entry as its language code
				// and we added an "en-GB" termitem to the entry
				// the TBLanguageData will add a new entry "en-GB"
				// but we are not able to just add "en-GB" to the 
				// the global info, because nothing will match it
				globalInfoLangs.Add(lazyMatchedLang);
			}			

			if (hadToModify)
			{
				// The list is cleared and filled again from the set, ordered by each code's
				// language string from the resource manager; when nothing was added, the original
				// order is kept.
				globalInfo.Languages.Clear();
				foreach (var lang in globalInfoLangs.OrderBy(l => RentaZoResourceManager.Instance.GetLanguageString(l)))
				{
					globalInfo.Languages.Add(lang);
				}
			}

			return hadToModify;
		}

		private static bool? matchProjectLang(string projectLang, IEnumerable<string> tbLangs)
		{
			bool matchedPartially = false;

			var projectMainLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(projectLang);

			foreach (string tbLang in tbLangs)
			{
				// An exact match returns at once, while a partial match keeps scanning in case a
				// later code is exact. With "en-GB" against ["en-US", "en-GB"], the first code
				// only marks a partial match and the second returns true.
				if (projectLang == tbLang)
				{
					return true;
				}
				else if (projectMainLang == LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(tbLang))
				{
					matchedPartially = true;
				}
			}

			if(matchedPartially)
				return false;

			return null;
		}
	}
}
