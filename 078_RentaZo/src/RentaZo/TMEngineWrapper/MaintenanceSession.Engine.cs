// The members of the maintenance session that the part lacks (written from its callers: IMaintenanceSession) on the C# engine
// of TranslationMemory: a TMX import adds entries through it and merges them in at the end.
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class MaintenanceSession
{
	private bool m_Aborted, m_Reindexed;
	private int m_Merged;
	private readonly System.Collections.Generic.List<TMEntry> m_Imported = new System.Collections.Generic.List<TMEntry>();

	public void AbortTMImport() => m_Aborted = true;

	public void AddImportedEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior)
	{
		Touch();
		m_Imported.Add(tmEntry);
	}

	/// <summary>How far the merge of the imported entries is, out of 1000 (the importer's scale), and how many are merged.</summary>
	public void ImportProgress(ref int progress, ref int extra)
	{
		int count = m_Imported.Count;
		progress = count == 0 ? 1000 : (int)(1000L * m_Merged / count);
		extra = m_Merged;
	}

	/// <summary>Stores the imported entries, writes them to the memory's folder and reports what they changed; an aborted import stores nothing.</summary>
	public void MergeTMXEntries(TMImportStats result)
	{
		result.Result = m_Aborted ? TMImportStats.eResult.aborted : TMImportStats.eResult.finished;
		if (m_Aborted) return;
		m_Merged = 0;
		foreach (var entry in m_Imported)
		{
			var change = m_MyTranslationMemory.Store(entry).StorageChange;
			if (change == TMStorageChanges.NewEntry) result.TMNewEntries++;
			else if (change == TMStorageChanges.ExistingChanged) result.TMExistingChanged++;
			else result.TMExistingKept++;
			m_Merged++;
		}
		m_Imported.Clear();
		m_MyTranslationMemory.Save();
	}

	/// <summary>The engine keeps no index beside the entries, so reindexing writes them back as they are.</summary>
	public void ReindexMemory()
	{
		m_MyTranslationMemory.Save();
		m_Reindexed = true;
	}

	/// <summary>In percent (IMaintenanceSession): nothing until ReindexMemory has written the entries back, then all of them.</summary>
	public void RepairProgress(ref int progress, ref int entriesIndexed)
	{
		progress = m_Reindexed ? 100 : 0;
		entriesIndexed = m_Reindexed ? m_MyTranslationMemory.Info.EntryNumber : 0;
	}

	public unsafe bool TryDisposeDirect()
	{
		if (!m_ThreadGuard.TryEnterDispose())
		{
			return false;
		}
		TMEngine.Engine.Delete(m_MaintenanceSessionImpl);
		m_MaintenanceSessionImpl = null;
		m_ThreadGuard.DisposeFinished();
		m_ParentActivityScope?.Dispose();
		return true;
	}
}
