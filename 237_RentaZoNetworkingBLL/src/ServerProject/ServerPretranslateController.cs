using System;
using System.Collections.Generic;
using System.Linq;
using Form = System.Windows.Forms.Form; // the base's owner form: none on the server
using RentaZo.Common;
using RentaZo.CoreStructures;
using QuerySession = RentaZo.TMEngineWrapper.QuerySession;
using RentaZo.Networking.BLL.ServerDocument;
using RentaZo.Networking.BLL.TranslationMemory;
using Segment = RentaZo.Common.Segment; // the older document rows (242's TranslationDocData)
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.DAL;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.BLL.ServerProject
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, 237's ServerPretranslateJob, which creates it for the project's
    /// documents, follows its ProgressChanged and LogWarning events, runs preTranslateForScope, cancels and disposes it.) The
    /// server's pre-translation of a project's documents: each empty target row of the documents in scope gets the best hit of
    /// the project's TMs for the document's language when its match rate reaches the options' threshold. The documents are the
    /// server's open online documents (ServerDocumentManager.OpenDocument), changed under their write lock and saved through
    /// 238's TranslationDocumentDAL.
    /// </summary>
    public class ServerPretranslateController : AsyncProcessingBase, IDisposable
    {
        /// <summary>How long a document's write lock is waited for.</summary>
        private const int documentLockTimeoutMilliseconds = 60000;

        private readonly PretranslateOptions options;
        private readonly ServerProjectDetailedInfo projectInfo;
        private readonly Guid[] documentGuids;
        private readonly List<QuerySession> querySessions = new List<QuerySession>();
        private readonly List<ServerOnlineTranslationDocument> documentsInWork = new List<ServerOnlineTranslationDocument>();

        /// <summary>
        /// Raised when a TM lookup fails: the row is left as it is and the run goes on (the job reports it at the end).
        /// </summary>
        public event EventHandler LogWarning;

        /// <param name="documentGuids">The documents to pre-translate; null: every document of the project.</param>
        public static ServerPretranslateController CreateForSelectedDocuments(PretranslateOptions options, ServerProjectDetailedInfo projectInfo, Guid[] documentGuids)
        {
            return new ServerPretranslateController(options, projectInfo, documentGuids);
        }

        protected ServerPretranslateController(PretranslateOptions options, ServerProjectDetailedInfo projectInfo, Guid[] documentGuids)
            : base((Form)null)
        {
            this.options = options;
            this.projectInfo = projectInfo;
            this.documentGuids = documentGuids;
            this.ProgressVisible = false;
        }

        /// <summary>
        /// Pre-translates the documents in scope, in the caller's thread.
        /// </summary>
        public void preTranslateForScope()
        {
            List<ServerProjectTranslationDocInfo> documents = projectInfo.ServerProjectTranslationDocs.Cast<ServerProjectTranslationDocInfo>()
                .Where(d => documentGuids == null || documentGuids.Contains(d.DocumentGuid)).ToList();
            setMaxProgressForAll(documents.Count);
            foreach (IGrouping<string, ServerProjectTranslationDocInfo> language in documents.GroupBy(d => d.TargetLangCode))
            {
                openQuerySessions(language.Key);
                try
                {
                    foreach (ServerProjectTranslationDocInfo documentInfo in language)
                    {
                        if (cancelled) return;
                        preTranslateDocument(documentInfo.DocumentGuid);
                        incValueForAll(1);
                        onProgressChanged();
                    }
                }
                finally
                {
                    closeQuerySessions();
                }
            }
        }

        private void preTranslateDocument(Guid documentGuid)
        {
            ServerOnlineTranslationDocument document = ServerDocumentManager.Instance.OpenDocument(projectInfo.ServerProjectInfo.Guid, documentGuid);
            lock (documentsInWork) documentsInWork.Add(document);
            try
            {
                using (document.AcquireWriterLock(documentLockTimeoutMilliseconds))
                {
                    RentaZo.Translation.TranslationDocData data = document.Document._data;
                    int rowCount = data.FullRowCount;
                    setMaxProgress(rowCount);
                    bool changed = false;
                    for (int row = 0; row < rowCount && !cancelled; row++)
                    {
                        Segment target = data._target[row];
                        if (target == null || !string.IsNullOrEmpty(target.Text)) continue;
                        TMHit hit = lookupBest(data._source[row]);
                        if (hit != null)
                        {
                            data._target[row] = Segment.FromFinalView(hit.GetText2);
                            changed = true;
                        }
                        stepProgress(false);
                    }
                    if (changed)
                    {
                        TranslationDocumentDAL.Save(data, projectInfo.ServerProjectInfo.Guid, document.DocumentName);
                    }
                }
            }
            finally
            {
                lock (documentsInWork) documentsInWork.Remove(document);
            }
        }

        /// <summary>The best hit of the project's TMs at or above the threshold, null when there is none.</summary>
        private TMHit lookupBest(Segment source)
        {
            if (source == null || string.IsNullOrEmpty(source.Text)) return null;
            SegmentBuilder builder = new SegmentBuilder();
            builder.AppendString(source.Text);
            RentaZo.CoreStructures.Segment lookupSegment = builder.ToSegment();

            TMQueryInfo queryInfo = new TMQueryInfo();
            queryInfo.SetFromSettings(options.ProjectTMSettings ?? TMSettings.CreateNewWithDefaults());
            queryInfo.MatchThreshold = (byte)options.MatchThreshold;

            TMHit best = null;
            foreach (QuerySession session in querySessions)
            {
                try
                {
                    TMHit[] hits = session.LookupSegmentBest(lookupSegment, queryInfo, false, null, null, null, options.OnlyUnambiguousMatches);
                    foreach (TMHit hit in hits ?? new TMHit[0])
                    {
                        if (hit != null && hit.MatchRate >= options.MatchThreshold && (best == null || hit.MatchRate > best.MatchRate)) best = hit;
                    }
                }
                catch (Exception ex)
                {
                    Bridarix.Utils.Log.WriteWarning("TM lookup failed during server pre-translation: " + ex.Message, "ServerPretranslateController", "");
                    LogWarning?.Invoke(this, EventArgs.Empty);
                }
            }

            return best;
        }

        /// <summary>Opens a query session on each of the project's TMs of the language.</summary>
        private void openQuerySessions(string targetLangCode)
        {
            bool hasNotFound;
            TMGlobalInfoCollection tms = ServerTranslationMemoryManager.Instance.GetGlobalInfos(
                projectInfo.ServerProjectTMs.Where(tm => tm.LanguageCode == targetLangCode).Select(tm => tm.Guid).ToArray(), out hasNotFound);
            for (int i = 0; i < tms.Count; i++)
            {
                querySessions.Add(TMFunctions.GetTM(tms[i].Guid).GetQuerySession(true));
            }
        }

        private void closeQuerySessions()
        {
            foreach (QuerySession session in querySessions)
            {
                (session as IDisposable)?.Dispose();
            }
            querySessions.Clear();
        }

        /// <summary>
        /// Keeps the documents being pre-translated in the server's cache of open documents.
        /// </summary>
        internal void UpdateResourceLastUsedTime()
        {
            lock (documentsInWork)
            {
                foreach (ServerOnlineTranslationDocument document in documentsInWork) document.UpdateLastUsedTime();
            }
        }

        public void Dispose()
        {
            closeQuerySessions();
        }
    }
}
