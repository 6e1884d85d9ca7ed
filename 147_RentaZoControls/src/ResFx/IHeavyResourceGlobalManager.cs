/*
 * Manages the global list of heavy resources. It reads or replaces the list, unregisters local,
 * remote or offline entries, updates the intact flags of local resources, synchronizes offline
 * copies, and refreshes one info or many. RefreshInfo also reports through out flags whether the
 * resource is open, used by another process, removed or published.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
    public interface IHeavyResourceGlobalManager
    {
        GlobalInfoCollection GetGlobalList();
        void UnregisterLocal(Guid guid, bool deleteFiles);
        void UnregisterRemote(Guid guid);
        void UnregisterOffline(Form owner, Guid guid, bool deleteFiles);
        void UpdateIsIntactPropertiesOfLocalResources();
        void SynchronizeOffline(Form owner, Guid newGuid);
        void SetGlobalList(GlobalInfoCollection infoList);

        GlobalInfo RefreshInfo(GlobalInfo info, out bool alreadyOpen, out bool usedByAnotherProcess, out bool removed, out bool published);
        GlobalInfoCollection RefreshInfos(IEnumerable<GlobalInfo> infos);
        HashSet<Guid> GetResourcesUsedInProjects();
    }
}
