// The engine's version converter (was native, in no part), written from its caller (136's LocalTMMigration: ctor(directory),
// Migrate, GetProgress, Dispose). This engine keeps one storage format (TranslationMemory: the folder's info, scheme and
// entries), so bringing an older memory to the current version checks that its entries load and then records the version.
using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMEngineWrapper
{
	public class Migrater : IDisposable
	{
		private readonly string m_Directory;
		private volatile int m_Progress;

		/// <summary>
		/// Reads the memory's info (a TMException when the folder holds none). A memory already at the current version needs
		/// no migration: that is a non-legacy TMVersionException, which the caller takes as "already converted".
		/// </summary>
		public Migrater(string directory)
		{
			m_Directory = directory;
			TMInfo info = TranslationMemory.GetInfo(directory);
			if (info.Version >= TMVersions.CurrentVersion)
			{
				throw new TMVersionException("The translation memory is already at version " + info.Version + ".", false);
			}
		}

		/// <summary>Opens the memory (its entries must load) and writes its info under the current version.</summary>
		public void Migrate()
		{
			m_Progress = 0;
			TranslationMemory memory = TranslationMemory.Open(m_Directory);
			memory.TryDisposeDirect();
			m_Progress = 50;
			TranslationMemory.SetVersion(m_Directory, TMVersions.CurrentVersion);
			m_Progress = 100;
		}

		/// <summary>How far Migrate is, 0 to 100.</summary>
		public int GetProgress()
		{
			return m_Progress;
		}

		public void Dispose()
		{
		}
	}
}
