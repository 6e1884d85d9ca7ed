/*
 * Ranks termbase entries within each target language by their position in the collection. It also
 * makes sure each language group has a primary entry when a local one exists. Moving an entry up
 * or down swaps its position with the neighbouring rank in the collection, then recalculates every
 * rank from the new order.
 */
namespace RentaZo.Termbase.GUI;

using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;

public class TBRankHelper
{
	/// <summary>
	/// Null or empty target languages share the group "none". For example, [A(de), B(fr), C(de)]
	/// gives A=1, C=2, B=1.
	/// </summary>
	public static void RecalculateRanks(TBProjectInfoCollection tbProjectList)
	{
		if (tbProjectList.Count == 0)
		{
			return;
		}

		Dictionary<string, List<TBProjectInfo>> groupedByTargetlang = new Dictionary<string, List<TBProjectInfo>>();
		foreach (TBProjectInfo info in tbProjectList)
		{
			string targetLanguage = info.TargetLanguage;
			if (string.IsNullOrEmpty(targetLanguage))
			{
				targetLanguage = "none";
			}

			if (!groupedByTargetlang.ContainsKey(targetLanguage))
			{
				groupedByTargetlang[targetLanguage] = new List<TBProjectInfo>();
			}

			groupedByTargetlang[targetLanguage].Add(info);
		}

		foreach (string targetLangKey in groupedByTargetlang.Keys)
		{
			recalculateForLanguage(groupedByTargetlang[targetLangKey]);
		}
	}

	private static void recalculateForLanguage(IEnumerable<TBProjectInfo> tbs)
	{
		// Ranks start at 1 and follow enumeration order. Any primary already set in the group is
		// kept as it is.
		int rank = 1;
		bool primaryTbFound = false;
		foreach (TBProjectInfo tb in tbs)
		{
			tb.Rank = rank++;
			primaryTbFound |= tb.IsPrimary;
		}

		if (!primaryTbFound)
		{
			// If there is no term base as primary (probably it was not saved properly), first local will be the primary.
			TBProjectInfo firstLocal = tbs.FirstOrDefault(tb => string.IsNullOrEmpty(tb.GlobalInfo.MasterServerUrl));
			if (firstLocal != null)
			{
				firstLocal.IsPrimary = true;
			}
		}
	}

	/// <summary>
	/// A direction of true moves the entry up (Rank − 1). A null language repeats the move in every
	/// language group.
	/// </summary>
	public static void MoveUpOrDownRanking(TBProjectInfoCollection tbProjectList, Guid guid, bool direction, string targetLanguage)
	{
		if (targetLanguage is null)
		{
			moveUpOrDownRankingForAllLang(tbProjectList, guid, direction);
		}
		else
		{
			moveUpOrDownRankingForLang(tbProjectList, guid, direction, targetLanguage);
		}

		RecalculateRanks(tbProjectList);
	}

	private static void moveUpOrDownRankingForAllLang(TBProjectInfoCollection tbProjectList, Guid guid, bool direction)
	{
		// Null and empty languages both map to the empty string, which
		// `moveUpOrDownRankingForLang` treats as the same group.
		IEnumerable<IGrouping<string, TBProjectInfo>> groupedByTargetlang = tbProjectList.Cast<TBProjectInfo>().GroupBy(t => string.IsNullOrEmpty(t.TargetLanguage) ? string.Empty : t.TargetLanguage);

		foreach (IGrouping<string, TBProjectInfo> group in groupedByTargetlang)
		{
			moveUpOrDownRankingForLang(tbProjectList, guid, direction, group.Key);
		}
	}

	private static void moveUpOrDownRankingForLang(TBProjectInfoCollection tbProjectList, Guid guid, bool direction, string targetLanguage)
	{
		List<TBProjectInfo> tbProjectListForTargetlang = tbProjectList.Cast<TBProjectInfo>()
		                                                              .Where(t => t.TargetLanguage == targetLanguage || (string.IsNullOrEmpty(t.TargetLanguage) && string.IsNullOrEmpty(targetLanguage)))
		                                                              .ToList();
		// `Single` needs exactly one entry with this Guid in the group, and one entry at the new
		// rank, or it throws. Moving the top entry up has no rank 0, for example.
		TBProjectInfo pi = tbProjectListForTargetlang.Single(t => t.Guid == guid);
		int i1 = tbProjectList.IndexOf(pi);
		int newRank = pi.Rank + (direction ? -1 : 1);
		TBProjectInfo piOther = tbProjectListForTargetlang.Single(t => t.Rank == newRank);
		int i2 = tbProjectList.IndexOf(piOther);
		if (i2 < 0)
		{
			throw new Exception("TB Ranking error");
		}

		// This swaps collection positions rather than Rank values. `MoveUpOrDownRanking` then
		// rewrites the ranks from the new order.
		tbProjectList[i1] = tbProjectList[i2];
		tbProjectList[i2] = pi;
	}
}
