/*
 * Merges each engine's unsupported source-target language pairs into shared result dictionaries
 * keyed by engine name, then turns those results into error lines. CheckRmoteMTSupportedLanguages
 * fills languageSupportResult and unsupportedLanguageCombinations.
 * GetUnSupportedLanugagesErrorMessageLines then reads both to add one line per engine that has
 * something to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT.Common
{
	public static class MTLanguageSupportChecker
	{
		public static void CheckRmoteMTSupportedLanguages(ref Dictionary<string, List<SupportedLanguageQueryResult>> languageSupportResult, Dictionary<string, List<(string, string)>> unsupportedRemoteCombinations, int targetLangCodesCount, ref Dictionary<string, List<(string, string)>> unsupportedLanguageCombinations)
		{
			// An engine with no status yet gets one made-up status. With targetLangCodesCount 3,
			// two unsupported pairs give Success and three give UnknownException. The new key also
			// gets an empty pair list, and Add throws if unsupportedLanguageCombinations already
			// holds that key.
			foreach (var remote in unsupportedRemoteCombinations)
			{
				if (!languageSupportResult.ContainsKey(remote.Key))
				{
					if (remote.Value.Count < targetLangCodesCount)
					{
						languageSupportResult.Add(remote.Key, new List<SupportedLanguageQueryResult> { new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.Success) });
						unsupportedLanguageCombinations.Add(remote.Key, new List<(string, string)>());
					}
					else
					{
						languageSupportResult.Add(remote.Key, new List<SupportedLanguageQueryResult> { new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.UnknownException) });
						unsupportedLanguageCombinations.Add(remote.Key, new List<(string, string)>());
					}

				}

				// An engine already in languageSupportResult must already be a key here, or the
				// indexer throws KeyNotFoundException. Pairs already listed are skipped.
				foreach (var unsupp in remote.Value)
                {
					if (!unsupportedLanguageCombinations[remote.Key].Contains(unsupp))
					{
						unsupportedLanguageCombinations[remote.Key].Add(unsupp);
					}
				}
			}
		}

		public static List<string> GetUnSupportedLanugagesErrorMessageLines(List<string> messageRows, Dictionary<string, List<SupportedLanguageQueryResult>> languageSupportResult, Dictionary<string, List<(string, string)>> unsupportedLanguageCombinations)
        {
			foreach (var remote in languageSupportResult)
			{
				string engineName = remote.Key;
				string messsageLine = "";
				// All is true for an empty status list, so such an engine counts as successful and
				// reports only its pairs, as "Engine: DisplayName-DisplayName, ...".
				if (remote.Value.All(p => p.Status == SupportedLanguageQueryResult.ResultStatus.Success))
				{
					if (unsupportedLanguageCombinations.ContainsKey(remote.Key) && unsupportedLanguageCombinations[remote.Key].Count > 0)
					{
						messsageLine = $"{engineName}: {string.Join(", ", unsupportedLanguageCombinations[remote.Key].Select(lp => new Languages.Language(lp.Item1).DisplayName + "-" + new Languages.Language(lp.Item2).DisplayName))}";
					}
				}
				else
				{
					// Each failing status adds its own newline-terminated text, so one entry can
					// span several lines.
					foreach (var engine in remote.Value.Where(r => r.Status != SupportedLanguageQueryResult.ResultStatus.Success))
					{
						messsageLine = messsageLine + $"{engineName}: " + SupportedLanguageQueryResult.GetErrorMessageForPlugin(engine.Status) + Environment.NewLine;
					}
				}
				if (messsageLine != "")
				{ 
					messageRows.Add(messsageLine);
				}
			}			
			// The caller's list is filled in place and returned.
			return messageRows;
		}
	}
}
