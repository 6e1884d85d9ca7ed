/*
 * Runs word-count and analysis statistics for a server project on top of the StatisticsController
 * base. The constructor copies the server's StatisticsOptions into the base settings and chooses
 * project or specified-documents scope. getScopeManager first loads the project's TMs and corpora
 * for the working language, then builds a ServerScopeManager that calls back on each
 * target-language change. That callback closes the old batch lookup sessions and opens new TM and
 * corpus sessions, which the hit lookups then use. Access to the TM sessions is serialized on
 * tmUseScope, and endBatchLookup releases both sessions, also on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Transactions;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Networking.BLL.ReferenceDocuments;
using RentaZo.Networking.BLL.TranslationMemory;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
// The usings of RentaZo.Common.Threads, RentaZo.Networking.Common.Application, RentaZo.TranslationEnvironment.Common.Corpora and the
// aliases Lookup and SegmentMap named what no part holds (and nothing it uses); RentaZo.ReferenceDocuments.Corpus is a class.
using StatisticsOptions = RentaZo.Networking.Common.ServerProject.StatisticsOptions; // the server's (062's), as ServerStatisticsJob passes it
using BatchLookupBestSessionInfo = RentaZo.Networking.BLL.ReferenceDocuments.BatchLookupBestSessionInfo; // the server's corpus batch session
using Segment = RentaZo.CoreStructures.Segment; // the current engine's segments
using CorpusHit = RentaZo.CoreStructures.CorpusHit;
using LookupServerInfo = RentaZo.TranslationMemory.Common.LookupServerInfo; // a TM's (Termbase.Common holds a termbase's)
using LookupSession = RentaZo.ReferenceDocuments.Corpus.LookupSession; // the corpus's, as the server's corpus batch session takes
using WordCountModes = RentaZo.CoreStructures.WordCountModes;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Networking.BLL.ServerProject
{
    public class ServerStatisticsController : StatisticsController
    {
        private ServerProjectDetailedInfo projectInfo;
        private ServerProjectTranslationDocInfo[] documentInfos;
        
        /// <summary>
        /// Lock object held around the server TM manager's batch lookup and around creating and
        /// disposing the TM session container.
        /// </summary>
        protected object tmUseScope = new object();
        /// <summary>
        /// The project's TMs for the working language. Sessions are built in this list's order, so
        /// index j here matches item j of tmBatchInfo.
        /// </summary>
        private TMGlobalInfoCollection tmsUsedInStat;
        private List<CorpusInfo> corpusInfosUsedInStat;

        /// <summary>
        /// The TM batch session container is rebuilt on each target-language change and is null
        /// after endBatchLookup.
        /// </summary>
        private BatchLookupBestSessionInfoContainer tmBatchInfo;
        private BatchLookupBestSessionInfo corpusBatchInfo;

        /// <summary>
        /// Stays null when the constructor gets no options, and then every TM and corpus lookup
        /// falls back to default settings.
        /// </summary>
        private StatisticsOptions options;

        public static ServerStatisticsController CreateStatisticsController(ServerProjectDetailedInfo spdi, ServerProjectTranslationDocInfo[] documentInfos, StatisticsOptions statOpt)
        {
            return new ServerStatisticsController(spdi, documentInfos, statOpt);
        }

        protected ServerStatisticsController(ServerProjectDetailedInfo spdi, ServerProjectTranslationDocInfo[] documentInfos, StatisticsOptions statOpt)
            : base(spdi.ServerProjectInfo)
        {
            // The row-analysis parameter array is sized to the global batch size, one slot per row
            // in a batch.
            this.batchSize = GlobalApplicationData.BatchSize;
            this.calculateRowAnalysisBatchParams = new CalculateRowAnalysisBatchParams[batchSize];

            this.projectInfo = spdi;
            this.ProgressVisible = false;
            this.documentInfos = documentInfos;
            // A null array means the whole project. Otherwise the working language is read from
            // the first document, so a non-null array must hold at least one element.
            if (documentInfos == null)
            {
                this.Scope = Scope.Project;
            }
            else
            {
                this.Scope = Scope.SpecifiedDocuments;
                this.WorkingLanguageCode = documentInfos[0].TargetLangCode;
            }

            // Without options, the base class defaults stay in force for every switch below.
            if (statOpt != null)
            {
                // Any algorithm other than RentaZo falls through to Trados counting.
                this.StatisticsOptions.WordCountMode = statOpt.Algorithm == StatisticsAlgorithm.RentaZo ? WordCountModes.RentaZo : WordCountModes.Trados; // the job picks its word counting by the mode

                this.Homogenity = statOpt.Analysis_Homogenity;
                this.Analysis = statOpt.Analysis_ProjectTMs;
                this.AnalysisBySource = statOpt.Analysis_DetailsByTM;
                this.IncludeLockedRows = statOpt.IncludeLockedRows;

                this.ShowCounts = statOpt.ShowCounts;
                this.IncludeTarget = statOpt.ShowCounts_IncludeTargetCount;
                this.StatusReport = statOpt.ShowCounts_StatusReport;
                this.ShowResultsForEachFile = statOpt.ShowResultsPerFile;

                this.options = statOpt;
            }
        }

        protected override IScopeManager getScopeManager()
        {
            initTMAndCorpusManagerForAnalysis(); // the current engine has no such step: the TMs and corpora are picked as the scope is made
            if (this.Scope == Scope.Project)
            {
                // In project scope, the working language is passed as a one-element language
                // array.
                var result = new ServerScopeManager(
                    this.Scope, 
                    DocumentStart, DocumentEnd, 
                    new ServerScopeManagerParams(this.projectInfo), 
                    null, 
                    new string[] { WorkingLanguageCode }, 
                    true, 
                    false, 
                    IncludeLockedRows);
                // The callback lets the lookup sessions be reopened whenever the processed
                // documents switch to a different target language.
                result.TargetLanguageChangedCallback = targetLanguageOfProcessedDocumentsChanged;

                return result;                
            }
            else
            {   // only in case of scope.specified_files
                var result = new ServerScopeManager(   
                        this.documentInfos, 
                        DocumentStart, DocumentEnd,
                        new ServerScopeManagerParams(this.projectInfo), 
                        true, 
                        false, 
                        IncludeLockedRows);
                result.TargetLanguageChangedCallback = targetLanguageOfProcessedDocumentsChanged;

                return result;
            }
        }

        /// <summary>
        /// Overwrites the base tmCount and corpusCount fields with the sizes of the lists it loads,
        /// and always returns true.
        /// </summary>
        protected bool initTMAndCorpusManagerForAnalysis()
        {   // retrieving the valid TMs for ONLY the working language
            this.tmsUsedInStat = ServerProjectManager.Instance.GetTMsInProjectForLang(this.projectInfo, this.WorkingLanguageCode);
            this.tmCount = this.tmsUsedInStat.Count;

            this.corpusInfosUsedInStat = ServerProjectManager.Instance.GetCorporaInProjectForLang(this.projectInfo, WorkingLanguageCode);
            this.corpusCount = corpusInfosUsedInStat.Count;

            return true;
        }

        /// <summary>
        /// Lists TM names first and then corpus names, the same order GuidList uses, so positions
        /// line up between the two arrays. Both methods need getScopeManager to have run first,
        /// because they read the lists it fills.
        /// </summary>
        protected override string[] NameList()
        {
            List<string> result = new List<string>();
            for (int i = 0; i < this.tmsUsedInStat.Count; i++) result.Add(this.tmsUsedInStat[i].Name);
            foreach (CorpusInfo ci in corpusInfosUsedInStat)
            {
                result.Add(ci.Name);
            }

            return result.ToArray();
        }

        protected override Guid[] GuidList()
        {
            List<Guid> result = new List<Guid>();
            for (int i = 0; i < this.tmsUsedInStat.Count; i++) result.Add(this.tmsUsedInStat[i].Guid);
            foreach (CorpusInfo ci in corpusInfosUsedInStat)
            {
                result.Add(ci.Guid);
            }

            return result.ToArray();
        }

        /// <summary>
        /// The result is indexed as [TM, lookup item] and then by hit. The lookup itself runs under
        /// the TM lock. Afterwards every non-null hit is given project info built from the TM at
        /// that index and the pair's target language code.
        /// </summary>
        protected override RentaZo.TranslationMemory.Common.TMHit[,][] tmGetTMHits(BatchLookupBestItem[] lookupItems, int matchRateThreshold, RentaZo.Common.LanguagePair languagePair)
        {
            TMHit[,][] tmHits;

            lock (this.tmUseScope)
            {
                tmHits = (TMHit[,][])ServerTranslationMemoryManager.Instance.batchLookupBest(
                    lookupItems,
                    this.tmBatchInfo);
            }

            // Walking j over the session items relies on those items being in the same order as
            // tmsUsedInStat.
            for (int j = 0; j < this.tmBatchInfo.Items.Length; j++)
            {
                for (int i = 0; i < lookupItems.Length; i++)
                {
                    if (tmHits[j, i] != null)
                    {
                        for (int k = 0; k < tmHits[j, i].Length; k++)
                        {
                            if (tmHits[j, i][k] != null)
                                tmHits[j, i][k].ProjectInfo = TMProjectInfo.CreateNewBasedOnGlobalInfo(
                                    null,
                                    null,
                                    this.tmsUsedInStat[j],
                                    languagePair.Target.LangCode);
                        }
                    }
                }
            }

            return tmHits;
        }

        /// <summary>
        /// Delegates to the server corpus manager using the session that the last target-language
        /// change created.
        /// </summary>
        protected override CorpusHit[,][] corpusGetCorpusHits(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
        {
            return ServerCorpusManager.Instance.BatchLookupBest(
                segments,
                precedingSegments,
                followingSegments,
                this.corpusBatchInfo);
        }

        /// <summary>
        /// Called by the scope manager when the target language changes. It replaces both batch
        /// sessions with ones for the new language pair.
        /// </summary>
        protected override void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLnagPair)
        {
            // While repetition detection is running, the callback returns at once and keeps the
            // current sessions.
            if (this.repDetectUnderway) return;

            // first, reset both batch lookups
            this.endBatchLookup();

            string sourceLang = newLnagPair.Source.MajorLang;
            // Without analysis, no new sessions are opened, so both stay null after the reset
            // above.
            if (Analysis)
            {
                if (this.tmsUsedInStat != null && this.tmsUsedInStat.Count > 0)
                {
                    var sessions = new List<LookupServerInfo>();
                    
                    for (int i = 0; i < this.tmsUsedInStat.Count; i++)
                    {
                        LookupServerInfo lsi = new LookupServerInfo { Guid = tmsUsedInStat[i].Guid };
                        TMQueryInfo qi = new TMQueryInfo();

                        TMSettings projSettings = null;
                        // Settings are resolved in this order. An entry for this TM's guid is used
                        // if one exists. If that entry is null, the project TM settings are used.
                        // If there is no entry, projSettings stays null and the defaults below
                        // apply.
                        if (options != null && options.TMSettingsForTMs != null
                            && options.TMSettingsForTMs.ContainsKey(this.tmsUsedInStat[i].Guid))
                        {
                            projSettings = options.TMSettingsForTMs[this.tmsUsedInStat[i].Guid]
                                ?? options.ProjectTMSettings;
                        }

                        if (projSettings == null)
                        {
                            projSettings = TMSettings.CreateNewWithDefaults();
                        }

                        qi.SetFromSettings(projSettings);

                        // For example, a TM whose source is English, used on documents whose
                        // source is German, gets a reverse lookup.
                        qi.ReverseLookup = tmsUsedInStat[i].LanguagePair.Source.MajorLang != sourceLang;

                        // Set after SetFromSettings, so the controller's minimum threshold
                        // replaces any threshold that came from the settings.
                        qi.MatchThreshold = minThresholdForTMLookup;

                        lsi.QueryInfo = qi;

                        sessions.Add(lsi);
                    }

                    lock (tmUseScope)
                    {
                        tmBatchInfo = ServerTranslationMemoryManager.Instance.CreateBatchLookupBestSessionInfoContainer(
                            sessions.ToArray());
                    }
                }
                else
                {
                    // An empty container with zero items makes the loop in tmGetTMHits run zero
                    // times.
                    tmBatchInfo = new BatchLookupBestSessionInfoContainer();
                    tmBatchInfo.Items = new RentaZo.TranslationMemory.Common.BatchLookupBestSessionInfo[0];
                }

                // initializing the corpus search sessions
                if (corpusInfosUsedInStat != null && corpusInfosUsedInStat.Count > 0)
                {
                    // These shared settings ask for the new pair's languages and one hit per
                    // segment, with no fragment or monolingual lookup.
                    CorpusLookupSettings clOptions = new CorpusLookupSettings()
                    {
                        SrcLangCode = newLnagPair.Source.LangCode,
                        TrgLangCode = newLnagPair.Target.LangCode,
                        MatchThreshold = minThresholdForCorpusLookup,
                        FragmentLookup = false,
                        LSCOptions = null,
                        PerformMonoLingLookup = false,
                        MaxHitCount = 1
                    };

                    // Each corpus is resolved in this order: its own entry, then the project
                    // corpus settings, then the defaults. Without any options, the defaults are
                    // used directly.
                    this.corpusBatchInfo = ServerCorpusManager.Instance.CreateBatchLookupBestSessionInfo(
                        corpusInfosUsedInStat.Select(ci => new CorpusLookupServerInfo()
                        {
                            Guid = ci.Guid,
                            Options = CorpusLookupSettings.CreateForBatchLookup(
                                clOptions,
                                (this.options != null ? (this.options.CorpusSettings != null && this.options.CorpusSettings.ContainsKey(ci.Guid) ?
                                    this.options.CorpusSettings[ci.Guid] ?? this.options.ProjectCorpusSettings ?? CorpusSettings.CreateNewWithDefaults() :
                                    this.options.ProjectCorpusSettings ?? CorpusSettings.CreateNewWithDefaults()) :
                                    CorpusSettings.CreateNewWithDefaults()
                                    ))
                        }).ToArray());
                }
                else corpusBatchInfo = new BatchLookupBestSessionInfo(
                    new CorpusInfo[0],
                    new LookupSession[0]);
            }
        }

        /// <summary>
        /// Disposes both sessions and sets them to null. It can run more than once, because each
        /// step checks for null first.
        /// </summary>
        protected override void endBatchLookup()
        {
            if (this.tmBatchInfo != null)
            {
                lock (tmUseScope)
                {
                    this.tmBatchInfo.Dispose();
                }
            }
            this.tmBatchInfo = null;

            if (this.corpusBatchInfo != null) this.corpusBatchInfo.Dispose();
            this.corpusBatchInfo = null;
        }

        public override void Dispose(bool disposing)
        {
            // The base class is disposed before the lookup sessions are released.
            base.Dispose(disposing);
            this.endBatchLookup();
        }

        protected override void handleException(Exception ex)
        {
            // The exception is logged through the server exception handler and then passed on to
            // the caller.
            ServerExceptionHandler.Instance.Process(ex, this.ToString(), false, "");  // log this one
            throw ex;           // and rethrow at the upper level
        }

        /// <summary>
        /// Refreshes the last-access time of each TM session's project info. It does nothing when
        /// no TM sessions are open, and corpora are not touched.
        /// </summary>
        internal void UpdateResourceLastUsedTime()
        {
            if (this.tmBatchInfo != null)
            {
                foreach (var item in tmBatchInfo.Items)
                {
                    item.TMProjectInfo.UpdateTimeOfLastAccess();
                }
            }
        }
    }
}
