/*
 * Adapts the term base functions to the backup registry interface; backupable term bases are those
 * whose IsLocal() is true.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    using System.Collections.Generic;
    using System.Linq;

    using global::RentaZo.Termbase;
    using global::RentaZo.Termbase.Common;

    public class TermBaseRegistry : ITermBaseRegistry
    {
        public IEnumerable<TBGlobalInfo> GetAllTermBases() => TBFunctions.Registry.GetAllInfos();

        public IEnumerable<TBGlobalInfo> GetAllBackupableTermBases() => GetAllTermBases().Where(tb => tb.IsLocal());

        public void RegisterTermBase(TBGlobalInfo tb) => TBFunctions.RegisterLocal(tb);

        /// <summary>
        /// Goes through the local unregister-and-delete call with its flag set to true.
        /// </summary>
        public void UnregisterTermBase(TBGlobalInfo tb) => TBFunctions.UnregisterAndDeleteLocal(tb.Guid, true);

        public void Reload() => TBFunctions.Registry.InitCollection();
    }
}
