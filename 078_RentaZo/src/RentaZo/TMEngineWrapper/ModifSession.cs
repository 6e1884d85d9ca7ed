/*
 * Wraps a native modification session and copies culture, index, direction and context settings
 * from the caller. The constructor stores these settings, then lets ConstructorInit build the
 * context XML helper and set the Korean flags. Only when a native pointer is given does it take a
 * parent activity scope and register with the global heavy-resource manager under a new Guid.
 * TryDispose follows the same split: a registered session is disposed through the manager or
 * directly, while one without a native pointer only decrements the memory's modification session
 * count.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;

namespace RentaZo.TMEngineWrapper;

public partial class ModifSession : ITryDisposable
{
	internal unsafe TMEngine.cModifSession* m_ModifSessionImpl;

	internal ThreadGuard m_ThreadGuard;

	internal ThreadGuard.ActivityScope m_ParentActivityScope;

	internal TranslationMemory m_MyTranslationMemory;

	private CultureInfo m_SrcCulture;

	private CultureInfo m_TrgCulture;

	private bool m_ReverseIndex;

	private bool m_KoreanSource;

	private bool m_KoreanTarget;

	private bool m_RtlSource;

	private bool m_RtlTarget;

	private string m_MemoryName;

	private SegmentXml m_SegmentXml;

	private bool m_UseContext;

	private bool m_IceSpice;

	private Guid m_Guid;

	internal CultureInfo SrcCulture => m_SrcCulture;

	internal CultureInfo TrgCulture => m_TrgCulture;

	internal unsafe ModifSession(TMEngine.cModifSession* modifSessionImpl, TranslationMemory translationMemory, ThreadGuard parentThreadGuard, string memoryName, CultureInfo srcCulture, CultureInfo trgCulture, [MarshalAs(UnmanagedType.U1)] bool reverseIndex, [MarshalAs(UnmanagedType.U1)] bool useContext, [MarshalAs(UnmanagedType.U1)] bool iceSpice, [MarshalAs(UnmanagedType.U1)] bool rtlSource, [MarshalAs(UnmanagedType.U1)] bool rtlTarget)
	{
		m_ModifSessionImpl = modifSessionImpl;
		m_ThreadGuard = new ThreadGuard();
		m_MyTranslationMemory = translationMemory;
		m_SrcCulture = srcCulture;
		m_TrgCulture = trgCulture;
		m_ReverseIndex = reverseIndex;
		m_RtlSource = rtlSource;
		m_RtlTarget = rtlTarget;
		m_MemoryName = memoryName;
		m_SegmentXml = null;
		m_UseContext = useContext;
		// IceSpice is kept only together with context, so useContext false and iceSpice true give
		// false.
		m_IceSpice = (useContext && iceSpice);
		// ConstructorInit must run after m_SrcCulture and m_TrgCulture are set, because it reads
		// both; the parentThreadGuard it receives is not used there.
		ConstructorInit(useContext, parentThreadGuard);
		// Without a native pointer the session is not registered with the manager and
		// m_ParentActivityScope stays unset.
		if (modifSessionImpl != null)
		{
			m_ParentActivityScope = parentThreadGuard.GetActivityScope();
			Guid guid = (m_Guid = Guid.NewGuid());
			GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, ResourceOwnershipLevel.One, ResourceDisposalConditions.ConditionForSessions, HeavyResourceTypes.TM);
		}
		GC.KeepAlive(this);
	}

	internal void ConstructorInit([MarshalAs(UnmanagedType.U1)] bool useContext, ThreadGuard parentThreadGuard)
	{
		if (useContext)
		{
			// The helper exists only with context; otherwise the null set just above remains.
			m_SegmentXml = new SegmentXml();
		}
		// The culture's two-letter ISO language name is compared, for example "ko-KR" gives "ko".
		string twoLetterISOLanguageName = m_SrcCulture.TwoLetterISOLanguageName;
		m_KoreanSource = (twoLetterISOLanguageName == "ko");
		string twoLetterISOLanguageName2 = m_TrgCulture.TwoLetterISOLanguageName;
		m_KoreanTarget = (twoLetterISOLanguageName2 == "ko");
		GC.KeepAlive(this);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool TryDispose()
	{
		var isDisposFinished = false;
		// The same null check as in the constructor decides whether the manager knows about this
		// session.
		if (m_ModifSessionImpl != null)
		{
			if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TM, out isDisposFinished))
			{
				GC.KeepAlive(this);
				return isDisposFinished;
			}
			return TryDisposeDirect();
		}
		// An unregistered session ends by decrementing the memory's count, and that call's return
		// value becomes the result.
		bool result = m_MyTranslationMemory._DecrementModifSessionsCount();
		GC.KeepAlive(this);
		return result;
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
}
