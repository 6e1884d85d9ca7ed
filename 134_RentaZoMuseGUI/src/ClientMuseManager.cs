using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using RentaZo.Controls.ResFx.Heavy;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;
using RentaZo.Muse.Lifecycle;

namespace RentaZo.Muse.GUI
{
    /// <summary>
    /// Presents Muse resources through the global resource manager interface. The master-working,
    /// local-unregister and offline operations always throw NotSupportedException.
    /// </summary>
    internal class ClientMuseManager : IMuseGlobalManager
    {
        #region Singleton implementation
        /// <summary>
        /// Created eagerly during type initialization. The protected constructor forces callers
        /// through Instance.
        /// </summary>
        private static readonly ClientMuseManager __instance = new ClientMuseManager();
        public static ClientMuseManager Instance { get { return __instance; } }

        /// <summary>
        /// Hides class from outsiders so that they have to use Instance.
        /// </summary>
        protected ClientMuseManager()
        {
        }
        #endregion
        #region IResourceGlobalManager Members

        /// <summary>
        /// Returns all registered Muses.
        /// </summary>
        /// <returns>the global list of all Muses.</returns>
        public GlobalInfoCollection GetGlobalList()
        {
            MuseGlobalInfoCollection result = new MuseGlobalInfoCollection();
            // Builds a new collection on every call from MuseManager's current list, so callers
            // never share the result.
            foreach (Common.MuseInfo item in MuseManager.Instance.GetInfoList())
            {
                result.Add(item.ConvertToGlobalInfo());
            }
            return result;
        }
        /// <summary>
        /// Removes the guid from registry.
        /// </summary>
        public void UnregisterRemote(Guid guid)
        {
            MuseManager.Instance.Unregister(guid);
        }
        /// <summary>
        /// Refreshes the info of the resource from its location.
        /// If the resource cannot be reached, it is reported as removed.
        /// </summary>
        /// <param name="info"/>
        /// <param name="alreadyOpen"/>
        /// <param name="usedByAnotherProcess"/>
        /// <param name="removed"/>
        /// <param name="published"/>
        /// <returns>the updated version</returns>
        public GlobalInfo RefreshInfo(GlobalInfo info, out bool alreadyOpen, out bool usedByAnotherProcess, out bool removed, out bool published)
        {
            // Every out flag gets a value before the try, so every path assigns them. alreadyOpen
            // and usedByAnotherProcess are always false here.
            removed = false;
            usedByAnotherProcess = false;
            published = false;
            alreadyOpen = false;

            try
            {
                Common.MuseInfo resultInfo = MuseFunctions.RefreshInfo(info.Guid, info.Url);
                // Published is reported as true for any resource whose refresh succeeds.
                published = true;
                return resultInfo.ConvertToGlobalInfo();
            }
            catch { }
            // Reached only when the refresh threw. Any failure, whatever its cause, is reported as
            // removed, with a null result.
            removed = true;
            return null;
        }
        /// <summary>
        /// Refreshes the passed resources and returns those that still exist.
        /// </summary>
        /// <param name="muses"></param>
        /// <returns></returns>
        public GlobalInfoCollection RefreshInfos(IEnumerable<GlobalInfo> muses)
        {
            MuseGlobalInfoCollection result = new MuseGlobalInfoCollection();
            foreach (GlobalInfo info in muses)
            {
                bool alreadyOpen, usedByOthers, removed, published;
                GlobalInfo refreshed = RefreshInfo(info, out alreadyOpen, out usedByOthers, out removed, out published);
                // A null result means the refresh failed, so that resource is left out.
                if (refreshed != null)
                    result.Add(refreshed as MuseGlobalInfo);
            }
            return result;
        }
        /// <summary>
        /// Checks eligibility to be set as the primary resource.
        /// </summary>
        /// <param name="gInfo">the global object to test</param>
        /// <returns>always true</returns>
        public bool CanBecomePrimary(GlobalInfo gInfo)
        {
            // No condition applies: every Muse is eligible.
            return true;
        }
        /// <summary>
        /// Creates opens and registers a new resource.
        /// </summary>
        /// <param name="url">the URL of the configured remote resource server if applicable or a none empty string containing the local path otherwise</param>
        /// <param name="createInfo">specification data for the new resource</param>
        /// <returns></returns>
        public Guid Create(string url, MuseCreateInfo createInfo)
        {
            // Only the Guid of the created resource is returned to the caller.
            return MuseFunctions.CreateAndRegisterMuse(url, createInfo, null).Guid;
        }
        /// <summary>
        /// Deletes the resource.
        /// </summary>
        /// <param name="museGuid">guid of the resource to be deleted</param>
        /// <param name="url"></param>
        public void Delete(Guid museGuid, string url)
        {
            MuseFunctions.DeleteMuse(museGuid, url);
        }
        /// <summary>
        /// Updates the properties of the resource.
        /// </summary>
        /// <param name="updateInfo">global info containing the new data</param>
        public void UpdateProperties(MuseGlobalInfo updateInfo)
        {
            var museUpdateInfo = new Common.MuseUpdateInfo(updateInfo.ConvertToMuseInfo());
            MuseFunctions.UpdateProperties(updateInfo.Guid, updateInfo.Url, museUpdateInfo);
        }
        /// <summary>
        /// Sets the published state of the resource with passed GUID on the passed server.
        /// </summary>
        /// <param name="guid">the guid of the resource</param>
        /// <param name="isPublished">true = the resource will be set to published, false = will be set to unpublished</param>
        /// <param name="serverUrl">the servers address on which the resource will be set published/unpublished. E.g.: server1|http://servername/</param>
        public void SetPublished(Guid guid, bool isPublished, string serverUrl)
        {
            // Publishing exists only on servers. A local URL is rejected before any server manager
            // is looked up.
            if (Defines.IsMyComputerUrl(serverUrl))
                throw new InvalidOperationException("Local resource cannot be published");

            MuseFunctions.GetServerManager(serverUrl).SetPublished(guid, isPublished);
        }
        /// <summary>
        /// Returns the info corresponding to the global info passed in.
        /// </summary>
        /// <param name="muse">the GlobalInfo</param>
        /// <returns> the corresponding info</returns>
        public Common.MuseInfo GetInfo(MuseGlobalInfo muse)
        {
            return MuseFunctions.GetInfo(muse.Url, muse.Guid);
        }
        /// <summary>
        /// Collects all Muse resources available on the configure remote server.
        /// </summary>
        /// <param name="url">the remote server address containing host and port</param>
        /// <param name="filter">filter with additional conditions for criteria the returned resources</param>
        /// <returns></returns>
        public MuseServerInfos ListRemoteMuses(string url, MuseListFilter filter = null)
        {
            return listRemoteMuses(url, filter, null);
        }

        public MuseServerInfos ListRemoteMusesForConnectedServerProject(string url, Guid serverProjectGuid, MuseListFilter filter = null)
        {
            return listRemoteMuses(url, filter, serverProjectGuid);
        }

        /// <summary>
        /// Shared by both public listing methods. A null serverProjectGuid selects the plain server
        /// listing.
        /// </summary>
        private static MuseServerInfos listRemoteMuses(string url, MuseListFilter filter, Guid? serverProjectGuid)
        {
            // Listing is only for servers. A local URL throws without contacting anything.
            if (Defines.IsMyComputerUrl(url))
            {
                throw new InvalidOperationException();
            }

            var museInfos = serverProjectGuid != null ?
                MuseFunctions.ListRemoteMusesForConnectedServerProject(url, serverProjectGuid.Value, filter) :
                MuseFunctions.ListRemoteMuses(url, filter);

            var result = new MuseServerInfos();
            // A null listing is treated as an empty one and gives an empty MuseServerInfos.
            if (museInfos != null)
                foreach (Common.MuseInfo museInfo in museInfos)
                {
                    MuseGlobalInfo globalInfo = museInfo.ConvertToGlobalInfo();
                    // Url is set to the queried server, so later calls that pass the info's Url on
                    // (RefreshInfo, Delete, UpdateProperties) reach this same server.
                    globalInfo.Url = url;

                    result.GlobalInfos.Add(globalInfo);
                    // GlobalInfos holds every listed Muse. Published holds only the Guids of those
                    // marked published.
                    if (museInfo.IsPublished)
                        result.Published.Add(museInfo.Guid);
                }

            return result;
        }

        /// <summary>
        /// Returns the resources that are used in existing projects.
        /// </summary>
        /// <returns></returns>
        public HashSet<Guid> GetResourcesUsedInProjects()
        {
            return MQApp.Instance.HeavyResourceUsageProvider.GetMusesUsedInProjects();
        }

        /// <summary>
        /// Always throws, because offline registration does not exist for Muses.
        /// </summary>
        public static MuseGlobalInfo RegisterOffline(System.Windows.Forms.Form ownerForm, MuseGlobalInfo info, bool makeReadonlyAft)
        {
            throw new NotSupportedException("Muses do not support Offline mode.");
        }

        #endregion

        #region Not supported

        public void SetPrimary(GlobalInfo globalInfo, string langCode)
        {
            throw new NotSupportedException("Muses do not support master-working concept");
        }

        public void SetMaster(GlobalInfo globalInfo, string langCode)
        {
            throw new NotSupportedException("Muses do not support master-working concept");
        }

        public void UnregisterLocal(Guid guid, bool deleteFiles)
        {
            throw new NotSupportedException("Muses do not support master-working concept");
        }

        public void UnregisterOffline(System.Windows.Forms.Form owner, Guid guid, bool deleteFiles)
        {
            throw new NotSupportedException("Muses do not support Offline mode.");
        }

        public void SynchronizeOffline(System.Windows.Forms.Form owner, Guid guid)
        {
            throw new NotSupportedException("Muses do not support Offline mode.");
        }

        /// <summary>
        /// Intentionally a no-op. The interface requires it but Muses have nothing to update.
        /// </summary>
        public void UpdateIsIntactPropertiesOfLocalResources()
        {
        }

        #endregion

        #region ignore, but maybe useful

        public void SetGlobalList(GlobalInfoCollection infoList)
        {
            //nothing has to be done because the (heavy resource) global manager objects always keeps a clean list of all resources from the registry
        }

        #endregion
    }
}
