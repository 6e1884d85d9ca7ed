/*
 * Builds and caches the helpers that feed the project search box its keywords, one per server
 * address, with the local client under a fixed key. For the local client and for servers older
 * than 7.8.0, the helper comes from a new FreeTextSearchModule localized to the UI language, with
 * English as fallback. That module also replaces the one exposed by SearchModule. Servers at 7.8.0
 * or later supply their own keyword list over remoting, but every remote lookup first needs a
 * valid active session. The store also holds a FilterMemory instance for callers.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects;
using RentaZo.Project.ProjectList;
using RentaZo.Security;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    public class ProjectSearchFilterStore
    {
        private FreeTextSearchModule searchModule;

        public FilterMemory FilterMemory
        {
            get
            {
                return filterMemory;
            }
        }

        public FreeTextSearchModule SearchModule
        {
            get
            {
                return searchModule;
            }
        }

        public SearchGuiHelper RetrieveSearchKeywords(string serverAddress)
        {
            // A null or empty address stands for the local client and shares its cache key.
            if (string.IsNullOrEmpty(serverAddress)) { serverAddress = "local client"; }

            SearchGuiHelper result = null;
            if (searchGuiHelperCache.TryGetValue(serverAddress, out result))
            {
                return result;
            }

            // On a cache miss, the address decides where the keywords come from.
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                return createSearchModuleForClient();
            }
            else
            {
                return createSearchGuiHelperForRemoteServer(serverAddress);
            }
        }

        private SearchGuiHelper createSearchModuleForClient()
        {
            searchModule = new FreeTextSearchModule(new ProjectSearchConfigurator());
            if (UserApplicationData.Instance.CurrentUILanguage == "en")
            {
                // English needs no fallback, so the list holds it once; any other language is
                // listed ahead of English.
                searchModule.Localize(new string[] { "en" });
            }
            else
            {
                searchModule.Localize(new string[] { UserApplicationData.Instance.CurrentUILanguage, "en" });
            }

            var result = new Controls.WPF.Common.FreeTextSearchControl.SearchGuiHelper(searchModule.LexicalAnalyzer, searchModule.GlobalScope, new ProjectSearchSuggestionProvider());
            // This is cached under the local client key even when reached for an older remote
            // server, so such a server never hits the cache and repeats the version check on each
            // call.
            searchGuiHelperCache["local client"] = result;
            return result;
        }

        private SearchGuiHelper createSearchGuiHelperForRemoteServer(string serverAddress)
        {
            try
            {
                // Without a valid active session nothing is fetched and null is returned; that
                // null is not cached, so the next call tries again.
                if (ClientSessionManager.Instance.HasValidActiveSession(serverAddress))
                {
                    return createSearchGuiHelperBasedOnServerVersion(serverAddress);
                }
            }
            catch (Exception exception)
            {
                // Any failure while asking the server is logged as a warning and also ends in
                // null.
                Bridarix.Utils.Log.WriteWarning($"Failed to get search keywords for server: \"{serverAddress}\". {exception.Message}");
            }

            return null;
        }

        private SearchGuiHelper createSearchGuiHelperBasedOnServerVersion(string serverAddress)
        {
            RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);
            // Servers at 7.8.0 or above provide keywords themselves; older ones fall back to the
            // client's own keyword set.
            if (serverVersion.IsVersionMinimum(7, 8, 0))
            {
                return createSearchGuiHelperForNewerServers(serverAddress);
            }
            return createSearchModuleForClient();
        }

        private SearchGuiHelper createSearchGuiHelperForNewerServers(string serverAddress)
        {
            IServerProjectManager manager = Controls.RemotingObjectFactory.GetServerProjectManager(serverAddress);
            // Asks for captions in the UI language, with English as the second choice.
            var keywordAndCaptionContainers = manager.GetProjectSearchKeywords(new ListProjectsWithSearchRequest(new string[] { UserApplicationData.Instance.CurrentUILanguage, "en" }));

            var result = new Controls.WPF.Common.FreeTextSearchControl.SearchGuiHelper(keywordAndCaptionContainers, new ProjectSearchSuggestionProvider());
            searchGuiHelperCache[serverAddress] = result;
            return result;
        }

        private FilterMemory filterMemory = new FilterMemory();

        private Dictionary<string, RentaZo.Controls.WPF.Common.FreeTextSearchControl.SearchGuiHelper> searchGuiHelperCache = new Dictionary<string, Controls.WPF.Common.FreeTextSearchControl.SearchGuiHelper>();
    }
}
