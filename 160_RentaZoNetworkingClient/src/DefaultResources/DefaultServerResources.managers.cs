/*
 * Finds the languages that both this client and a given server support, and loads and saves the
 * server's default resources through remoting managers.
 * ClientServerCommonResourceLanguagesProvider caches one ClientServerCommonLanguages for the
 * address in location, and re-queries the server only when that address changes.
 * ServerDefaultResourcesManager extends it and needs location set before loading or saving.
 * Loading opens the server's default resource infos of a type as a ProjectResourceRegistry, and
 * saving sends a clone of a registry's inner registry back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Utils.Gui;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Client.DefaultResources
{
    public class DefaultServerResourcesClient
    {
        #region Constructors

        public DefaultServerResourcesClient()
        {
        }

        #endregion
    }

    /// <summary>
    /// Provides supported languages for resources.
    /// </summary>
    public class ClientServerCommonResourceLanguagesProvider : ISupportedResourceLanguagesProvider
    {
        #region Members

        /// <summary>
        /// Cached result for the server last queried, null until the first language request. Its
        /// ServerUrl is compared with location to decide whether to re-query.
        /// </summary>
        protected ClientServerCommonLanguages clientServerCommonLanguages;

        protected string location;
        public string Location
        {
            get
            {
                return this.location;
            }
            set
            {
                this.location = value;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Asks the server's main config manager for its two language arrays and keeps only client
        /// languages also present on the server. Source languages are intersected with the first
        /// array and target languages with the second. Intersect keeps the client list's order and
        /// drops duplicates, so client sources [en, de, fr] and server [fr, en] give [en, fr].
        /// </summary>
        private ClientServerCommonLanguages getClientServerCommonLanguages(string serverUrl)
        {
            var serverMainConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);

            string[] sDummy;
            string[] svSupportedLanguages;
            serverMainConfigManager.GetLanguages(out sDummy, out svSupportedLanguages);

            return new ClientServerCommonLanguages(serverUrl, 
                LanguageData.SourceLanguages.Intersect(sDummy).ToList(),
                LanguageData.TargetLanguages.Intersect(svSupportedLanguages).ToList()
            );
        }
        protected void refreshCommonLanguagesIfServerChanged()
        {
            if (clientServerCommonLanguages == null || string.Compare(clientServerCommonLanguages.ServerUrl, this.location, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                clientServerCommonLanguages = getClientServerCommonLanguages(this.location);
            }
        }

        #endregion

        #region ISupportedResourceLanguagesProvider Members

        /// <summary>
        /// Collect the languages that can be source languages for project resources
        /// </summary>
        public List<string> GetSupportedSrcLangs()
        {
            refreshCommonLanguagesIfServerChanged();
            return clientServerCommonLanguages.SrcLangs;
        }

        /// <summary>
        /// Collect the languages that can be target languages for project resources
        /// </summary>
        public List<string> GetSupportedTargLangs()
        {
            refreshCommonLanguagesIfServerChanged();
            return clientServerCommonLanguages.TargLangs;
        }

        public List<string> GetSupportedLangs()
        {
            refreshCommonLanguagesIfServerChanged();
            return clientServerCommonLanguages.AllLangs;
        }

        #endregion
    }

    /// <summary>
    /// Provides manipulation methods for default server resources.
    /// </summary>
    public class ServerDefaultResourcesManager : ClientServerCommonResourceLanguagesProvider, IDefaultResourcesManager
    {
        #region Constructors

        public ServerDefaultResourcesManager()
        {
        }

        #endregion

        #region IDefaultResourcesManager Members

        public ProjectResourceRegistry LoadDefaultResourcesForAllLang(string resourceTypeName)
        {
             // Checked before the refresh so no server lookup is attempted with an unset address.
             if (string.IsNullOrEmpty(this.location))
            {
                throw new InvalidOperationException("ServerUrl has to be set first.");
            }

            refreshCommonLanguagesIfServerChanged();
            // AllLangs is recomputed from the cached target and source lists, so resources are
            // requested for every language the client and server share.
            return LoadDefaultResources(resourceTypeName, clientServerCommonLanguages.AllLangs);
        }

        public ProjectResourceRegistry LoadDefaultResources(string resourceTypeName, List<string> objectsNeedSetting)
        {
            if (string.IsNullOrEmpty(this.location))
            {
                throw new InvalidOperationException("ServerUrl has to be set first.");
            }

            IServerProjectManager serverProjSettings = RemotingObjectFactory.GetServerProjectManager(
                this.location, RemotingGuiBehavior.Normal);
            ServerProjectResourceInfo[] defaultTMInfos = serverProjSettings.ListDefaultServerResources(resourceTypeName, objectsNeedSetting);

            List<ResourceRef> missing;
            // The server infos are turned into resource references for this server and type, then
            // opened for the requested languages. References that could not be found go to
            // missing, which is not returned to the caller.
            return ProjectResourceRegistry.LoadAndOpenResourcesFromList(
                resourceTypeName,
                defaultTMInfos.GetAsResourceForObjectList(this.location, resourceTypeName),
                objectsNeedSetting,
                out missing);
        }

        public void SaveDefaultResources(ProjectResourceRegistry resRegistry)
        {
            if (string.IsNullOrEmpty(this.location))
            {
                throw new InvalidOperationException("ServerUrl has to be set first.");
            }

            IServerProjectManager serverProjSettings = RemotingObjectFactory.GetServerProjectManager(
                this.location, RemotingGuiBehavior.Normal);
            // The clone, not the registry itself, is sent together with the registry's resource
            // type name.
            var serverDefaults = resRegistry.CloneInnerRegistry();

            serverProjSettings.SaveDefaultServerResources(resRegistry.ResourceTypeName, serverDefaults);
        }

        #endregion
    }

    #region LanguageProvider classes

    /// <summary>
    /// Languages supported by both the client and a rentaZo server
    /// </summary>
    public class ClientServerCommonLanguages
    {
        public string ServerUrl { get; private set; }
        public List<string> SrcLangs { get; private set; }
        public List<string> TargLangs { get; private set; }

        /// <summary>
        /// Built anew on each read: targets first, then sources not already listed, with no
        /// duplicates. Targets [de, fr] and sources [en, de] give [de, fr, en].
        /// </summary>
        public List<string> AllLangs
        {
            get
            {
                return this.TargLangs.Union(this.SrcLangs).ToList();
            }
        }

        public ClientServerCommonLanguages(string serverUrl, List<string> srcLangs, List<string> targLangs)
        {
            ServerUrl = serverUrl;
            TargLangs = targLangs;
            SrcLangs = srcLangs;
        }
    }


    #endregion
}
