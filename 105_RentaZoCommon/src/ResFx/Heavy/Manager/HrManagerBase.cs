/*
 * Coordinates each heavy-resource operation between an engine, reached through the abstract Impl
 * methods a subclass supplies, and a registry of infos. Create, Delete, UpdateProperties and
 * RenameResource run their checks first, then act on the engine, then update the registry and save
 * it, so a check that throws leaves both untouched. The read-and-refresh calls take the directory
 * from the registry entry and replace that entry in memory with fresh engine or loaded-resource
 * data, without saving. Missing resources are reported through the registry's Throw methods.
 */
using System;
using System.IO;
using RentaZo.Common.PerformanceCounters;
// using RentaZo.Common.ResourceBase; -- no part holds this namespace and the class uses nothing of it
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;

namespace RentaZo.Common.ResFx.Heavy.Manager
{
    public abstract class HrManagerBase<TRegistry, TInfoType, TCreateInfo, TUpdateInfo>
        where TRegistry : HrRegistryBase<TInfoType>
        where TInfoType : HrInfo
        where TCreateInfo : HrCreateInfo
        where TUpdateInfo : HrUpdateInfo
    {
        #region Constructor
        protected HrManagerBase(TRegistry registry)
        {
            if (registry == null)
                throw new ArgumentNullException("registry");

            this.registry = registry;
        }
        #endregion

        #region Non-public properties
        /// <summary>
        /// Selects the internal file-name reserve that ResourceDirectoryNameLimit applies to new
        /// and renamed directories.
        /// </summary>
        protected abstract HeavyResourceTypes ResourceType
        {
            get;
        }
        #endregion

        #region Non-public methods
        protected abstract TInfoType getInfoFromEngineImpl(Guid resourceGuid, string resourceDir, bool throwIfNotFound);
        protected abstract TInfoType getInfoFromLoadedResourceImpl(Guid resourceGuid);
        protected abstract TInfoType createNewImpl(TCreateInfo createInfo);
        protected abstract void deleteImpl(Guid resourceGuid, string resourceDir);
        protected abstract void updateInfoImpl(string resourceDir, TUpdateInfo updateInfo);
        protected abstract void renameResourceImpl(Guid resourceGuid, string resourceDir, string newName);

        protected abstract PerformanceCounterInfoCollection getPerformanceCounters(TInfoType resourceInfo);
        protected abstract void notifyPerformanceCounterManager(Guid resourceGuid, PerformanceCounterInfoCollection performanceCounters);
        #endregion

        #region Fields
        protected readonly TRegistry registry;
        #endregion

        #region Public methods
        public TInfoType Create(TCreateInfo createInfo)
        {
            if (createInfo == null)
                throw new ArgumentNullException("createInfo");

            if ( string.IsNullOrEmpty( createInfo.Name ) ||
                    createInfo.Name.HasInvalidCharsOrReservedNames() )
            {
                throw new UserException(
                    ExceptionMessageSources.ResourceData,
                    "Resource.InvalidName"
                    );
            }

            string createDirFullName = createInfo.Directory;

            // Without an explicit directory the resource goes under the registry base dir, e.g.
            // base C:\Res and name Alpha give C:\Res\Alpha; with neither set the directory stays
            // empty and the length check below is skipped.
            if (string.IsNullOrEmpty(createDirFullName) && !string.IsNullOrEmpty(registry.ResourceBaseDir))
            {
                createDirFullName = (Path.Combine(registry.ResourceBaseDir, createInfo.Name));
            }

            if (registry.ResourceWithNameExists(createInfo.Name))
            {
                registry.ThrowResourceAllreadyExistsException();
            }

            if (!string.IsNullOrEmpty(createDirFullName))
            {
                ResourceDirectoryNameLimit.AssertPathFits(createDirFullName, ResourceType);
            }

            // The engine creates the resource only after all checks; its info is registered and
            // saved, and the caller receives what the registry returns for that guid, not the
            // engine result.
            TInfoType reg = createNewImpl(createInfo);
            registry.AddNew(reg);
            registry.SaveRegistry();

            return registry.GetInfo(reg.Guid, true);
        }

        public void Delete(Guid resourceGuid)
        {
            TInfoType info = registry.GetInfo(resourceGuid, true);

            // Deleting an unknown guid does nothing and reports no error.
            if (info == null)
                return;

            // Get performance counter info before deleting the resource.
            PerformanceCounterInfoCollection performanceCounterInfoCollection = null;
            // GetService returns null when no IPerformanceCounterManager is registered, and then
            // counters are neither collected nor passed on.
            var performanceCounterManager = MSDependencyContainer.Instance.ServiceProvider.GetService<IPerformanceCounterManager>();
            if (performanceCounterManager != null && performanceCounterManager.PerformanceMeasurementIsEnabled)
            {
                // Read before deleteImpl so the resource still exists when its counters are
                // queried.
                performanceCounterInfoCollection = getPerformanceCounters(info);
            }

            // The engine deletes first; if it throws, the registry entry and the file stay as they
            // were.
            deleteImpl(resourceGuid, info.Directory);
            registry.Remove(resourceGuid);
            registry.SaveRegistry();

            // UnRegister performance counters after removing the resource.
            if (performanceCounterInfoCollection != null)
            {
                notifyPerformanceCounterManager(resourceGuid, performanceCounterInfoCollection);
            }
        }

        public TInfoType UpdateProperties(Guid resourceGuid, TUpdateInfo updateInfo)
        {
            if (updateInfo == null)
                throw new ArgumentNullException("updateInfo");

            TInfoType info = registry.GetInfo(resourceGuid, true);
            if (info == null)
                registry.ThrowResourceNotFoundException(resourceGuid);


            string oldResourceDir = info.Directory;
            // The new directory is a sibling of the old one named after updateInfo.Name, e.g.
            // C:\Res\Alpha with name Beta gives C:\Res\Beta; the engine is then read from that
            // path, so updateInfoImpl must leave the resource there.
            string newResourceDir = Path.Combine(Path.GetDirectoryName(oldResourceDir), updateInfo.Name);

            updateInfoImpl(oldResourceDir, updateInfo);

            // update info from heavy resource.
            TInfoType resourceInfo = getInfoFromEngineImpl(resourceGuid, newResourceDir, true);

            // Called with the previous registry entry before the fresh engine info replaces it in
            // the registry.
            resourceInfo.CopyPropertiesAfterUpdateFromEngine(info);
            registry.Update(resourceInfo, false);
            registry.SaveRegistry();

            return resourceInfo;
        }

        public TInfoType RenameResource(Guid resourceGuid, string newName)
        {
            if (newName == null)
                throw new ArgumentNullException("newName");

            TInfoType info = registry.GetInfo(resourceGuid, true);
            if (info == null)
                registry.ThrowResourceNotFoundException(resourceGuid);

            // A null name is an argument error, while an empty one is reported to the user as an
            // invalid name.
            if ( newName.Length == 0 ||
                    newName.HasInvalidCharsOrReservedNames() )
            {
                throw new UserException(
                    ExceptionMessageSources.ResourceData,
                    "Resource.InvalidName"
                    );
            }

            if (registry.ResourceWithNameExists(newName))
            {
                registry.ThrowResourceAllreadyExistsException();
            }

            // The length check comes before renameResourceImpl, so a name that makes the path too
            // long fails without touching the engine.
            string newDir = Path.Combine(Path.GetDirectoryName(info.Directory), newName);
            ResourceDirectoryNameLimit.AssertPathFits(newDir, ResourceType);
            renameResourceImpl(resourceGuid, info.Directory, newName);
            info = getInfoFromEngineImpl(resourceGuid, newDir, true);
            registry.Update(info, true);
            registry.SaveRegistry();

            return info;
        }

        // REMARK: 'null' is an option here.. all infos will be returned...
        public TInfoType[] GetInfoList(Guid[] resourceGuids = null)
        {
            return registry.GetResourceList(resourceGuids);
        }

        public HrInfoWithValidity<TInfoType> GetInfoWithValidity(Guid resourceGuid, bool throwIfNotFound)
        {
            var info = registry.GetInfoWithValidity(resourceGuid);
            if (info == null && throwIfNotFound)
                registry.ThrowResourceNotFoundException(resourceGuid);

            return info;
        }

        public TInfoType GetInfo(Guid resourceGuid, bool throwIfNotFound)
        {
            // Passes true to the registry whatever throwIfNotFound is; a null result becomes a
            // not-found report only when throwIfNotFound is set.
            TInfoType info = registry.GetInfo(resourceGuid, true);
            if (info == null && throwIfNotFound)
                registry.ThrowResourceNotFoundException(resourceGuid);

            return info;
        }

        public TInfoType GetInfoUpdateFromEngine(Guid resourceGuid, bool throwIfNotFound)
        {
            TInfoType info = GetInfo(resourceGuid, false);
            if (info == null)
            {
                if (throwIfNotFound)
                    registry.ThrowResourceNotFoundException(resourceGuid);

                return null;
            }

            // The engine is read from the directory stored in the registry, with false for its
            // throwIfNotFound, so both kinds of miss are handled alike below.
            TInfoType resourceInfo = getInfoFromEngineImpl(resourceGuid, info.Directory, false);
            if (resourceInfo == null)
            {
                if (throwIfNotFound)
                    registry.ThrowResourceNotFoundException(resourceGuid);

                return null;
            }

            resourceInfo.CopyPropertiesAfterUpdateFromEngine(info);
            // The refreshed info replaces the entry in memory only; no SaveRegistry follows, so
            // the file changes on the next save.
            registry.Update(resourceInfo, false);
            return resourceInfo;
        }

        public TInfoType GetInfoUpdateFromLoadedResource(Guid resourceGuid)
        {
            TInfoType info = getInfoFromLoadedResourceImpl(resourceGuid);
            // A null result leaves the registry untouched; otherwise the entry is replaced in
            // memory, again without saving.
            if (info == null)
                return null;

            registry.Update(info, false);
            return info;
        }
        #endregion

    }
}
