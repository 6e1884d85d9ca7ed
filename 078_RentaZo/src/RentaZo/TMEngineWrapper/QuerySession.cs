/*
 * Wraps a native query session for one translation memory and hands out query windows over it. The
 * constructor copies thresholds, cultures, context and role settings, and derives Korean and
 * Chinese/Japanese/Korean flags from the two-letter language names. It then takes a parent
 * activity scope and registers the session with the global heavy-resource manager, passing the
 * optional tag and the memory name. GetWindow copies these settings into locals and builds a
 * QueryWindow around the same native pointer and thread guard, reading the reverse-index flag and
 * entity analysis version from the memory at call time. TryDispose goes through the manager first
 * and falls back to TryDisposeDirect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.EngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class QuerySession : IQuerySession
{
	private ThreadGuard m_ThreadGuard;

	private ThreadGuard.ActivityScope m_ParentActivityScope;

	private TranslationMemory m_MyTranslationMemory;

	internal unsafe TMEngine.cQuerySession* m_QuerySessionImpl;

	private CultureInfo m_SrcCulture;

	private CultureInfo m_TrgCulture;

	private bool m_CCJKSource;

	private bool m_CCJKTarget;

	private bool m_KoreanSource;

	private bool m_KoreanTarget;

	private bool m_RtlSource;

	private bool m_RtlTarget;

	private string m_MemoryName;

	private Guid m_MemoryGuid;

	private double m_SimWordThreshold;

	private double m_SimWordThresholdR;

	private SegmentXml m_SegmentXml;

	private bool m_UseContext;

	private bool m_IceSpice;

	private UInt64 m_RoleMaskNPenalties;

	private Guid m_Guid;

	private bool m_ForPackageCreation;

	private bool m_SimplifiedSpectreProcessing;

	internal CultureInfo SrcCulture => m_SrcCulture;

	internal CultureInfo TrgCulture => m_TrgCulture;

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

	/// <summary>
	/// Returns the Guid used for registration, the same key TryDispose passes to the manager.
	/// </summary>
	public virtual Guid GetLifecycleGuid()
	{
		return m_Guid;
	}

	internal unsafe QuerySession(TMEngine.cQuerySession* querySessionImpl, TranslationMemory translationMemory, ThreadGuard parentThreadGuard, string memoryName, Guid memoryGuid, CultureInfo srcCulture, CultureInfo trgCulture, double simWordThreshold, double simWordThresholdR, [MarshalAs(UnmanagedType.U1)] bool useContext, [MarshalAs(UnmanagedType.U1)] bool iceSpice, UInt64 roleMaskNPenalties, [MarshalAs(UnmanagedType.U1)] bool rtlSource, [MarshalAs(UnmanagedType.U1)] bool rtlTarget, [MarshalAs(UnmanagedType.U1)] bool forPackageCreation, [MarshalAs(UnmanagedType.U1)] bool simplifiedSpectreProcessing, [Optional] LifecycleManagedResourceTag tag)
	{
		m_ThreadGuard = new ThreadGuard();
		m_MyTranslationMemory = translationMemory;
		m_QuerySessionImpl = querySessionImpl;
		m_SrcCulture = srcCulture;
		m_TrgCulture = trgCulture;
		m_MemoryName = memoryName;
		m_MemoryGuid = memoryGuid;
		m_SimWordThreshold = simWordThreshold;
		m_SimWordThresholdR = simWordThresholdR;
		m_SegmentXml = null;
		m_UseContext = useContext;
		// As in the other sessions, IceSpice is true only when context is also enabled.
		m_IceSpice = (useContext && iceSpice);
		m_RoleMaskNPenalties = roleMaskNPenalties;
		m_ForPackageCreation = forPackageCreation;
		m_SimplifiedSpectreProcessing = simplifiedSpectreProcessing;
		// The XML helper exists only with context; without it, windows built later receive null.
		if (useContext)
		{
			m_SegmentXml = new SegmentXml();
		}
		// The culture's two-letter ISO language name is compared, so "zh-TW" gives "zh".
		string twoLetterISOLanguageName = m_SrcCulture.TwoLetterISOLanguageName;
		// For example "ja-JP" gives "ja", which sets the CCJK flag but not the Korean one, while
		// "ko-KR" sets both.
		m_CCJKSource = (twoLetterISOLanguageName == "ja" || twoLetterISOLanguageName == "ko" || twoLetterISOLanguageName == "zh");
		m_KoreanSource = (twoLetterISOLanguageName == "ko");
		string twoLetterISOLanguageName2 = m_TrgCulture.TwoLetterISOLanguageName;
		m_CCJKTarget = (twoLetterISOLanguageName2 == "ja" || twoLetterISOLanguageName2 == "ko" || twoLetterISOLanguageName2 == "zh");
		m_KoreanTarget = (twoLetterISOLanguageName2 == "ko");
		m_RtlSource = rtlSource;
		m_RtlTarget = rtlTarget;
		// The scope is taken only after all settings are stored and just before registration.
		m_ParentActivityScope = parentThreadGuard.GetActivityScope();
		Guid guid = (m_Guid = Guid.NewGuid());
		// Unlike the maintenance and modification sessions, registration here also passes the tag
		// and the memory name.
		GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, ResourceOwnershipLevel.One, ResourceDisposalConditions.ConditionForSessions, HeavyResourceTypes.TM, tag, memoryName);
		GC.KeepAlive(this);
	}

	public static ConcordanceItem[] MergeConcordanceResults(List<ConcordanceItem[]> itemLists, ConcordanceSettings settings, string srcLang, string trgLang)
	{
		// Static and independent of any session; the merge is handed straight to the merger.
		return ConcordanceResultMerger.MergeConcordanceResults(itemLists, settings, srcLang, trgLang);
	}

	public unsafe IQueryWindow GetWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter filter, uint duplicateRemovalOptions)
	{
		using var _ = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
		// The reverse-index setting is read from the memory, not from this session, so each window
		// gets the value current when it is created.
		var revIndex = m_MyTranslationMemory.m_ReverseIndex;
		var koreanTarget = m_KoreanTarget;
		var koreanSource = m_KoreanSource;
		var cCjkTarget = m_CCJKTarget;
		var cCjkSource = m_CCJKSource;
		var rtlTarget = m_RtlTarget;
		var rtlSource = m_RtlSource;
		var trgCulture = m_TrgCulture;
		var srcCulture = m_SrcCulture;
		var iceSpice = m_IceSpice;
		var useContext = m_UseContext;
		var segmentXml = m_SegmentXml;
		var memoryName = m_MemoryName;
		var threadGuard = m_ThreadGuard;
		// The window is given this session's own thread guard and native pointer, not new ones.
		IQueryWindow result = new QueryWindow(m_QuerySessionImpl, threadGuard, memoryName, windowSize, sortDimension, sortOrder, filter, duplicateRemovalOptions, segmentXml, useContext, iceSpice, revIndex, srcCulture, trgCulture, rtlSource, rtlTarget, cCjkSource, cCjkTarget, koreanSource, koreanTarget, m_MyTranslationMemory.EntityAnalysisVersion());
		GC.KeepAlive(this);
		return result;
	}
}
