/*
 * Exposes the muse manager to the backup code: listing all muses or only local ones, registering,
 * importing from a path, unregistering and reloading. Every member delegates to
 * MuseManager.Instance.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::RentaZo.Common.ResFx.Heavy.Manager;
    using global::RentaZo.Muse.Common;
    using global::RentaZo.Muse.Lifecycle;

    public class MuseRegistry : IMuseRegistry
    {
        /// <summary>
        /// The cast to the generic manager base class is what exposes GetInfoList; null is passed
        /// as its argument.
        /// </summary>
        public IEnumerable<MuseInfo> GetAllMuses() => ((HrManagerBase<MuseManager.MuseRegistry, MuseInfo, MuseCreateInfo, MuseUpdateInfo>)MuseManager.Instance).GetInfoList(null);

        public IEnumerable<MuseInfo> GetAllBackupableMuses() => GetAllMuses().Where(m => m.IsLocal);

        public void RegisterMuse(MuseInfo muse) => MuseManager.Instance.Register(muse);

        public void ImportMuse(string musePath) => MuseManager.Instance.ImportNewMuse(musePath);

        public void UnregisterMuse(Guid museGuid) => MuseManager.Instance.Unregister(museGuid);

        public void Reload() => MuseManager.Instance.ReloadRegistry();
    }
}
