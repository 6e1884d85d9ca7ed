// The members of the modification session that the part lacks (written from its callers: 169's OldTMEngine) on the C# engine
// of TranslationMemory. Each change is written to the memory's folder at once.
using System.Linq;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper;

public partial class ModifSession : Bridarix.Utils.ILifecycleManaged
{
	public void AddEntry(TMEntry tmEntry)
	{
		Touch();
		m_MyTranslationMemory.Store(tmEntry);
		m_MyTranslationMemory.Save();
	}

	public void ChangeEntry(int key, TMEntry tmEntry)
	{
		Touch();
		m_MyTranslationMemory.Replace(key, tmEntry);
		m_MyTranslationMemory.Save();
	}

	public void DeleteEntries(int[] keys)
	{
		Touch();
		m_MyTranslationMemory.Remove(keys);
		m_MyTranslationMemory.Save();
	}

	public unsafe bool TryDisposeDirect()
	{
		if (!m_ThreadGuard.TryEnterDispose())
		{
			return false;
		}
		TMEngine.Engine.Delete(m_ModifSessionImpl);
		m_ModifSessionImpl = null;
		m_ThreadGuard.DisposeFinished();
		m_ParentActivityScope?.Dispose();
		return m_MyTranslationMemory._DecrementModifSessionsCount();
	}
}
