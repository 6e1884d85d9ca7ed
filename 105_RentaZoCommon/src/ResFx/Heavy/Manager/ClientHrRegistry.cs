/*
 * Keeps the client-side list of heavy-resource infos in memory, each wrapped in
 * HrInfoWithValidity, and mirrors the whole list to an XML file. The constructor stores the
 * exception and refresh callbacks, resolves the file path only in runtime usage, then loads the
 * file through InitInfoCollection. Lookups that go through GetAllInfos or the typed GetInfo ask
 * refreshInfoFromLoadedResourceAction about each info. When it returns true, the entry is updated
 * and the file is rewritten. Every change ends in SaveRegistry, which serializes the full list
 * under syncRoot and then raises GlobalInfoListChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using RentaZo.Activator.Common;

namespace RentaZo.Common.ResFx.Heavy.Manager
{
    public class ClientHrRegistry<TInfoType, TInfoCollectionType> :
        HrRegistryBase<TInfoType>, IClientHrRegistry<TInfoType, TInfoCollectionType>
        where TInfoType : GlobalInfo
        where TInfoCollectionType : GlobalInfoCollection,
        new()

    {
        /// <summary>
        /// Stays null outside runtime usage, such as in a designer, because only the runtime branch
        /// of the constructor assigns it; InitInfoCollection skips the file in that case too.
        /// </summary>
        private readonly string registrationFile = null;
        private readonly object syncRoot = new object();

        private Action throwResourceAllreadyExistsExceptionAction;
        private Action<Guid> throwResourceNotFoundExceptionAction;
        private Action<Guid> throwResourceCorruptExceptionAction;
        /// <summary>
        /// A true result makes every caller push the info back with Update and then save the
        /// registry.
        /// </summary>
        private Func<TInfoType, bool> refreshInfoFromLoadedResourceAction;

        public ClientHrRegistry(
            string resourceRegistryFileName,
            Action throwResourceAllreadyExistsExceptionAction,
            Action<Guid> throwResourceNotFoundExceptionAction,
            Action<Guid> throwResourceCorruptExceptionAction,
            Func<TInfoType, bool> refreshInfoFromLoadedResourceAction)
        {
            this.throwResourceAllreadyExistsExceptionAction = throwResourceAllreadyExistsExceptionAction;
            this.throwResourceNotFoundExceptionAction = throwResourceNotFoundExceptionAction;
            this.throwResourceCorruptExceptionAction = throwResourceCorruptExceptionAction;
            this.refreshInfoFromLoadedResourceAction = refreshInfoFromLoadedResourceAction;

            // In the OneServer deployment mode the file lives under the per-user application data
            // folder; in every other mode it lives under the machine-wide common application data
            // folder.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                // Running client, not server or designtime.

                if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.OneServer)
                    registrationFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                else
                    registrationFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                // The registry file name is appended straight after AppDefines.ClientAppDirName
                // with no separator added, so any separator between the two must come from one of
                // those values.
                registrationFile = registrationFile + @"\" + AppDefines.ClientAppDirName + resourceRegistryFileName;
            }

            // Runs only after registrationFile is set, because loading reads from that path.
            InitInfoCollection();
        }

        protected override void InitInfoCollection()
        {
            lock (syncRoot)
            {
                if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
                {
                    // When no file exists yet, nothing is loaded.
                    if (SafeSaveLoadFileStream.FileExists(registrationFile))
                    {
                        TInfoCollectionType resourceInfoCollection = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<TInfoCollectionType>(registrationFile, true);

                        foreach (TInfoType info in resourceInfoCollection)
                        {
                            InfoCollection.Add(new HrInfoWithValidity<TInfoType>(info));
                        }
                    }
                }
            }
        }

        #region Delegates
        public event Bridarix.Utils.Delegates.SimpleDelegate GlobalInfoListChanged;
        #endregion

        #region IClientHrRegistry<TInfoType> Members
        public override void SaveRegistry()
        {
            lock (syncRoot)
            {
                // A fresh collection is filled from the unwrapped infos on every save, so the file
                // always holds the complete current list rather than the changes.
                TInfoCollectionType resourceInfoCollection = new TInfoCollectionType();

                foreach (var info in InfoCollection.GetAll())
                {
                    resourceInfoCollection.AddObject(info.ResourceInfo);
                }

                SerializationHelper.SerializeXML(resourceInfoCollection, registrationFile);

                // Handlers run while syncRoot is still held; re-entry from the same thread works
                // because lock is reentrant, but another thread calling SaveRegistry waits until
                // the handlers return.
                if (GlobalInfoListChanged != null)
                    GlobalInfoListChanged();
            }
        }

        public override void ThrowResourceAllreadyExistsException()
        {
            throwResourceAllreadyExistsExceptionAction();
        }

        public override void ThrowResourceNotFoundException(Guid resourceGuid)
        {
            throwResourceNotFoundExceptionAction(resourceGuid);
        }

        public override void ThrowResourceCorruptException(Guid resourceGuid)
        {
            throwResourceCorruptExceptionAction(resourceGuid);
        }

        protected override bool HasSameName(TInfoType a, TInfoType b)
        {
            return false;
        }

        public TInfoType GetInfo(Guid infoGuid, ResourceType myResourceType)
        {
            TInfoType info = GetInfo(infoGuid, true);

            // A type mismatch is treated like a missing entry, so asking with the wrong
            // ResourceType for an existing guid gives null.
            if (info == null || info.Type != myResourceType)
                return null;

            // A successful lookup can therefore rewrite the registry file whenever the refresh
            // callback reports a change.
            if (refreshInfoFromLoadedResourceAction(info))
            {
                Update(info, false);
                SaveRegistry();
            }

            return info;
        }

        public TInfoCollectionType GetLocalInfos()
        {
            TInfoCollectionType myInfoCollection = new TInfoCollectionType();

            // GetLocalInfos and GetPinnedRemoteInfos both read through GetAllInfos, so either of
            // them can trigger a refresh and a save.
            IEnumerable<TInfoType> allInfos = GetAllInfos();
            foreach (TInfoType info in allInfos)
            {
                if (info.Type == ResourceType.Local)
                    myInfoCollection.AddObject(info);
            }

            return myInfoCollection;
        }

        public TInfoCollectionType GetPinnedRemoteInfos()
        {
            TInfoCollectionType myInfoCollection = new TInfoCollectionType();

            IEnumerable<TInfoType> allInfos = GetAllInfos();
            foreach (TInfoType info in allInfos)
            {
                if (info.IsRemote())
                    myInfoCollection.AddObject(info);
            }

            return myInfoCollection;
        }

        public IEnumerable<TInfoType> GetAllInfos()
        {
            bool saveRegistry = false;

            List<TInfoType> infoList = new List<TInfoType>();
            // ToList takes a snapshot of the entries before the loop, so the Update calls inside
            // it do not run against the live enumeration.
            foreach (var infoWithValidity in InfoCollection.GetAll().ToList())
            {
                if (refreshInfoFromLoadedResourceAction(infoWithValidity.ResourceInfo))
                {
                    Update(infoWithValidity.ResourceInfo, false);
                    saveRegistry = true;
                }

                infoList.Add(infoWithValidity.ResourceInfo);
            }

            // The file is written at most once per call, however many entries changed.
            if (saveRegistry)
                SaveRegistry();

            return infoList;
        }

        public int AllInfoCount
        {
            get { return InfoCollection.Count; }
        }

        public void SetAllInfos(IEnumerable<TInfoType> newinfos)
        {
            // Replaces the whole list; unlike RegisterResources, no guid check is made here, so
            // the new infos are taken exactly as given.
            InfoCollection.Clear();

            foreach (TInfoType info in newinfos)
            {
                InfoCollection.Add(new HrInfoWithValidity<TInfoType>(info));
            }

            SaveRegistry();
        }

        public void UpdateLocalGlobalInfos(Action<TInfoType> updateFunc)
        {
            List<TInfoType> localInfoList = GetAllInfos().ToList();

            foreach (TInfoType info in localInfoList)
            {
                // Every entry whose Type is not Remote is passed to updateFunc, which includes
                // Local and any other type; the file is saved even when nothing matched.
                if (info.Type != ResourceType.Remote)
                {
                    updateFunc(info);

                    Update(info, false);
                }
            }

            SaveRegistry();
        }

        public void RegisterResource(TInfoType info)
        {
            TInfoType existingInfo = GetInfo(info.Guid, true);
            // An already registered guid is left untouched and nothing is saved.
            if (existingInfo == null)
            {
                AddNew(info);
                SaveRegistry();
            }
        }

        public void RegisterResources(IEnumerable<TInfoType> infos)
        {
            bool saveRegistry = false;

            foreach (TInfoType info in infos)
            {
                TInfoType existingInfo = GetInfo(info.Guid, true);
                if (existingInfo == null)
                {
                    AddNew(info);
                    saveRegistry = true;
                }
            }

            if (saveRegistry)
                SaveRegistry();
        }

        /// <summary>
        /// Passing false lets a caller remove several entries and save once at the end.
        /// </summary>
        public void UnregisterResource(Guid guid, bool saveRegistry = true)
        {
            Remove(guid);

            if (saveRegistry)
                SaveRegistry();
        }

        public void UnregisterAllResourceFromServer(string serverUrl)
        {
            bool saveRegistry = false;

            // GetPinnedRemoteInfos returns a separate collection, so removing entries inside this
            // loop does not change what is being enumerated; the URL match ignores letter case
            // under invariant rules.
            foreach (TInfoType remoteMemory in GetPinnedRemoteInfos())
            {
                if (remoteMemory.Url.Equals(serverUrl, StringComparison.InvariantCultureIgnoreCase))
                {
                    Remove(remoteMemory.Guid);
                    saveRegistry = true;
                }
            }

            if (saveRegistry)
                SaveRegistry();
        }

        #endregion
    }
}
