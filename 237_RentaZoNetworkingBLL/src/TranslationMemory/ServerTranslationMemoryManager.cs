using System;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.BLL.TranslationMemory
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, ServerProjectManager.GetTMsInProjectForLang and HandoffHubServerProjectDocument.) The server's
    /// manager of its translation memories: only what its built callers use. The server's memories stand in the registry of
    /// 169's TMFunctions (the registration file of the machine the server runs on), as its termbases stand in TermbaseManager's.
    /// </summary>
    public class ServerTranslationMemoryManager
    {
        /// <summary>
        /// The one instance the server works with.
        /// </summary>
        public static ServerTranslationMemoryManager Instance { get; } = new ServerTranslationMemoryManager();

        /// <summary>
        /// The infos of the given memories, as ServerTermbaseManager.GetGlobalInfos gives those of termbases.
        /// </summary>
        /// <param name="tmGuids">The memories to list.</param>
        /// <param name="hasNotFound">True when some of them are not registered on the server.</param>
        public TMGlobalInfoCollection GetGlobalInfos(Guid[] tmGuids, out bool hasNotFound)
        {
            hasNotFound = false;
            TMGlobalInfoCollection result = new TMGlobalInfoCollection();
            foreach (Guid tmGuid in tmGuids)
            {
                TMGlobalInfo globalInfo = TMFunctions.Registry.GetInfo(tmGuid);
                if (globalInfo != null)
                {
                    TMGlobalInfo newInfo = globalInfo.Clone();
                    newInfo.Type = ResourceType.Undefined;
                    result.Add(newInfo);
                }
                else
                {
                    hasNotFound = true;
                }
            }

            return result;
        }

        /// <summary>
        /// (Written from HandoffHubServerProjectDocument, which picks the project's memories from them.) Every memory registered
        /// on the server, as a project memory.
        /// </summary>
        public TMProjectInfoCollection GetProjectInfos()
        {
            TMProjectInfoCollection result = new TMProjectInfoCollection();
            foreach (TMGlobalInfo info in TMFunctions.Registry.GetAllInfos())
            {
                result.Add(new TMProjectInfo { GlobalInfo = info });
            }

            return result;
        }
    }
}
