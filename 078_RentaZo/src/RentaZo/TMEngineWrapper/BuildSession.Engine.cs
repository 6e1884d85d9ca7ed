// The members of the build session that the part lacks (written from its callers: IBuildSession, 169's OldTMEngine) on the
// C# engine of TranslationMemory.
using System;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

/// <summary>Where the native session kept the entries it was committing; the C# engine commits straight to the memory.</summary>
internal struct CommitObjectHolder
{
}

public partial class BuildSession
{
	private uint m_FirstEntryID;

	internal unsafe BuildSession(TMEngine.cBuildSession* buildSessionImpl, TranslationMemory translationMemory, ThreadGuard parentThreadGuard)
	{
		m_BuildSessionImpl = buildSessionImpl;
		m_MyTranslationMemory = translationMemory;
		m_ThreadGuard = new ThreadGuard();
		m_ParentActivityScope = parentThreadGuard.GetActivityScope();
		m_MemoryName = translationMemory.Name;
		m_SrcCulture = translationMemory.m_SrcCulture;
		m_TrgCulture = translationMemory.m_TrgCulture;
		m_ReverseIndex = translationMemory.m_ReverseIndex;
		m_UseContext = translationMemory.m_UseContext;
		m_FirstEntryID = (uint)translationMemory.NextKey;
		m_Guid = Guid.NewGuid();
	}

	private TMStorageResult pAddEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior)
	{
		return m_MyTranslationMemory.Store(tmEntry);
	}

	/// <summary>The key that the first entry added in this session got (or gets).</summary>
	public uint GetFirstEntryID() => m_FirstEntryID;

	/// <summary>Writes the entries added so far to the memory's folder.</summary>
	public bool Commit()
	{
		m_MyTranslationMemory.Save();
		m_EntryCount = 0;
		return true;
	}

	public uint CommitOperations(TMOperation.CommitDupeMode dupeMode) => m_MyTranslationMemory.CommitOperations(dupeMode);

	public bool TryDispose() => TryDisposeDirect();

	public unsafe bool TryDisposeDirect()
	{
		if (!m_ThreadGuard.TryEnterDispose())
		{
			return false;
		}
		TMEngine.Engine.Delete(m_BuildSessionImpl);
		m_BuildSessionImpl = null;
		m_ThreadGuard.DisposeFinished();
		m_ParentActivityScope?.Dispose();
		return true;
	}
}
