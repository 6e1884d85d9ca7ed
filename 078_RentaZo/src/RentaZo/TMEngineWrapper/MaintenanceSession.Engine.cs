// The members of the maintenance session that the part lacks (written from its callers: IMaintenanceSession) on the C# engine
// of TranslationMemory: a TMX import adds entries through it and merges them in at the end.
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class MaintenanceSession
{
	private bool m_Aborted;
	private readonly System.Collections.Generic.List<TMEntry> m_Imported = new System.Collections.Generic.List<TMEntry>();

	public void AbortTMImport() => m_Aborted = true;

	public void AddImportedEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior)
	{
		Touch();
		m_Imported.Add(tmEntry);
	}

	/// <summary>The entries are taken in as they come, so the import is always as far as it was fed.</summary>
	public void ImportProgress(ref int progress, ref int extra)
	{
		progress = 100;
		extra = m_Imported.Count;
	}

	/// <summary>Stores the imported entries, writes them to the memory's folder and reports what they changed; an aborted import stores nothing.</summary>
	public void MergeTMXEntries(TMImportStats result)
	{
		result.Result = m_Aborted ? TMImportStats.eResult.aborted : TMImportStats.eResult.finished;
		if (m_Aborted) return;
		foreach (var entry in m_Imported)
		{
			var change = m_MyTranslationMemory.Store(entry).StorageChange;
			if (change == TMStorageChanges.NewEntry) result.TMNewEntries++;
			else if (change == TMStorageChanges.ExistingChanged) result.TMExistingChanged++;
			else result.TMExistingKept++;
		}
		m_Imported.Clear();
		m_MyTranslationMemory.Save();
	}

	/// <summary>The engine keeps no index beside the entries, so reindexing writes them back as they are.</summary>
	public void ReindexMemory() => m_MyTranslationMemory.Save();

	public void RepairProgress(ref int progress, ref int entriesIndexed)
	{
		progress = 100;
		entriesIndexed = m_MyTranslationMemory.Info.EntryNumber;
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
