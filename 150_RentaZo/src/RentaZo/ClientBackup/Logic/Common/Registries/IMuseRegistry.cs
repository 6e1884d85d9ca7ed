/*
 * Access to muses: listing all or only backupable ones, registering, importing from a path,
 * unregistering by GUID, and reloading.
 */
using RentaZo.Muse.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    public interface IMuseRegistry
	{
		IEnumerable<MuseInfo> GetAllMuses();
		IEnumerable<MuseInfo> GetAllBackupableMuses();
        void RegisterMuse(MuseInfo muse);
		void ImportMuse(string musePath);
		void UnregisterMuse(Guid museGuid);
		void Reload();
	}
}
