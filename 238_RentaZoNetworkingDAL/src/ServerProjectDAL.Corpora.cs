using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Data;
using RentaZo.Networking.Common;

namespace RentaZo.Networking.DAL
{
    /// <summary>
    /// (Written from 237's ServerProjectManager and ServerProjectModificationJob, the older server's project service.) The corpora
    /// (reference documents) assigned to a server project, kept as the TMs are, one ServerProjectRD row a corpus and project, the
    /// older callers' forms of the TM and TB assignment and the manual change of a document's workflow step. The SQL takes its values as parameters.
    /// </summary>
    public static partial class ServerProjectDAL
    {
        /// <summary>
        /// Replaces the project's corpus assignment with the given corpora.
        /// </summary>
        public static void SetProjectRDs(Guid serverProjectGuid, IEnumerable<Guid> rdGuids)
        {
            if (rdGuids == null)
            {
                throw new ArgumentNullException("rdGuids");
            }

            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ExecuteCommand("delete from ServerProjectRD where ServerProjectGuid = {0}", serverProjectGuid);

                foreach (Guid rdGuid in rdGuids.Distinct())
                {
                    dtx.ExecuteCommand("insert into ServerProjectRD (ServerProjectGuid, CorpusGuid) values ({0}, {1})", serverProjectGuid, rdGuid);
                }
            }
        }

        /// <summary>
        /// The corpora assigned to the project.
        /// </summary>
        public static HeavyResourceInfoCollection ListServerProjectRDs(Guid serverProjectGuid)
        {
            HeavyResourceInfoCollection items = new HeavyResourceInfoCollection();
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                foreach (Guid rdGuid in dtx.ExecuteQuery<Guid>("select CorpusGuid from ServerProjectRD where ServerProjectGuid = {0}", serverProjectGuid))
                {
                    items.Add(new HeavyResourceInfo(rdGuid));
                }
            }

            return items;
        }

        /// <summary>
        /// Takes a deleted corpus off every project it is assigned to.
        /// </summary>
        public static void RemoveCorpusFromAllProjects(Guid corpusGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                dtx.ExecuteCommand("delete from ServerProjectRD where CorpusGuid = {0}", corpusGuid);
            }
        }

        /// <summary>
        /// Whether a corpus is assigned to any server project (written from 237's ServerCorpusManager.IsUsedInServerProject).
        /// </summary>
        public static bool IsCorpusUsedInProject(Guid corpusGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                return dtx.ExecuteQuery<int>("select count(*) from ServerProjectRD where CorpusGuid = {0}", corpusGuid).First() > 0;
            }
        }

        /// <summary>
        /// The older callers' form of the TM assignment: the TMs with their target language codes and the primary TM of each
        /// language. 238's ServerProjectTM rows hold no language code (ListServerProjectTMs reads none), so the TMs and which of
        /// them are primary are stored.
        /// </summary>
        public static void SetProjectTMs(Guid serverProjectGuid, IEnumerable<KeyValuePair<Guid, string>> tmGuidsWithLangCodes, IEnumerable<KeyValuePair<string, Guid>> primaryTMsByLangCode)
        {
            SetProjectTMs(serverProjectGuid, tmGuidsWithLangCodes.Select(tm => tm.Key).Distinct().ToList(), primaryTMsByLangCode.Select(tm => tm.Value).Distinct().ToList());
        }

        /// <summary>
        /// The older callers' form of the TB assignment, with each TB's filter. 238's ServerProjectTB rows hold no filter, so the
        /// TBs and which of them are primary are stored.
        /// </summary>
        public static void SetProjectTBs(Guid serverProjectGuid, IEnumerable<Guid> tbGuids, IDictionary<Guid, Guid> filterGuidsByTB, IEnumerable<Guid> primaryTBs)
        {
            SetProjectTBs(serverProjectGuid, tbGuids, primaryTBs);
        }

        /// <summary>
        /// Sets the workflow step of a document of the project (the Document row's WorkFlowStatus).
        /// </summary>
        public static void SetDocumentWorkflowStatus(Guid serverProjectGuid, Guid documentGuid, byte newWorkflowStatus)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                Document document = dtx.Documents.SingleOrDefault(d => d.ProjectGuid == serverProjectGuid && d.DocumentGuid == documentGuid);
                if (document == null)
                {
                    SqlHelper.ThrowRecordDeletedException();
                }

                document.WorkFlowStatus = newWorkflowStatus;
                dtx.SubmitChanges();
            }
        }
    }
}
