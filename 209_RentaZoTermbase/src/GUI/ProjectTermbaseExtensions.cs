#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI;

public static class ProjectTermbaseExtensions
{
	/// <summary>
	/// Filter Project Termbases based on: 
	/// * if termbase is in the given array
	/// * the filter direction and language (only exact matche of given direction or language)
	/// * if the termbase should excluded from QA.
	/// * dictionaries duplicated in the filtering language will only be returned with the smallest Rank
	/// </summary>
	/// <param name="infoCollection">Termbase collection to find the termbases from</param>
	/// <param name="tbsToReturn">A collection of termbase GUIDs to limit the result. Can be null to have no filter for this.</param>
	/// <param name="targetLang">Target language to filter for. Set to null to have no filter. Use with lookupLang to filter target and source languages.</param>
	/// <param name="qaLookup">Set to true to filter the termbases only to ones where ExcludeFromQA is false</param>
	/// <param name="lookupLang">Language the termbases must contain. Set to null to have no filter for this.</param>
	public static IEnumerable<TBProjectInfo> GetFilteredProjectTBs(this IEnumerable<TBProjectInfo> infoCollection, Guid[]? tbsToReturn, string? targetLang, bool qaLookup, string? lookupLang = null)
	{
		if (infoCollection == null)
		{
			return Array.Empty<TBProjectInfo>();
		}
		// A null GUID array means no restriction; an empty array filters everything out.
		IEnumerable<TBProjectInfo> source = ((tbsToReturn == null) ? infoCollection : infoCollection.Where((TBProjectInfo i) => tbsToReturn.Contains<Guid>(((ResourceProjectInfo)i).Guid)));
		if (qaLookup)
		{
			source = source.Where((TBProjectInfo tb) => !tb.ExcludeFromQA);
		}
		if (lookupLang != null)
		{
			// Matches on the major language only, so a regional variant of the lookup language
			// still counts.
			source = source.Where((TBProjectInfo tb) => tb.GlobalInfo.ContainsLazyLanguage(Language.GetMajorLang(lookupLang)));
		}
		// Without a target language the same glossary can appear once per target; grouping by GUID
		// after ordering by Rank keeps only the entry with the smallest Rank.
		if (targetLang == null)
		{
			source = from g in source.OrderBy((TBProjectInfo i) => i.Rank).GroupBy((TBProjectInfo i) => ((ResourceProjectInfo)i).Guid)
				select g.First();
		}
		else
		{
			// With a target language the entry must be assigned to exactly that target, and the
			// glossary must also hold its major language, so a mismatch on either check drops it.
			source = source.Where((TBProjectInfo i) => i.TargetLanguage == targetLang && i.GlobalInfo.ContainsLazyLanguage(Language.GetMajorLang(targetLang)));
		}
		// The result is lazily evaluated, so the filters run again on each enumeration against the
		// current collection.
		return source;
	}
}
