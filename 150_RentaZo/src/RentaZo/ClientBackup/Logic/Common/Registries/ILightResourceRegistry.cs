/*
 * Access to light resources: listing all or only backupable ones as typed resource infos, getting
 * the GUIDs used by a project folder, registering and unregistering by resource type, and
 * reloading.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.Common.ResFx;
using System;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    public interface ILightResourceRegistry
    {
        IEnumerable<ResourceInfoWithType> GetAllLightResources();
        IEnumerable<ResourceInfoWithType> GetAllBackupableLightResources();
        IEnumerable<Guid> GetProjectLightResourceIds(string projectFolderPath);
        void UnregisterLightResource(string resourceType, Guid resourceGuid);
        void RegisterLightResource(ResourceInfo resourceInfo, string resourceType);
        void Reload();
    }
}
