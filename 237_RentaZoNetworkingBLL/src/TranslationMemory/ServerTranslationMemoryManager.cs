using System;
using System.Collections.Generic;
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
        /// (Written from ServerStatisticsController, which opens one for the project TMs of the language it counts.) The batch
        /// lookup sessions of the given memories, in their order: a query session on each registered memory with its query
        /// settings. A memory that is not registered on the server is left out.
        /// </summary>
        public BatchLookupBestSessionInfoContainer CreateBatchLookupBestSessionInfoContainer(LookupServerInfo[] lookupServerInfos)
        {
            List<BatchLookupBestSessionInfo> items = new List<BatchLookupBestSessionInfo>();
            foreach (LookupServerInfo lookupServerInfo in lookupServerInfos)
            {
                TMGlobalInfo globalInfo = TMFunctions.Registry.GetInfo(lookupServerInfo.Guid);
                if (globalInfo == null) continue;
                items.Add(new BatchLookupBestSessionInfo
                {
                    QuerySession = TMFunctions.GetTM(lookupServerInfo.Guid).GetQuerySession(true),
                    QueryInfo = lookupServerInfo.QueryInfo,
                    TMProjectInfo = new TMProjectInfo { GlobalInfo = globalInfo }
                });
            }

            return new BatchLookupBestSessionInfoContainer { Items = items.ToArray() };
        }

        /// <summary>
        /// (Written from ServerStatisticsController.) The best hits of each memory of the sessions (first index, in the sessions'
        /// order) for each row of the batch (second index).
        /// </summary>
        public TMHit[,][] batchLookupBest(BatchLookupBestItem[] lookupItems, BatchLookupBestSessionInfoContainer sessions)
        {
            TMHit[,][] hits = new TMHit[sessions.Items.Length, lookupItems.Length][];
            for (int j = 0; j < sessions.Items.Length; j++)
            {
                BatchLookupBestSessionInfo session = sessions.Items[j];
                for (int i = 0; i < lookupItems.Length; i++)
                {
                    hits[j, i] = session.QuerySession.LookupSegmentBest(lookupItems[i].Segment, session.QueryInfo, session.QueryInfo.ReverseLookup,
                        lookupItems[i].ContextId, lookupItems[i].PrecedingSegment, lookupItems[i].FollowingSegment, false);
                }
            }

            return hits;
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

        /// <summary>
        /// (Written from HandoffHubHandoffCreateJob, which exports a project memory handled locally.) A memory registered on the
        /// server, as a project memory; null when it is not registered.
        /// </summary>
        public TMProjectInfo GetTMProjectInfo(Guid tmGuid)
        {
            TMGlobalInfo info = TMFunctions.Registry.GetInfo(tmGuid);
            return info == null ? null : new TMProjectInfo { GlobalInfo = info };
        }
    }
}
