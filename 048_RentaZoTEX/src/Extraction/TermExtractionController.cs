using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Common.LightResources.Stopwords;
using RentaZo.Termbase.Common;
using RentaZo.Termbase;
using RentaZo.TEX;
using RentaZo.TEX.Data;
using Bridarix.Utils;
using RentaZo.Controls.ResFx;

namespace RentaZo.TEX.Extraction
{
    /// <summary>
    /// Perform the term extraction. Be aware of the following:
    /// the engine functions when the project is open. This was the easiest way
    /// to access segment languages and the resource types getter methods. Some methods could be 
    /// helped/sped up by using different types of collections (e.g. for simple string comparisons like
    /// committed Strings with practically the same functionality...)
    /// 
    /// The document _is_ built incrementally: when a new resource is being handled, the
    /// candidates get merged upon the already existing ones.
    /// </summary>
    public class TermExtractionController : JobWithProgressFormBaseOld
    {
        private OperationModes operationMode;                 
        /// <summary>
        /// The options stay shared with the caller, so nothing here writes to them; each mode only
        /// reads them.
        /// </summary>
        private TermExtractionOptions config; // Not a copy, don't modify this object!
        private string projectDirectory;
        private List<string> projectTargetLanguages;

        public TEXDocument Document { get; private set; }
        public TEXSessionInfo SessionInfo { get { return this.Document.TEXSessionInfo; } }

        /// <summary>
        /// Raw extracted candidates. When the collection phase is done, raw Candidates will be generated.
        /// Each prefix tree element contains expression occurrence pointers and frequency.        
        /// </summary>
        private PrefixTreeNode prefixTree = new PrefixTreeNode(null);
        private OccurrencesContainer<CandidateOccurrence, CandidateOccurrenceItem, CandidateOccurrence.KeyType> occurrencesContainer;

        /// <summary>
        /// This dictionary holds the CandidateOccurrenceItems corresponding to the occurrenceContainer's keys,
        /// since the occurrences container can only store and return CandidateOccurrences, while we also need
        /// information about how to present the item (position along the segment, length).
        /// </summary>
        private readonly Dictionary<long, CandidateOccurrenceItem> coitems = new Dictionary<long, CandidateOccurrenceItem>();

        /// <summary>
        /// Statistics, progress monitoring data...
        /// </summary>
        private int nodesOfPrefixTree;

        /// <summary>
        /// Should-be stopwords removed, etc.
        /// </summary>
        private StopwordsData stopwords;

        /// <summary>
        /// Lookup termbase hits for the candidates. TBs are optional.
        /// </summary>
        private TBLookupSettings tbLookupSettings;
        private ManualTBLookupSettings tbManualLookupSettings;
        private OccurrencesContainer<TBOccurrence, TBOccurrenceHit, TBOccurrence.KeyType> tbOccurrencesContainer;

        private TermExtractionController(Form parentForm)
            : base(parentForm, null)
        {
            base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("TEX.ExtractionProcess.JobName");
            jobInfo.MaxGlobalProgress = 4;
            base.JobInfo.HasNonGradualGlobalProgress = true;            
        }

        // Term Extraction
        // The controller constructor is private, use the creator factory methods.
        public static TermExtractionController CreateForExtraction(Form parentForm, string projectDirectory, TermExtractionOptions config)
        {
            if (config == null) throw new ArgumentNullException("config");
            if (String.IsNullOrEmpty(projectDirectory)) throw new ArgumentNullException("projectDirectory");
            // CreateForRestartExtraction has no projectDirectory: a restart keeps the session
            // folder of the document it reuses.
            if (MQApp.Instance.CurrentProject == null) throw new InvalidOperationException("Term extraction requires the project to be open.");

            return new TermExtractionController(parentForm)
            {
                config = config,
                projectDirectory = projectDirectory,
                operationMode = OperationModes.Extraction
            };
        }

        public static TermExtractionController CreateForRestartExtraction(Form parentForm, TEXDocument originalDocument, TermExtractionOptions options)
        {
            if (originalDocument == null) 
                throw new ArgumentNullException("originalDocument");
            if (MQApp.Instance.CurrentProject == null) 
                throw new InvalidOperationException("Term extraction requires the project to be open.");

            return new TermExtractionController(parentForm)
            {
                config = options,
                Document = originalDocument,
                operationMode = OperationModes.RestartExtraction
            };
        }

        public static TermExtractionController CreateForTBLookup(Form parentForm, TEXDocument document, List<TermExtractionOptions.TBInfo> tbs)
        {
            if (MQApp.Instance.CurrentProject == null) 
                throw new InvalidOperationException("Term extraction requires the project to be open.");
            if (document == null) 
                throw new ArgumentNullException("document");
            // An empty termbase list is rejected like null, because a lookup run without termbases
            // would only clear the existing hits.
            if ((tbs == null) || (tbs.Count == 0)) 
                throw new ArgumentNullException("tbs");

            return new TermExtractionController(parentForm)
            {
                Document = document,
                config = new TermExtractionOptions() { TBs=tbs },
                operationMode = OperationModes.TBLookup
            };
        }

        public override void DoJob()
        {
            // Both settings objects stay null when no termbase is selected, and
            // LookupTBForCandidate then skips both lookups, leaving the candidates without hits.
            if (config.TBs.Count > 0)
            {
                // The target language is left null, so the regular lookup is not bound to one
                // target; project target languages are filtered later against each hit's entry.
                tbLookupSettings = new TBLookupSettings(new LangCodePair(MQApp.Instance.CurrentProject.SourceLangCode, null), true,
                    config.TBs.Select(tb => tb.Guid).ToArray(), true);

                tbManualLookupSettings = new ManualTBLookupSettings()
                {
                    exactMatchesOnly = false,
                    searchInTarget = false,
                    srcLangName = MQApp.Instance.CurrentProject.SourceLangCode
                };
            }

            // Copied once per run so that the lookups compare against a fixed list of the
            // project's target languages.
            projectTargetLanguages = new List<string>(MQApp.Instance.CurrentProject.TargetLangCodes);

            switch (operationMode)
            {
                case OperationModes.Extraction:
                case OperationModes.RestartExtraction:
                    DoExtraction();
                    break;
                case OperationModes.TBLookup:
                    DoTBLookup();
                    break;
                default:
                    throw new NotImplementedException();
            }
        }               

        private void DoExtraction()
        {
            try
            {
                // Segment items are keyed by offsets in the temporary occurrences file, which is
                // rebuilt on every run, so entries from an earlier run would point at the wrong
                // records.
                this.coitems.Clear();

                if (this.operationMode == OperationModes.Extraction)
                {
                    // Init the document and the progress bar.
                    Document = new TEXDocument();
                    Document.OnNewDocument(
                        config.Name,
                        new TEXDocumentEnvironment(projectDirectory, null, null));
                    Document.ExtractionOptions = config;
                }
                else if (operationMode == OperationModes.RestartExtraction)
                {
                    // A restart reuses the document and its session folder but drops the earlier
                    // candidates before collecting again.
                    Document.ClearContent();
                    Document.ExtractionOptions = config;
                }

                // Collect phase
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TEX.ExtractionProgress.Collection"));

                // Open stopword list from ResFx resource
                if (config.StopwordsResource != null)
                {
                    // Set only after OpenResource succeeds, so the finally block closes only a
                    // resource that was actually opened.
                    bool opened = false;
                    try
                    {
                        try
                        {
                            ClientResourceManager.Instance.OpenResource(
                                config.StopwordsResource.Url, "Stopwords", config.StopwordsResource.Guid);
                            opened = true;
                            this.stopwords =
                                (StopwordsData)ClientResourceManager.Instance.GetData(
                                    config.StopwordsResource.Url, "Stopwords", config.StopwordsResource.Guid);
                        }
                        catch (RemoteResourceMissingException)
                        {
                            // A missing remote resource is fetched once and then opened again; if
                            // the download reports failure, the original exception is rethrown.
                            bool downloaded = ClientResourceManager.Instance.GetLatestWithAutoShownProgress(
                                config.StopwordsResource.Url, "Stopwords", config.StopwordsResource.Guid,
                                /* aMayThrowException = */ true);
                            if (!downloaded)
                            {
                                throw;
                            }

                            ClientResourceManager.Instance.OpenResource(
                                config.StopwordsResource.Url, "Stopwords", config.StopwordsResource.Guid);
                            opened = true;
                            this.stopwords =
                                (StopwordsData)ClientResourceManager.Instance.GetData(
                                    config.StopwordsResource.Url, "Stopwords", config.StopwordsResource.Guid);
                        }
                    }
                    finally
                    {
                        if (opened) ClientResourceManager.Instance.CloseResource(config.StopwordsResource.Url, config.StopwordsResource.Guid);
                    }
                }
                else
                {
                    this.stopwords = null;
                }

                // The temporary file lives in the session folder and is deleted in the finally
                // block below, whether the run finishes, is cancelled or fails.
                var tempOccurrencesFile = Path.Combine(
                    TermExtractionSessionsManager.GetTEXSessionDir(Document.TEXEnvironment.ProjectDirectory, Document.TEXSessionInfo),
                    "Occurrences.temp");
                try
                {
                    var coStorage = new RentaZo.TEX.Data.TEXData.OccurrencesStorageManager<CandidateOccurrence, CandidateOccurrenceItem, CandidateOccurrence.KeyType>(tempOccurrencesFile);
                    // The build session of the temporary storage must cover both collecting and
                    // candidate acceptance, because AcceptRawCandidate copies occurrences out of
                    // it.
                    using (coStorage.GetBuildSession())
                    {
                        this.occurrencesContainer = 
                            new OccurrencesContainer<CandidateOccurrence, CandidateOccurrenceItem, CandidateOccurrence.KeyType>(coStorage);
                        // A cancelled run returns without throwing, so the catch cleanup does not
                        // run, and no save takes place.
                        if (this.jobInfo.IsCancelled) return;

                        // For each translation document build the prefix tree (counting and collecting expressions)
                        foreach (TermExtractionOptions.TranslationDocInfo docInfo in config.TranslationDocuments)
                        {
                            BuildPrefixTree(
                                MQApp.Instance.CurrentProject.ProjectResourceManager.GetTranslationDocSegmentIteratorProvider(docInfo.Guid),
                                docInfo.TargetLang,
                                CandidateOccurrenceSources.TranslationDoc,
                                docInfo.Name,
                                docInfo.Guid,
                                Guid.Empty);
                        }
                        if (this.jobInfo.IsCancelled) return;

                        foreach (TermExtractionOptions.RefDocInfo rdInfo in config.LiveDocs)
                        {
                            BuildPrefixTree(
                                MQApp.Instance.CurrentProject.ProjectResourceManager.GetReferenceDocSegmentIteratorProvider(rdInfo.CorpusGuid, rdInfo.DocumentGuid),
                                rdInfo.TargetLang,
                                CandidateOccurrenceSources.RefDoc,
                                rdInfo.Name,
                                rdInfo.CorpusGuid,
                                rdInfo.DocumentGuid);
                        }
                        if (this.jobInfo.IsCancelled) return;

                        foreach (TermExtractionOptions.TMInfo tmInfo in config.TMs)
                        {
                            BuildPrefixTree(
                                MQApp.Instance.CurrentProject.ProjectResourceManager.GetLocalTMSegmentIteratorProvider(tmInfo.Guid),
                                tmInfo.TargetLang,
                                CandidateOccurrenceSources.TM,
                                tmInfo.Name,
                                tmInfo.Guid,
                                Guid.Empty);
                        }

                        // Normalize the raw candidates using the already added word counts
                        jobInfo.CurrentGlobalProgress = 1; // 1. Collection done,
                        // Must run after all sources are collected, because the normalisations
                        // come from the word counts gathered across every document, reference
                        // document and TM.
                        this.SmartNormalize();

                        // generate raw candidates and look up TB. The occurrences
                        // container is used only during this phase.
                        var ostorage = Document.Data.OccurrencesStorage;
                        // Candidate occurrences and termbase hits are written to the final storage
                        // only inside these sessions; the temporary container is still open to be
                        // copied from.
                        using (ostorage.GetBuildSession())
                        using (Document.Data.TBHitsStorage.GetBuildSession())
                        {
                            tbOccurrencesContainer = 
                                new OccurrencesContainer<TBOccurrence, TBOccurrenceHit, TBOccurrence.KeyType>(Document.Data.TBHitsStorage);
                            // nodesOfPrefixTree is counted by SmartNormalize, so the progress
                            // maximum depends on normalisation having run first.
                            jobInfo.MaxProgress = nodesOfPrefixTree;
                            foreach (PrefixTreeNode node in prefixTree)
                            {
                                if (this.jobInfo.IsCancelled) return;
                                // The root node holds no expression and is skipped; progress
                                // counts only real nodes.
                                if (!Object.ReferenceEquals(node, prefixTree))
                                {
                                    // Single words use their own length and frequency limits;
                                    // longer expressions are limited by word count and
                                    // MinFrequency. For example, with SingleWordMinLength 3, "of"
                                    // is dropped however often it occurs.
                                    if (node.Expression.Length == 1)
                                    {
                                        if (node.Expression[0].Length >= this.config.SingleWordMinLength && node.Count >= this.config.SingleWordMinFrequency)
                                        {
                                            this.AcceptRawCandidate(node);
                                        }
                                    }
                                    else if (node.Expression.Length <= this.config.MaxExpressionLength && node.Count >= this.config.MinFrequency)
                                    {
                                        this.AcceptRawCandidate(node);
                                    }
                                    ++this.JobInfo.CurrentProgress;
                                }
                            }
                        }
                    }

                    // termbase lookups are complete. time to score.
                    this.jobInfo.CurrentGlobalProgress = 2; // 2. Candidate termbase lookups completed.

                    this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TEX.ExtractionProgress.Scoring"));
                    this.JobInfo.CurrentProgress = 0;
                    // Scoring runs once all candidates exist, since a candidate's score may depend
                    // on the data collected for the others.
                    this.JobInfo.MaxProgress = Document.Data.Candidates.Count;

                    foreach (Candidate cand in Document.Data.Candidates)
                    {
                        ++this.JobInfo.CurrentProgress;
                        this.Document.Data.ScoreCandidate(cand);
                        if (this.jobInfo.IsCancelled) return;
                    }
                    this.jobInfo.CurrentGlobalProgress = 3; // 3. Scoring complete.
                }
                finally
                {
                    IOHelper.DeleteFileRetry(tempOccurrencesFile);
                }

                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TEX.ExtractionProgress.Saving"));
                // Saving takes place outside the try that deletes the temporary file, so the file
                // is already gone by the time the document is saved.
                Document.Data.InitialSave(this.SaveProgress);
                this.jobInfo.CurrentGlobalProgress = 4; // 4. Saving complete.
            }
            catch // Do any cleanup
            {
                // On any failure the partly built document is closed and cleaned up before the
                // exception goes on; Document may still be null if the failure came early in
                // Extraction mode.
                if (this.Document != null)
                {
                    this.Document.OnCloseDocument();
                    this.Document.OnCleanup(null);
                }
                throw;
            }
        }

        private void SaveProgress(int maxProgress, int currentProgress)
        {
            base.JobInfo.MaxProgress = maxProgress;
            base.JobInfo.CurrentProgress = currentProgress;
        }

        /// <summary>
        /// Rebuilds the prefix tree with each word replaced by its normalised form, so variants
        /// merge into a single node whose count and occurrence pointers are combined by Add.
        /// </summary>
        private void SmartNormalize()
        {
            var normalizations = new Dictionary<string, string>();
            // Fills the map from word form to normalised form; a word missing from the map is kept
            // unchanged.
            Document.Data.WordCounts.Normalize(normalizations);
            var nextPrefixTree = new PrefixTreeNode(null);
            foreach (PrefixTreeNode node in prefixTree)
            {
                if (!Object.ReferenceEquals(node, prefixTree))
                {
                    var expr = new List<string>(node.Expression);
                    for (int i = 0; i != expr.Count; ++i)
                    {
                        if (normalizations.ContainsKey(expr[i]))
                        {
                            expr[i] = normalizations[expr[i]];
                        }
                    }
                    // Add returns true only when it creates a new node, so merged variants are
                    // counted once.
                    if (nextPrefixTree.Add(expr, node.Count, node.OccurrencePointers))
                    {
                        ++nodesOfPrefixTree;
                    }
                }
            }
            this.prefixTree = nextPrefixTree;
        }


        private void BuildPrefixTree(
            ISegmentIteratorProvider segmentIterator,
            string targetLangCode,
            CandidateOccurrenceSources resourceType,
            string resourceName,
            Guid resourceGuid,
            Guid resourceGuidExtra)
        {
            // 25% of all time spent here.
            base.JobInfo.MaxProgress = config.TranslationDocuments.Count + config.LiveDocs.Count + config.TMs.Count; // used below
            foreach (var sp in segmentIterator)
            {
                if (this.jobInfo.IsCancelled) return;
                ++base.JobInfo.CurrentProgress;

                // The occurrence of a whole segment, for segment-list purposes
                var segOccurrence = new CandidateOccurrence(resourceType, resourceName, resourceGuid, resourceGuidExtra, sp);
                // Every segment is stored once as a whole, and all expressions found in it point
                // to this offset.
                var segOffset = this.occurrencesContainer.Add(segOccurrence);

                // The occurrence of a whole segment, for display purposes
                var segOccurrenceItem = new CandidateOccurrenceItem(resourceGuid, resourceGuidExtra, sp.ID, 0, 0,
                    MQApp.Instance.CurrentProject.SourceLangCode,
                    targetLangCode,
                    segOffset);
                // Keyed by the segment's offset, so AcceptRawCandidate can turn a pointer back
                // into a display item at the expression's own position.
                coitems[segOffset] = segOccurrenceItem;

                var source = sp.Source;
                if (source != null)
                {
                    AnalyzedSegment an = AnalyzedSegment.BuildWords(source);
                    List<ExtractedCandidateWord> candidate = new List<ExtractedCandidateWord>();
                    foreach (AnalyzedSegment.Word w in an.Words)
                    {
                        if (this.jobInfo.IsCancelled) return;
                        // Words are taken from the plain text by the analyser's start and length,
                        // and those same coordinates go into the candidate occurrence.
                        string plain = an.Segment.PlainText.Substring(w.Start, w.Length);
                        string lower = plain.ToLower();
                        if (w.Punctuation)
                        {
                            // Only a one-character punctuation mark listed in ExpressionDelimiters
                            // ends the current run of words; other punctuation is ignored, so
                            // words on both sides stay in one run.
                            if ((w.Length == 1) && (config.ExpressionDelimiters.IndexOf(plain[0]) != -1))
                            {
                                AddExpressionCandidatesToPrefixTree(candidate, segOffset);
                                candidate.Clear();
                            }
                            // otherwise ignore it so that it doesn't fall into the prefix tree
                        }
                        else // Normal word
                        {
                            if (config.IgnoreWordsWithNumbers)
                            {
                                // A word with a digit is skipped without ending the run, so the
                                // words on either side can still be joined into one expression.
                                bool hasNumber = plain.Any(c => char.IsDigit(c));
                                if (hasNumber)
                                    continue;
                            }

                            if ((plain.Length == 1) && (config.ExpressionDelimiters.IndexOf(plain[0]) != -1)) // It is an expression delimiter?
                            {
                                AddExpressionCandidatesToPrefixTree(candidate, segOffset);
                                candidate.Clear();
                            }
                            else
                            {
                                candidate.Add(new ExtractedCandidateWord(plain, lower, w.Start, w.Length));
                            }
                        }
                    }
                    // Flushes the last run, since a segment need not end with a delimiter.
                    AddExpressionCandidatesToPrefixTree(candidate, segOffset);
                }
            }

            //25% of all time was spent here.
            base.JobInfo.CurrentProgress = (int)(25d / (config.TranslationDocuments.Count + config.LiveDocs.Count + config.TMs.Count));
        }


        /// <summary>
        /// For each start word, adds every expression of 1 up to MaxExpressionLength words that the
        /// stopword rules allow. For example, with words A B C and a maximum of 2 it adds A, A B,
        /// B, B C and C.
        /// </summary>
        private void AddExpressionCandidatesToPrefixTree(List<ExtractedCandidateWord> candidate, long occurrencePointer)
        {
            if (candidate.Count == 0) return;
            for (int i = 0; i < candidate.Count; ++i)
            {
                // Each surface form is counted with its normalised form, and SmartNormalize later
                // reads these counts.
                Document.Data.WordCounts.Add(candidate[i].SurfaceStr, candidate[i].NormalizedStr);

                // Extract Expression Candidates

                // Get a list of the normalized words and the respective stopword items
                List<string> cwords = new List<string>();
                // The stopword items depend only on the run, not on i, so this list is rebuilt
                // identically for every start word.
                List<StopwordsDataItem> cstopword = new List<StopwordsDataItem>();
                StopwordsDataItem foundstopwd = null;
                for (int idx = 0; idx != candidate.Count; ++idx)
                {
                    string w = candidate[idx].NormalizedStr;
                    cwords.Add(w);
                    // Matched on the normalised word; the item found decides whether the word
                    // blocks an expression at the start, the end or in between.
                    if ((stopwords != null) && stopwords.Contains(w, false, out foundstopwd))
                    {
                        cstopword.Add(foundstopwd);
                    }
                    else
                    {
                        cstopword.Add(null);
                    }
                }

                // Extract expressions from the word list based on the stopword and delimeter list considerations
                // The extracted terms will be added to the prefix tree.
                List<string> cand = new List<string>();
                List<int> positions = new List<int>();
                List<int> lengths = new List<int>();
                // The length also stops at the end of the run, so expressions never cross a
                // delimiter.
                for (int expr_len = 1; expr_len <= config.MaxExpressionLength && (i + expr_len - 1 < candidate.Count); ++expr_len)
                {
                    // Surface forms are stored, and the normalised forms are put in later by
                    // SmartNormalize.
                    string w = candidate[i + expr_len - 1].SurfaceStr;
                    cand.Add(w);
                    positions.Add(candidate[i + expr_len - 1].Start);
                    lengths.Add(candidate[i + expr_len - 1].Length);
                    // Block expression if...
                    bool candAsIntended = false;
                    for (int x = 0; x != cand.Count && !candAsIntended; ++x)
                    {
                        if (null != cstopword[i + x])
                        {
                            StopwordsDataItem CWordSWData = cstopword[i + x];
                            if (CWordSWData.BlocksInside)
                            {
                                // A word that blocks inside also blocks on its own as a one-word
                                // expression, but not at the edge of a longer one.
                                if (
                                    ((cand.Count == 1)) ||
                                    ((x > 0) && (x < cand.Count - 1)))
                                {

                                    candAsIntended = true;
                                    continue;
                                }
                            }

                            if (CWordSWData.BlocksAsFirst && (0 == x))
                            {
                                candAsIntended = true;
                            }
                            else if (CWordSWData.BlocksAsLast && (cand.Count - 1 == x))
                            {
                                candAsIntended = true;
                            }
                        }
                    }

                    if (!candAsIntended)
                    {
                        // The span runs from the first word's start to the end of the last word,
                        // so it covers the gaps between words.
                        prefixTree.Add(cand, positions[0], positions[positions.Count - 1] + lengths[lengths.Count - 1] - positions[0], occurrencePointer);
                    }
                }
            }
        }

        /// <summary>
        /// Accept a term candidate. We lookup termbases
        /// here and save the occurrence of the candidate, because it is likely to
        /// be accepted. This is a balance - either remove lots of candidates later,
        /// or look up things now and only save what's needed.
        /// </summary>
        /// <param name="candidateNode">The prefix tree node of the candidate.</param>
        private void AcceptRawCandidate(PrefixTreeNode candidateNode)
        {
            /////
            // FIRST STEP: build a candidate
            /////
            Candidate cand = new Candidate(
                this.Document.Data.Candidates.Count,
                candidateNode,
                this.Document.Data);
            // Lookup comes before the occurrences are copied; any manual termbase items it adds
            // come first in manualItems, ahead of the source occurrences.
            this.LookupTBForCandidate(cand);

            // Save the source side search, or manual occurrences
            // See if we have them already saved
            List<long> occurrencePositions = new List<long>(candidateNode.OccurrencePointers.Keys);
            // The returned offsets match the input pointers one for one and in the same order,
            // which is what lets the loop below index both lists by i.
            List<long> offsetsOfSourceOccurrences = this.occurrencesContainer.CopyToFinalStorage(occurrencePositions, this.Document.Data.OccurrencesStorage);
            for(int i=0; i<offsetsOfSourceOccurrences.Count;++i)
            {
                long filePositionOfOccurrences = occurrencePositions[i];
                int startPosition = candidateNode.OccurrencePointers[filePositionOfOccurrences].StartPos;
                int occurrenceLength = candidateNode.OccurrencePointers[filePositionOfOccurrences].Length;
                // The stored segment item is cloned with the expression's start and length, then
                // moved to its offset in the final storage.
                CandidateOccurrenceItem coi = this.coitems[filePositionOfOccurrences].CloneWithOtherPosition(startPosition, occurrenceLength);
                coi.Offset = offsetsOfSourceOccurrences[i];
                // copy over the occurrence match 
                cand.manualItems.Add(coi);
            }
            
            // The candidate's index is the list count taken before this Add, so indexes stay dense
            // and in order of acceptance.
            this.Document.Data.Candidates.Add(cand);
        }

        private void LookupTBForCandidate(Candidate c)
        {
            // Results of termbase lookups are added to the candidate instance.

            Term term = c.SourceTerms.FirstOrDefault();
            // With no source term the search string is empty, and the length checks below then
            // compare against 0.
            string srcTerm = term?.AsString(MQApp.Instance.CurrentProject.SourceLangCode) ?? string.Empty;
            var tbmgr = ProjectTermbaseServiceManager.TermbaseManager;
            List<TBHit> hits = new List<TBHit>();

            if (tbLookupSettings != null)
            {
                TBHit[] tbHits = tbmgr.Lookup(SegmentBuilder.CreateFromString(srcTerm), tbLookupSettings);
                // GetExpression at each hit: the matching source text in the termbase. Length in
                // the src term is its length too. hit.SourceEntry.Languages[srcLang].Terms[hit.SourceTermIndex] is useful.                
                foreach (TBHit hit in tbHits)
                {
                    var tboccur = new TBOccurrence(hit);
                    var tbhit = new TBOccurrenceHit(hit);
                    tbhit.Offset = this.tbOccurrencesContainer.Add(tboccur);
                    c.tbRegularHits.Add(tbhit);
                    hits.Add(hit);
                }
            }

            // Lookup manual lookup settings
            if (tbManualLookupSettings != null)
            {
                // Find manual lookup hits
                ManualTermbaseLookupStatus lookupStatus = new ManualTermbaseLookupStatus();
                // Manual lookup matches partial words, so only hits whose stored term length
                // differs from the search string are kept as manual items; a hit of the same
                // length counts as a regular match.
                TBHit[] hitsmanual = tbmgr.ManualLookup(srcTerm, tbManualLookupSettings, config.TBs.Select(tb => tb.Guid).ToArray(), ref lookupStatus);
                foreach (TBHit hit in hitsmanual)
                {
                    // A hit is used only when its entry has a term in at least one of the
                    // project's target languages.
                    bool hasCorrectTranslation = projectTargetLanguages.Find(plang => hit.Entry.Languages.ContainsStrict(plang)) != null;
                    if (hasCorrectTranslation)
                    {
                        // Manual lookup completes words. Thus, we should filter those values that are exact.
                        bool completesWord = hit.Entry.Languages[hit.SourceLanguage].Terms[hit.SourceTermIndex].Text.Length != srcTerm.Length;
                        if (completesWord)
                        {
                            var manualOccurrence = new TBOccurrence(hit);
                            long manualOffset = tbOccurrencesContainer.Add(manualOccurrence);
                            CandidateOccurrenceItem manualOccurrenceItem = new CandidateOccurrenceItem(hit, manualOffset);
                            c.manualItems.Add(manualOccurrenceItem);
                        }
                    }
                }
            }

            Dictionary<string, List<Term>> tbTargetOccurrences = new Dictionary<string, List<Term>>();            
            foreach (TBHit hit in hits)
            {
                // Only a hit covering the whole search string from position 0 adds target terms to
                // the candidate.
                if (hit.SourceLanguage != hit.TargetLanguage // We do not recognize terms from a language into the same language.
                    && projectTargetLanguages.Find(plang => hit.Entry.Languages.ContainsStrict(plang)) != null // Has translation in target language
                    && hit.StartPosInSegment == 0 // Starts at zero position
                    && hit.LengthInSegment == srcTerm.Length) // Has the same length as the search string
                {
                    if (!tbTargetOccurrences.ContainsKey(hit.TargetLanguage))
                    {
                        tbTargetOccurrences[hit.TargetLanguage] = new List<Term>();
                    }

                    // Terms with blank text are left out, but the language key still exists, so
                    // MergeIntoTarget can get an empty list.
                    if (!string.IsNullOrWhiteSpace(hit.Entry.Languages[hit.TargetLanguage].Terms[hit.TargetTermIndex].WildText))
                    {
                        tbTargetOccurrences[hit.TargetLanguage].Add(new Term(hit.Entry.Languages[hit.TargetLanguage].Terms[hit.TargetTermIndex].WildText, hit.TargetLanguage));
                    }
                }
            }
            foreach (var v in tbTargetOccurrences)
            {
                c.MergeIntoTarget(v.Key, v.Value);
            }
        }

        /// <summary>
        /// During Term Base search only we do a Term Base hot relook up for each candidate.
        /// </summary>
        private void DoTBLookup()
        {
            // A relookup keeps the candidates and their occurrences and only writes fresh termbase
            // hits.
            base.JobInfo.MaxProgress = Document.Data.Candidates.Count;

            var tbstorage = Document.Data.TBHitsStorage;
            using(tbstorage.GetBuildSession())
            {
                // The container starts empty, so a hit identical to one stored in an earlier run
                // is written again rather than reused.
                tbOccurrencesContainer = new OccurrencesContainer<TBOccurrence, TBOccurrenceHit, TBOccurrence.KeyType>(Document.Data.TBHitsStorage);
                foreach (Candidate c in Document.Data.Candidates)
                {
                    // Remove all previous hits and do a relookup.
                    // a manual occurrence won't be deleted.
                    c.ClearTBOccurrences();
                    this.LookupTBForCandidate(c);
                    ++JobInfo.CurrentProgress;
                }
            }
        }

        private enum OperationModes
        {
            Extraction,
            TBLookup,
            RestartExtraction
        }

        /// <summary>
        /// Writes each distinct occurrence to disk once, keyed by its Key, and remembers where each
        /// one was copied to in the final storage.
        /// </summary>
        internal class OccurrencesContainer<TStoredOccurrence, TLightOccurrence, TKey>
            where TStoredOccurrence : IStoredCandidateOccurrence<TKey>
            where TLightOccurrence : ILightCandidateOccurrence<TKey>
            where TKey : IEquatable<TKey>
        {
            private TEXData.OccurrencesStorageManager<TStoredOccurrence, TLightOccurrence, TKey> physicalStorage;

            // The candidate occurrences to be persisted on disk. Dictionary is
            // not too efficient w.r.t processor cycles, but we can't use
            // CandidateOccurrence as keys because it stores its data.
            private Dictionary<TKey, long> entries = new Dictionary<TKey, long>();

            // corresponds occurrence positions in the temp file to those copied to the final file
            private Dictionary<long, long> filePositionToPositionMapper = new Dictionary<long, long>();

            public OccurrencesContainer(TEXData.OccurrencesStorageManager<TStoredOccurrence, TLightOccurrence, TKey> physicalStorage)
            {
                if (physicalStorage == null) throw new ArgumentNullException("physicalStorage");

                this.physicalStorage = physicalStorage;
            }

            /// <summary>
            /// Add an occurrence, so that it goes on the file only once.
            /// </summary>
            /// <returns>The offset data in the TEX storage during the current build; the offset of the previously written identical occurrence if there is one</returns>
            public long Add(TStoredOccurrence occurrence)
            {
                long idxGlobal;
                // An identical key returns the earlier offset, so the same segment or hit is never
                // written twice in one build.
                if (!this.entries.TryGetValue(occurrence.Key, out idxGlobal))
                {
                    idxGlobal = physicalStorage.Write(occurrence);
                    this.entries.Add(occurrence.Key, idxGlobal);
                }

                return idxGlobal;
            }

            /// <summary>
            /// Copy the occurrence to the final storage as a light occurrence, except if it's been copied already
            /// </summary>
            /// <param name="oldOccurrencePositions">Positions of the occurrences in the temporary storage</param>
            /// <param name="finalStorage">The final storage</param>
            /// <returns>Positions of the occurrences in the final storage</returns>
            internal List<long> CopyToFinalStorage(List<long> oldOccurrencePositions, TEXData.OccurrencesStorageManager<TStoredOccurrence, TLightOccurrence, TKey> finalStorage)
            {
                var result = new List<long>();
                foreach (long oldStart in oldOccurrencePositions)
                {
                    long newStart;
                    // An occurrence shared by several candidates is copied once; later candidates
                    // get the offset of that first copy.
                    if (this.filePositionToPositionMapper.TryGetValue(oldStart, out newStart))
                    {
                        result.Add(newStart);
                    }
                    else
                    {
                        newStart = this.physicalStorage.CopyTo(oldStart, finalStorage);
                        result.Add(newStart);
                        this.filePositionToPositionMapper.Add(oldStart, newStart);
                    }
                }
                return result;
            }
        }
    }
}
