// The members of the query window that the part lacks (written from its callers: IQueryWindow, QuerySession.GetWindow) on the
// C# engine of TranslationMemory: the window lists the memory's entries in the order and with the filter asked for (words,
// modification dates, flagged only), and shows WindowSize of them from its start position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.EngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class QueryWindow
{
	private TranslationMemory m_Memory;
	private QueryFilter m_Filter;
	private Func<List<TMEntry>, IEnumerable<TMEntry>> m_Order;
	private List<int> m_Keys = new List<int>();
	private readonly HashSet<int> m_Flagged = new HashSet<int>();
	private bool m_OnlyFlagged;
	private uint m_FirstNewEntryID;

	internal unsafe QueryWindow(TMEngine.cQuerySession* querySessionImpl, ThreadGuard parentThreadGuard, string memoryName, int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter filter, uint duplicateRemovalOptions, SegmentXml segmentXml, bool useContext, bool iceSpice, bool reverseIndex, CultureInfo srcCulture, CultureInfo trgCulture, bool rtlSource, bool rtlTarget, bool ccjkSource, bool ccjkTarget, bool koreanSource, bool koreanTarget, EngineCommon.eEntityAnalysisVersion entityAnalysisVersion)
	{
		m_Memory = (TranslationMemory)TMEngine.Engine.Get(querySessionImpl);
		m_QueryWindowImpl = TMEngine.Engine.New<TMEngine.cQueryWindow>(m_Memory);
		m_ThreadGuard = new ThreadGuard();
		m_ParentActivityScope = parentThreadGuard.GetActivityScope();
		m_MemoryName = memoryName;
		m_WindowSize = windowSize;
		m_SegmentXml = segmentXml;
		m_UseContext = useContext;
		m_IceSpice = iceSpice;
		m_HasReverseIndex = reverseIndex;
		m_SrcCulture = srcCulture;
		m_TrgCulture = trgCulture;
		m_RtlSource = rtlSource;
		m_RtlTarget = rtlTarget;
		m_CCJKSource = ccjkSource;
		m_CCJKTarget = ccjkTarget;
		m_KoreanSource = koreanSource;
		m_KoreanTarget = koreanTarget;
		m_EntityAnalysisVersion = entityAnalysisVersion;
		m_Filter = filter ?? new QueryFilter();
		m_OnlyFlagged = m_Filter.OnlyFlagged;
		Func<TMEntry, object> key = sortDimension switch
		{
			QueryWindowSortDimension.Source => e => e.SourceSegment.FinalPlainText,
			QueryWindowSortDimension.Target => e => e.TargetSegment.FinalPlainText,
			QueryWindowSortDimension.Modified => e => e.Modified,
			QueryWindowSortDimension.CreationDate => e => e.CreationDate,
			_ => e => e.Key
		};
		m_Order = l => sortOrder == QueryWindowSortOrder.Descending ? l.OrderByDescending(key) : l.OrderBy(key);
		m_FirstNewEntryID = (uint)m_Memory.NextKey;
		m_WindowItems = new QueryWindowItem[windowSize];
		m_Guid = Guid.NewGuid();
		GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, ResourceOwnershipLevel.One, ResourceDisposalConditions.ConditionForSessions, HeavyResourceTypes.TM);
		reload();
		m_Constructed = true;
	}

	private static bool hasWords(Segment segment, string[] words, bool caseSensitive) =>
		words == null || words.All(w => segment.FinalPlainText.IndexOf(w, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0);

	private void reload()
	{
		var f = m_Filter;
		m_Keys = m_Order(m_Memory.Entries().Where(e => hasWords(e.SourceSegment, f.SourceWords, f.CaseSensitive) && hasWords(e.TargetSegment, f.TargetWords, f.CaseSensitive)
			&& e.Modified >= f.ModifiedAfter && e.Modified <= f.ModifiedBefore && (!m_OnlyFlagged || m_Flagged.Contains(e.Key))).ToList()).Select(e => e.Key).ToList();
		m_AllCount = m_Keys.Count;
		for (int i = 0; i < m_WindowSize; i++)
		{
			pRefresh(i);
		}
	}

	private void pRefresh(int index)
	{
		int pos = m_StartPos + index;
		var entry = pos >= 0 && pos < m_Keys.Count ? m_Memory.GetEntryByKey(m_Keys[pos]) : null;
		m_WindowItems[index] = entry == null ? null : new QueryWindowItem(pos, entry.Key, entry, false, false, m_Flagged.Contains(entry.Key));
	}

	private SearchResult pFindNext(SearchSettingsTM searchSettings, string text, int lastSegmPos)
	{
		var comparison = searchSettings.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
		for (int pos = lastSegmPos + 1; pos < m_Keys.Count; pos++)
		{
			var e = m_Memory.GetEntryByKey(m_Keys[pos]);
			// The side is a set of flags: both sides (source | target) are searched source first.
			foreach (var side in new[] { SearchSideTM.source, SearchSideTM.target })
			{
				int start = searchSettings.SideToSearch.HasFlag(side) ? (side == SearchSideTM.target ? e.TargetSegment : e.SourceSegment).FinalPlainText.IndexOf(text, comparison) : -1;
				if (start >= 0)
				{
					return new SearchResult { ListPosition = pos, FoundSide = side, RangeStart = start, RangeLength = text.Length };
				}
			}
		}
		return null;
	}

	// Never more than the entries there are: callers walk the window up to WindowSize - 1 (0 when empty).
	public int WindowSize => Math.Min(m_WindowSize, m_AllCount);

	public int AllCount => m_AllCount;

	public uint FirstNewEntryID => m_FirstNewEntryID;

	public void MoveTo(int newStartPos)
	{
		using var _ = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
		pMoveTo(newStartPos);
	}

	public void Move(int offset) => MoveTo(m_StartPos + offset);

	public bool IsAtBeginning() => m_StartPos <= 0;

	public bool IsAtEnd() => m_StartPos + m_WindowSize >= m_AllCount;

	/// <summary>Queues a change of the listed entries; a build session's CommitOperations applies it. Deleted positions become entry keys here.</summary>
	public void AddOperation(TMOperation operation)
	{
		if (operation.opType is TMOperation.OpTypes.Replace or TMOperation.OpTypes.TagRemove or TMOperation.OpTypes.MetaChange)
		{
			throw new NotSupportedException("The old TM engine does not apply " + operation.opType + " operations.");
		}
		if (operation.opType == TMOperation.OpTypes.Delete && operation.LegacyIDsToDelete == null)
		{
			operation.LegacyIDsToDelete = GetLegacyIDsToDelete(operation.PosIXs ?? new int[0], operation.ScopeType == TMOperation.ScopeTypes.inclusive);
		}
		m_Memory.m_PendingOperations.Add(operation);
	}

	public void SetFlags(TMOperation operation)
	{
		if (operation.SetFlags == null)
		{
			return;
		}
		foreach (int key in GetLegacyIDsToDelete(operation.PosIXs ?? new int[0], operation.ScopeType == TMOperation.ScopeTypes.inclusive))
		{
			if (operation.SetFlags == true) m_Flagged.Add(key);
			else m_Flagged.Remove(key);
		}
		reload();
	}

	public void FilterFlags(bool on)
	{
		m_OnlyFlagged = on;
		m_StartPos = 0;
		reload();
	}

	/// <summary>Flags live only as long as the window: no user has flags saved to load.</summary>
	public void LoadFlags(string user)
	{
		m_Flagged.Clear();
		reload();
	}

	/// <summary>The keys of the entries at the given list positions (inclusive), or of all the others.</summary>
	public int[] GetLegacyIDsToDelete(int[] positions, bool isInclusive)
	{
		var set = new HashSet<int>(positions);
		return m_Keys.Where((key, pos) => set.Contains(pos) == isInclusive).ToArray();
	}

	public unsafe bool TryDisposeDirect()
	{
		if (!m_ThreadGuard.TryEnterDispose())
		{
			return false;
		}
		TMEngine.Engine.Delete(m_QueryWindowImpl);
		m_QueryWindowImpl = null;
		m_ThreadGuard.DisposeFinished();
		m_ParentActivityScope?.Dispose();
		return true;
	}
}
