/*
 * Forwards single-entry edits on one named memory to the NGTMEngine. AddEntry passes false as the
 * engine's third flag and converts the engine result into TMStorageChanges; ChangeEntry hands the
 * entry to UpdateEntry, and DeleteEntries issues one engine delete per key.
 */
using System;

using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using NGTM;
	using NGTM.Model;
	using NGTM.Model.Extensions;
	using NGTM.Model.Commands;
	using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;


namespace RentaZo.TranslationMemory
{
	public class NGTMModifSession : IModifSession, ITryDisposable, ILifecycleManaged
	{
		public DateTime LastAccessed { get; private set; } = DateTime.UtcNow;
		private readonly NGTMEngine tmEngine;
		private readonly string tmName;

		public NGTMModifSession(NGTMEngine tmEngine, string tmName)
		{
			this.tmEngine = tmEngine;
			this.tmName = tmName;
		}

		public TMStorageChanges AddEntry(TMEntry tmEntry)
		{
			return tmEngine.AddEntry(tmName, tmEntry, false).ToTMStorageChanges();
		}

		public void ChangeEntry(int key, TMEntry tmEntry)
		{
			tmEngine.UpdateEntry(tmName, tmEntry);
		}

		public void DeleteEntries(int[] entryKeys)
		{
			// A null or empty key array returns without touching the engine.
			if (entryKeys == null || entryKeys.Length < 1)
				return;
			
			foreach (int item in entryKeys)
			{
				// Each int key is converted to the engine's ulong key type and deleted separately,
				// in array order.
				tmEngine.DeleteEntry(tmName, (ulong)item);
			}
		}

		public void Touch()
		{
			TMInfo info = tmEngine.GetInfoByName(tmName, false);
			LastAccessed = DateTime.UtcNow;
		}

		/// <summary>
		/// Both disposal checks always report success.
		/// </summary>
		public bool TryDispose() => true;
		public bool TryDisposeDirect() => true;
	}
}
