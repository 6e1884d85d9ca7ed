/*
 * Access to term bases: listing all or only backupable ones, registering and unregistering one,
 * and reloading.
 */
using RentaZo.Termbase.Common;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    public interface ITermBaseRegistry
    {
        IEnumerable<TBGlobalInfo> GetAllTermBases();
        IEnumerable<TBGlobalInfo> GetAllBackupableTermBases();
        void RegisterTermBase(TBGlobalInfo tb);
        void UnregisterTermBase(TBGlobalInfo tb);
        void Reload();
    }
}
