/*
 * Holds a fixed-size window of query result items over a native query window and moves that window
 * along the result list. pMoveTo shifts cached items when the new start overlaps the old window
 * and reloads only the uncovered slots through pRefresh. On a jump of a full window or more it
 * reloads every slot. The indexer returns cached items after a range check, FindNext hands off to
 * pFindNext inside an activity scope, and disposal goes through the global heavy-resource manager
 * with a direct fallback.
 */
using System;
using System.Runtime.InteropServices;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.EngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class QueryWindow : IQueryWindow
{
	private bool m_Constructed;

	private ThreadGuard m_ThreadGuard;

	private ThreadGuard.ActivityScope m_ParentActivityScope;

	private QueryWindowItem[] m_WindowItems;

	private int m_WindowSize;

	private int m_AllCount;

	private int m_StartPos;

	private SegmentXml m_SegmentXml;

	private bool m_UseContext;

	private bool m_IceSpice;

	private EngineCommon.eEntityAnalysisVersion m_EntityAnalysisVersion;

	private bool m_CCJKSource;

	private bool m_CCJKTarget;

	private Guid m_Guid;

	internal unsafe TMEngine.cQueryWindow* m_QueryWindowImpl;

	internal string m_MemoryName;

	internal bool m_KoreanSource;

	internal bool m_KoreanTarget;

	internal bool m_HasReverseIndex;

	internal System.Globalization.CultureInfo m_SrcCulture;

	internal System.Globalization.CultureInfo m_TrgCulture;

	internal bool m_RtlSource;

	internal bool m_RtlTarget;

	private void pMoveTo(int newStartPos)
	{
		// s is the signed shift; m_StartPos is set before any slot is refreshed.
		int s = newStartPos - m_StartPos;
		m_StartPos = newStartPos;
		if (s == 0)
		{
			return;
		}
		// With no overlap every slot is refreshed; for example, size 10 and shift 12 reloads slots
		// 0 to 9.
		if (Math.Abs(s) >= m_WindowSize)
		{
			int index = 0;
			if (0 != m_WindowSize)
			{
				do
				{
					pRefresh(index);
					index++;
				}
				while (index != m_WindowSize);
			}
			return;
		}
		// Moving forward by s copies slots s onward down to 0 and then refreshes the last s slots;
		// for size 10 and s 3, slots 3..9 move to 0..6 and 7..9 are refreshed. Copying front to
		// back works because each source lies after its target.
		if (s > 0)
		{
			int from = s;
			int to = 0;
			if (s != m_WindowSize)
			{
				do
				{
					m_WindowItems[to] = m_WindowItems[from];
					from++;
					to++;
				}
				while (from != m_WindowSize);
			}
			if (to != m_WindowSize)
			{
				do
				{
					pRefresh(to);
					to++;
				}
				while (to != m_WindowSize);
			}
			return;
		}
		// Moving back copies from the end toward the front so no item is overwritten before it is
		// read; for size 10 and s -3, source starts at 6 and target at 9, so slots 6..0 move to
		// 9..3 and then 2..0 are refreshed.
		int source = m_WindowSize + (-1 - Math.Abs(s));
		int target = m_WindowSize - 1;
		if (source >= 0)
		{
			do
			{
				m_WindowItems[target] = m_WindowItems[source];
				source--;
				target--;
			}
			while (source >= 0);
		}
		if (target >= 0)
		{
			do
			{
				pRefresh(target);
				target--;
			}
			while (target >= 0);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool TryDispose()
	{
		var isDisposFinished = false;
		if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TM, out isDisposFinished))
		{
			GC.KeepAlive(this);
			return isDisposFinished;
		}
		return TryDisposeDirect();
	}

	public virtual void Touch()
	{
		m_ThreadGuard.Touch();
		GC.KeepAlive(this);
	}

	public virtual DateTime LastAccessed
	{
		get
		{
			DateTime lastAccessed = m_ThreadGuard.LastAccessed;
			GC.KeepAlive(this);
			return lastAccessed;
		}
	}

	public virtual IQueryWindowItem this[int windowIndex]
	{
		get
		{
			using using_ptr<ThreadGuard.ActivityScope> _ = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
			// Valid indexes run from 0 to m_WindowSize - 1, so a size of 0 rejects every index.
			if (windowIndex < 0 || windowIndex > m_WindowSize - 1)
			{
				throw new ArgumentException("Window index out of range");
			}
			return m_WindowItems[windowIndex];
		}
	}

	public virtual SearchResult FindNext(SearchSettingsTM searchSettings, string text, int lastSegmPos)
	{
		using var _ = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
		GC.KeepAlive(this);
		return pFindNext(searchSettings, text, lastSegmPos);
	}
}
