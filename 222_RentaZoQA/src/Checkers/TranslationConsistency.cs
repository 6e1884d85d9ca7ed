/*
 * Finds segments whose text repeats across the batch but whose counterpart text differs, and warns
 * with the differing counterparts listed. In the collection phase, the source and/or target
 * segments, chosen by the configured direction, are filed under a hash of their lower-cased plain
 * text. Each entry records the document index, row index and target language code, and the batch
 * info keeps one dictionary per direction. In the processing phase, each unit's segment looks up
 * its hash list and confirms real matches with a SegmentEqualityComparer. It then compares the
 * counterparts using a second comparer set to the other side's language. Source-to-target uses
 * problem code 100 and target-to-source uses 0x65, and units with an empty target are skipped.
 */
namespace RentaZo.QA.Checkers
{
    using Bridarix.Utils;
    using RentaZo.CoreStructures;
    using RentaZo.QA;
    using RentaZo.QA.Checkers;
    using RentaZo.TranslationEnvironment;
    using RentaZo.TranslationEnvironment.Common;
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal class TranslationConsistency : QATwoPhaseCheckerBase<TranslationConsistency.TranslationConsistencyBatchInfo>
    {
        public TranslationConsistency(ProblemNameRegistry reg)
        {
            reg.Add(100, QADefaultSeverity.Warning_CanChange);
            reg.Add(0x65, QADefaultSeverity.Warning_CanChange);
        }

        /// <summary>
        /// Hashing lower-cased plain text files case variants, and texts that differ only in
        /// formatting, under one key. Hash collisions can also share a key, which is why entries
        /// are rechecked with a comparer later.
        /// </summary>
        private static int GetSegmentHash(Segment seg) => 
            StringHasher.GetHash(seg.FinalView.PlainText.ToLowerInvariant());

        protected override TranslationConsistencyBatchInfo InitBatchInfo() => 
            new TranslationConsistencyBatchInfo();

        public override bool Enabled(QAConfigurations qaConfig) => 
            qaConfig.CheckForConsistentTranslation;

        protected override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr, TranslationConsistencyBatchInfo batchInfo)
        {
            QAConfigurations qaConfig = ie.Config;
            Segment source = unit.Source;
            Segment target = unit.Target;
            if (qaConfig.CheckForConsistentTranslation && !target.FinalView.IsEmptyText)
            {
                CheckDirection direction = qaConfig.CheckForConsistentTranslationDirection;
                if ((direction == CheckDirection.SourceToTarget) || (direction == CheckDirection.Bidirectional))
                {
                    // Here source repeats are checked against their targets. In the call below the
                    // roles swap, and target repeats are checked against their sources.
                    this.DoProcessSegment(source, target, batchInfo.SourceRepetitions, true, 100, ewr, ie, unit.RowId, qaConfig);
                }
                if ((direction == CheckDirection.TargetToSource) || (direction == CheckDirection.Bidirectional))
                {
                    this.DoProcessSegment(target, source, batchInfo.TargetRepetitions, false, 0x65, ewr, ie, unit.RowId, qaConfig);
                }
            }
        }

        private void DoProcessSegment(Segment segmentHasIdenticals, Segment segmentShouldBeLikeOthers, Dictionary<int, List<SegmentIndex>> repetitionHashmap, bool sourceToTarget, int warningCode, ErrorWarningRecorder ewr, QAEnvironment env, Guid segmentShouldBelikeOthersGuid, QAConfigurations qaConfig)
        {
            bool useFormatting = qaConfig.CheckForConsistentTranslationWithFormatting;
            bool isCaseSensitive = qaConfig.CheckForConsistentTranslationCaseSensitive;
            bool isConsistent = true;
            // Assumes the collection phase filed this segment's hash for the same direction; a
            // missing key makes the indexer throw KeyNotFoundException. A list of one holds only
            // this segment, which is why at least two entries are required.
            List<SegmentIndex> repetitions = repetitionHashmap[GetSegmentHash(segmentHasIdenticals)];
            if (repetitions.Count >= 2)
            {
                StringBuilder inconsistentTranslations = new StringBuilder();
                List<Segment> inconsistentSegments = new List<Segment>();
                // The first comparer decides whether two repeats really match, using the repeated
                // side's language. LanguageCode is then set to the other side's language and a
                // second comparer is built for the counterparts. Case sensitivity and formatting
                // follow the configuration, and the inline-tag setting is tied to the formatting
                // setting.
                SegmentEqualityComparerOptions segmentEqualityComparerOptions = new SegmentEqualityComparerOptions {
                    CompareOnlyFinalView = true,
                    IsCaseSensitive = isCaseSensitive,
                    WithFormatting = useFormatting,
                    WithITags = useFormatting,
                    LanguageCode = sourceToTarget ? env.LanguagePair.Source.LangCode : env.LanguagePair.Target.LangCode
                };
                SegmentEqualityComparerOptions comparerOptions = segmentEqualityComparerOptions;
                SegmentEqualityComparer equalityComparer = new SegmentEqualityComparer(comparerOptions);
                comparerOptions.LanguageCode = sourceToTarget ? env.LanguagePair.Target.LangCode : env.LanguagePair.Source.LangCode;
                SegmentEqualityComparer suspiciousEqualityComparer = new SegmentEqualityComparer(comparerOptions);
                for (int i = 0; i < repetitions.Count; i++)
                {
                    // Entries recorded under a different target language code are ignored.
                    if (env.LanguagePair.Target.LangCode == repetitions[i].targetLang)
                    {
                        Segment segmentHasIdenticals2 = env.BatchCheckController.GetSegmentByIndexes(repetitions[i].documentIndex, repetitions[i].segmentIndex, sourceToTarget);
                        // ReferenceEquals skips the segment itself, which is also in the list.
                        if (!ReferenceEquals(segmentHasIdenticals, segmentHasIdenticals2) && equalityComparer.Equals(segmentHasIdenticals, segmentHasIdenticals2))
                        {
                            Segment segmentShouldBeLikeOthers2 = env.BatchCheckController.GetSegmentByIndexes(repetitions[i].documentIndex, repetitions[i].segmentIndex, !sourceToTarget);
                            // A counterpart that is empty on either side is never reported as
                            // inconsistent.
                            if (!segmentShouldBeLikeOthers.FinalView.IsEmptyText && (!segmentShouldBeLikeOthers2.FinalView.IsEmptyText && !suspiciousEqualityComparer.Equals(segmentShouldBeLikeOthers, segmentShouldBeLikeOthers2)))
                            {
                                // comparerOptions.LanguageCode now holds the counterparts'
                                // language. When it is "gre" and CompareGreek finds the two equal
                                // after upper-casing, the pair is not counted.
                                if ((comparerOptions.LanguageCode == "gre") && CompareGreek(segmentShouldBeLikeOthers, segmentShouldBeLikeOthers2, suspiciousEqualityComparer))
                                {
                                    continue;
                                }
                                isConsistent = false;
                                bool alreadyAdded = false;
                                // Each counterpart text is listed only once. A later counterpart
                                // that equals a kept one, by Equals or by the counterpart
                                // comparer, is not appended again, but it still marks the segment
                                // inconsistent.
                                foreach (Segment alreadyAddedSegment in inconsistentSegments)
                                {
                                    if (Equals(alreadyAddedSegment, segmentShouldBeLikeOthers2) || suspiciousEqualityComparer.Equals(alreadyAddedSegment, segmentShouldBeLikeOthers2))
                                    {
                                        alreadyAdded = true;
                                    }
                                }
                                if (!alreadyAdded)
                                {
                                    inconsistentSegments.Add(segmentShouldBeLikeOthers2);
                                    if (inconsistentTranslations.Length != 0)
                                    {
                                        inconsistentTranslations.AppendLine();
                                    }
                                    inconsistentTranslations.Append(segmentShouldBeLikeOthers2.FinalView.TextWithTags());
                                }
                            }
                        }
                    }
                }
                if (!isConsistent)
                {
                    // A repeated text longer than 20 characters is cut to its first 20 plus "...".
                    // For example, a 25-character text shows its first 20, while a text of exactly
                    // 20 stays whole.
                    string sourceText = (segmentHasIdenticals.FinalView.PlainText.Length > 20) ? (segmentHasIdenticals.FinalView.PlainText.Substring(0, 20) + "...") : segmentHasIdenticals.FinalView.PlainText;
                    string[] args = new string[] { inconsistentTranslations.ToString(), sourceText };
                    // Gives one warning per segment and direction, listing each differing
                    // counterpart on its own line.
                    ewr.AddWithLongText(warningCode, 2, args, true, CharIndex.Invalid, 0, 0, false, null, true);
                }
            }
        }

        protected override void CollectBatchInformation(Segment sourceSeg, Segment targetSeg, Guid rowId, Guid documentId, QAEnvironment ie, TranslationConsistencyBatchInfo batchInfo)
        {
            QAConfigurations qaConfig = ie.Config;
            if (qaConfig.CheckForConsistentTranslation)
            {
                CheckDirection direction = qaConfig.CheckForConsistentTranslationDirection;
                if ((direction == CheckDirection.SourceToTarget) || (direction == CheckDirection.Bidirectional))
                {
                    this.DoCheckSegmentRepetition(sourceSeg, rowId, documentId, batchInfo.SourceRepetitions, ie);
                }
                if ((direction == CheckDirection.TargetToSource) || (direction == CheckDirection.Bidirectional))
                {
                    this.DoCheckSegmentRepetition(targetSeg, rowId, documentId, batchInfo.TargetRepetitions, ie);
                }
            }
        }

        private void DoCheckSegmentRepetition(Segment segm, Guid rowID, Guid docId, Dictionary<int, List<SegmentIndex>> repetitionHashmap, QAEnvironment env)
        {
            // Every segment is filed, including the first occurrence, so a text seen twice has a
            // list of two.
            int segmentHash = GetSegmentHash(segm);
            short docIndex;
            int rowIndex;
            env.BatchCheckController.GetSegmentIndexes(rowID, docId, out docIndex, out rowIndex);
            if (repetitionHashmap.ContainsKey(segmentHash))
            {
                // The stored language is the environment's current target language, which
                // DoProcessSegment later compares against the same value.
                repetitionHashmap[segmentHash].Add(new SegmentIndex(docIndex, rowIndex, env.LanguagePair.Target.LangCode));
            }
            else
            {
                repetitionHashmap.Add(segmentHash, new List<SegmentIndex> { new SegmentIndex(docIndex, rowIndex, env.LanguagePair.Target.LangCode) });
            }
        }

        /// <summary>
        /// Converts both segments' plain text to all upper case with CaseTransformer, rebuilds each
        /// segment over its full length with the new text, and compares the rebuilt pair with the
        /// given comparer.
        /// </summary>
        private bool CompareGreek(Segment s1, Segment s2, SegmentEqualityComparer comparer)
        {
            string s1ChangedCapitalTastonos = CaseTransformer.ChangeToAllUpper(s1.FinalPlainText);
            string s2ChangedCapitalTastonos = CaseTransformer.ChangeToAllUpper(s2.FinalPlainText);
            Segment newS1 = SegmentBuilder.ReplaceSubstring(s1, s1ChangedCapitalTastonos, CharRange.CreateFromStartLength(new CharIndex(0), s1ChangedCapitalTastonos.Length), false, true, out bool _, false, null);
            return comparer.Equals(newS1, SegmentBuilder.ReplaceSubstring(s2, s2ChangedCapitalTastonos, CharRange.CreateFromStartLength(new CharIndex(0), s2ChangedCapitalTastonos.Length), false, true, out bool _, false, null));
        }

        internal class TranslationConsistencyBatchInfo : QACheckerBatchInfoBase
        {
            public Dictionary<int, List<TranslationConsistency.SegmentIndex>> SourceRepetitions { get; } = new Dictionary<int, List<TranslationConsistency.SegmentIndex>>();

            public Dictionary<int, List<TranslationConsistency.SegmentIndex>> TargetRepetitions { get; } = new Dictionary<int, List<TranslationConsistency.SegmentIndex>>();
        }

        /// <summary>
        /// Locates a segment by document index and row index, the pair GetSegmentByIndexes takes,
        /// together with the target language code that was current when it was recorded.
        /// </summary>
        internal struct SegmentIndex
        {
            public short documentIndex;
            public int segmentIndex;
            public string targetLang;
            public SegmentIndex(short docIndex, int segmentIndex, string langCode)
            {
                this.documentIndex = docIndex;
                this.segmentIndex = segmentIndex;
                this.targetLang = langCode;
            }
        }
    }
}
