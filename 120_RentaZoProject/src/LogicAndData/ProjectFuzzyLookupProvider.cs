/*
 * Returns only 100 percent matches for a batch of segments, drawn from the project translation
 * memories and then from the project corpora. A batch session is opened on both managers at the
 * first call and kept open while the language pair stays the same. A different pair closes and
 * reopens it, and Dispose closes it if one was opened. Each result list merges the TM and corpus
 * hits that fall in the same column of the two hit arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// Provides perfectly matched fuzzy lookup results only.
    /// </summary>
    public class ProjectFuzzyLookupProvider : IProjectFuzzyLookupProvider, IDisposable
    {
        /// <summary>
        /// Together these track whether a session is open on both managers and which pair it was
        /// opened for.
        /// </summary>
        private bool lookupSessionInitialized = false;
        private LanguagePair currentLookupLanguagePair;

        /// <summary>
        /// The first call opens the session, and later calls reuse it until the pair changes.
        /// </summary>
        public List<FuzzyResultExtract>[] BatchLookupExact(BatchLookupItem[] lookupItems, LanguagePair langPair)
        {
            if (!lookupSessionInitialized)
            {
                beginBatchLookupExact(langPair);
                currentLookupLanguagePair = langPair;
                lookupSessionInitialized = true;
            }
            else if (!LanguagePair.Equals(currentLookupLanguagePair, langPair))
            {
                // The old session must be ended on both managers before a session for the new pair
                // is begun.
                endBatchLookupExact();
                beginBatchLookupExact(langPair);
                currentLookupLanguagePair = langPair;
            }

            // Slots whose index is not reached by the TM column count stay null.
            List<FuzzyResultExtract>[] resultExtract = new List<FuzzyResultExtract>[lookupItems.Length];
            // Source TMs
            TMHit[,][] sourceTmHits = ProjectTMManager.Instance.BatchLookup(
                lookupItems.Select(item => new BatchLookupBestItem(item.Segment, item.PrecedingSegment, item.FollowingSegment, item.ContextId)).ToArray(),
                false, false, 100, 0, null, null, langPair, false);

            // All rows of column j are flattened into result list j, in row order.
            for (int contextIdIndex = 0; contextIdIndex < sourceTmHits.GetLength(1); ++contextIdIndex)
            {
                resultExtract[contextIdIndex] = new List<FuzzyResultExtract>();
                for (int segmentIndex = 0; segmentIndex < sourceTmHits.GetLength(0); ++segmentIndex)
                {
                    if (sourceTmHits[segmentIndex, contextIdIndex] != null)
                    {
                        foreach (TMHit hit in sourceTmHits[segmentIndex, contextIdIndex])
                        {
                            resultExtract[contextIdIndex].Add(new FuzzyResultExtract(hit.MatchRate,
                            hit.LastModified, hit.UserName, hit.SourceTMName, hit.TargetSegment));
                        }
                    }
                }
            }

            // Source CorpusView
            Segment[] segments = new Segment[lookupItems.Length];
            // These parallel arrays hold, at index i, the parts of lookup item i that the corpus
            // call takes.
            Segment[] precedingSegments = new Segment[lookupItems.Length];
            Segment[] followingSegments = new Segment[lookupItems.Length];
            string[] contextIds = new string[lookupItems.Length];
            for (int i = 0; i < lookupItems.Length; i++)
            {
                segments[i] = lookupItems[i].Segment;
                precedingSegments[i] = lookupItems[i].PrecedingSegment;
                followingSegments[i] = lookupItems[i].FollowingSegment;
                contextIds[i] = lookupItems[i].ContextId;
            }

            // The corpus hits are appended to lists that the TM loop created, so this relies on
            // the corpus result having no more columns than the TM result.
            CorpusHit[,][] corpusHits = ProjectCorpusManager.Instance.BatchLookupBest(segments, precedingSegments, followingSegments, contextIds,
                new CorpusLookupSettings { LSCOptions = null, SrcLangCode = langPair.Source.LangCode, TrgLangCode = langPair.Target.LangCode, MatchThreshold = 100 });
            for (int j = 0; j < corpusHits.GetLength(1); j++)
            {
                for (int k = 0; k < corpusHits.GetLength(0); k++)
                {
                    if (corpusHits[k, j] != null)
                    {
                        // A null hit gives a null rate, and comparing null with 100 is false, so
                        // null entries are dropped along with rates below 100.
                        foreach (CorpusHit hit in corpusHits[k, j].Where(hit => hit?.MatchRate >= 100))
                        {
                            resultExtract[j].Add(new FuzzyResultExtract(hit.MatchRate, hit.LastModified, hit.UserName, hit.SourceResourceName, hit.TargetSegment));
                        }
                    }
                }
            }

            return resultExtract;
        }

        private void beginBatchLookupExact(LanguagePair langPair)
        {
            // Both managers start with threshold 100, matching the per-call lookups.
            ProjectTMManager.Instance.BeginBatchLookup(100, null, langPair.Source.LangCode, langPair.Target.LangCode, TMBatchLookupReason.ProjectFuzzyLookup, null);
            ProjectCorpusManager.Instance.BeginBatchLookupBest(new CorpusLookupSettings { LSCOptions = null, SrcLangCode = langPair.Source.LangCode, TrgLangCode = langPair.Target.LangCode, MatchThreshold = 100 }, null);
        }

        private void endBatchLookupExact()
        {
            ProjectTMManager.Instance.EndBatchLookup();
            ProjectCorpusManager.Instance.EndBatchLookupBest();
        }

        public void Dispose()
        {
            // Ends the session only if one was begun.
            if (lookupSessionInitialized)
            {
                endBatchLookupExact();
            }
        }
    }
}
