// The members of the query session that the part lacks (written from its callers: IQuerySession, 169's OldTMEngine) on the
// C# engine of TranslationMemory.
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class QuerySession
{
	public TMHit[] LookupSegmentBest(SegmentFinalView segment, TMQueryInfo queryInfo, bool reverseLookup, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment, bool unambiguityCheck)
	{
		var hits = lookup(segment, queryInfo, reverseLookup, contextID, precedingSegment, followingSegment);
		return hits.Take(1).ToArray();
	}

	public TMSegmentLookupResult LookupSegment(SegmentFinalView segment, TMQueryInfo queryInfo, bool reverseLookup, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment, LSCOptions lscOptions)
	{
		var hits = lookup(segment, queryInfo, reverseLookup, contextID, precedingSegment, followingSegment);
		return new TMSegmentLookupResult { TMHits = (queryInfo.HitLimit > 0 ? hits.Take(queryInfo.HitLimit) : hits).ToArray(), LSCHits = new LSCHit[0] };
	}

	/// <summary>
	/// Scores every entry's source (target for a reverse lookup) against the segment; those at or above the match threshold are
	/// hits, best first. An exact match whose context (context ID, or the preceding and following segments) is the same scores 101.
	/// </summary>
	private List<TMHit> lookup(SegmentFinalView segment, TMQueryInfo queryInfo, bool reverseLookup, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment)
	{
		Touch();
		string lang = GetLookupLanguage(reverseLookup);
		return m_MyTranslationMemory.Entries()
			.Select(e =>
			{
				int score = (int)TranslationMemory.CalculateFuzzyScore(segment, reverseLookup ? e.TargetSegment : e.SourceSegment, lang);
				if (score == 100 && m_UseContext && (contextID != null && contextID == e.ContextID
					|| precedingSegment != null && followingSegment != null && precedingSegment.PlainText == e.PrecedingSegment?.FinalPlainText && followingSegment.PlainText == e.FollowingSegment?.FinalPlainText))
				{
					score = 101;
				}
				return new { e, score };
			})
			.Where(h => h.score > 0 && h.score >= queryInfo.MatchThreshold)
			.OrderByDescending(h => h.score).ThenByDescending(h => h.e.Modified)
			.Select(h => new TMHit(m_MemoryGuid, reverseLookup, m_MemoryName, h.e, h.score, false, 0, UnambiguityCheckResult.Undefined, null, false))
			.ToList();
	}

	public string GetLookupLanguage(bool isReverseLookup)
	{
		var pair = m_MyTranslationMemory.Info.LangCodePair;
		return isReverseLookup ? pair.TargetLangCode : pair.SourceLangCode;
	}

	public TMEntry GetEntryByKey(int key)
	{
		Touch();
		return m_MyTranslationMemory.GetEntryByKey(key);
	}

	/// <summary>The entries whose source (target for a reverse lookup) holds every one of the texts (case as the settings say).</summary>
	public ConcordanceResult ConcordanceEx(string[] texts, bool reverseLookup, ConcordanceSettings settings)
	{
		Touch();
		var items = new List<ConcordanceItem>();
		foreach (var e in m_MyTranslationMemory.Entries())
		{
			string text = (reverseLookup ? e.TargetSegment : e.SourceSegment).FinalPlainText;
			var ranges = texts.Select(t => new RangeInfo(text.IndexOf(t, settings.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase), t.Length)).ToList();
			if (ranges.Count > 0 && ranges.All(r => r.Start >= 0))
			{
				items.Add(new ConcordanceItem(reverseLookup, e, m_MemoryName, m_MemoryGuid, ranges, new List<TranslationRangeInfo>()));
			}
		}
		return new ConcordanceResult { ResultArr = items.ToArray() };
	}

	public virtual unsafe bool TryDisposeDirect()
	{
		if (!m_ThreadGuard.TryEnterDispose())
		{
			return false;
		}
		TMEngine.Engine.Delete(m_QuerySessionImpl);
		m_QuerySessionImpl = null;
		m_ThreadGuard.DisposeFinished();
		m_ParentActivityScope?.Dispose();
		return true;
	}
}
