using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Common;

using RentaZo.Translation;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
    /// <summary>
    /// Class detects all repetitions in a scope and returns the data in a <see cref="RepetitionTable"/>.
    /// </summary>
    public class RepetitionDetection
    {
        private bool disableCrossFileRepetition;
        private IScopeManager scopeManager;
        private readonly IProgressContext progress;
        /// <summary>
        /// The comparer decides which source segments count as equal; its hash code is used to
        /// bucket segments, and its Equals check settles collisions.
        /// </summary>
        private readonly IEqualityComparer<Segment> segmentComparer = SegmentEqualityComparerFactory.RepetitionDetection;

        /// <summary>
        /// Gets the detected RepetitionTable.
        /// </summary>
        public RepetitionTable RepetitionTable { get; private set; }

        /// <summary>
        /// Creates a new instance of the RepetitionDetection class.
        /// </summary>
        /// <param name="scopeManager">The scope manager which defines the segments for which repetitions will be detected.</param>
        /// <param name="progressListener">IProgressListener interface for progress reporting</param>
        /// <param name="disableCrossFileRepetition">Disable repetition detection on cross-file level. Segments repetited across files will be counted as not repetited segments.</param>
        public RepetitionDetection(IScopeManager scopeManager, IProgressContext progressListener = null, bool disableCrossFileRepetition = false)
        {
            this.disableCrossFileRepetition = disableCrossFileRepetition;
            this.scopeManager = scopeManager;
            RepetitionTable = new RepetitionTable();

            progress = progressListener;
        }

        /// <summary>
        /// Records where a segment occurs; the first entry of each group is the representative it
        /// is compared against.
        /// </summary>
        private struct SegmentIndex
        {
            public readonly Guid DocumentGuid;
            public readonly Guid RowGuid;
            public readonly Segment SourceSegment;
            public SegmentIndex(Guid documentGuid, Guid rowGuid, Segment sourceSeg)
            {
                DocumentGuid = documentGuid;
                RowGuid = rowGuid;
                this.SourceSegment = sourceSeg;
            }
        }

        /// <summary>
        /// Starts repetition detection. Data must be acquired via the RepetitionTable property.
        /// </summary>
        public RepetitionTable Execute()
        {
            if (progress != null)
            {
                progress.MaxProgress = scopeManager.NumberOfSegmentsInScope;
                progress.CurrentProgress = 0;
            }

            // With cross-file repetition disabled, the lookup table is reset each time the
            // document id changes, so repetitions count only within a run of rows from the same
            // document. This relies on the scope listing each document's rows together.
            Guid lastDocumentGuid = Guid.Empty;
            foreach (IScopeItem scopeItem in scopeManager)
            {
                Guid thisDocumentGuid = scopeItem.DocumentInfo.IdentifyingGuid;
                if (disableCrossFileRepetition && thisDocumentGuid != lastDocumentGuid)
                {
                    segmentHashesEx.Clear();
                    lastDocumentGuid = thisDocumentGuid;
                }
                // create dictionary level if not already created
                if (!segmentHashesEx.ContainsKey(scopeItem.DocumentInfo.TargetLangCode))
                {
                    // Groups are kept separately per target language, so identical sources bound
                    // for different languages never count as repetitions.
                    segmentHashesEx.Add(scopeItem.DocumentInfo.TargetLangCode, new System.Collections.Generic.Dictionary<int, List<List<SegmentIndex>>>());
                }

                int hash = segmentComparer.GetHashCode(scopeItem.SourceSegment);
                if (!segmentHashesEx[scopeItem.DocumentInfo.TargetLangCode].ContainsKey(hash))
                {
                    // When a hash is seen for the first time, the row starts a new group and is
                    // marked as a first occurrence.
                    List<SegmentIndex> list = new List<SegmentIndex>() { new SegmentIndex(scopeItem.DocumentInfo.IdentifyingGuid, scopeItem.RowID, scopeItem.SourceSegment) };

                    // create a new hash group
                    segmentHashesEx[scopeItem.DocumentInfo.TargetLangCode].Add(hash, new System.Collections.Generic.List<List<SegmentIndex>>() { list });

                    // new segment for sure, first occurrence by default
                    RepetitionTable.SetFirstOccurence(scopeItem.DocumentInfo.IdentifyingGuid, scopeItem.DocumentInfo.TargetLangCode, scopeItem.RowID);
                }
                else
                {
                    // yep can be a repetition
                    Segment segmentToCompare = scopeItem.SourceSegment;
                    bool cannotMerge = true;
                    // One hash can hold several groups of unequal segments, so each group's first
                    // segment is checked with Equals.
                    foreach (List<SegmentIndex> l in segmentHashesEx[scopeItem.DocumentInfo.TargetLangCode][hash])
                    {
                        Segment compSeg = l[0].SourceSegment;
                        if (segmentComparer.Equals(segmentToCompare, compSeg))
                        {
                            cannotMerge = false;
                            // first make the list the first item a real "first"
                            RepetitionTable.MakeFirstAndIncrease(l[0].DocumentGuid, l[0].RowGuid);
                            // add the actual to the list and increase count for all as they are now repetitions
                            l.Add(new SegmentIndex(scopeItem.DocumentInfo.IdentifyingGuid, scopeItem.RowID, scopeItem.SourceSegment));
                            // The new row is marked as a repetition, not first, with a count equal
                            // to the group size including itself; for example, the third equal row
                            // gets 3.
                            RepetitionTable.SetAsRepetition(scopeItem.DocumentInfo.IdentifyingGuid, scopeItem.DocumentInfo.TargetLangCode, scopeItem.RowID, false, l.Count);
                            // do not increase the first, and not the actual
                            for (int i = 1; i < l.Count - 1; i++)
                            {
                                // The first and the newest rows were already updated above, so
                                // only the middle members are incremented, keeping every member's
                                // count equal to the group size.
                                RepetitionTable.IncreaseRepCount(l[i].DocumentGuid, l[i].RowGuid);
                            }
                        }
                    }
                    if (cannotMerge)
                    {
                        // can't merge with any of the list!
                        List<SegmentIndex> list = new List<SegmentIndex>() { new SegmentIndex(scopeItem.DocumentInfo.IdentifyingGuid, scopeItem.RowID, scopeItem.SourceSegment) };
                        // add to the same dictionary list
                        segmentHashesEx[scopeItem.DocumentInfo.TargetLangCode][hash].Add(list);

                        // new segment as it turns out for sure, first occurrence by default
                        RepetitionTable.SetFirstOccurence(scopeItem.DocumentInfo.IdentifyingGuid, scopeItem.DocumentInfo.TargetLangCode, scopeItem.RowID);
                    }

                }

                if (progress != null)
                    progress.CurrentProgress++;
            }

            // The table is dropped after one run, so Execute can only be called once per instance;
            // a second call would fail on the null dictionary.
            segmentHashesEx.Clear();
            segmentHashesEx = null;

            return RepetitionTable;
        }

        private Dictionary<string, Dictionary<int, List<List<SegmentIndex>>>> segmentHashesEx = new System.Collections.Generic.Dictionary<string, Dictionary<int, List<List<SegmentIndex>>>>();
        private Dictionary<Guid, string> docGuidsLangCodes = new Dictionary<Guid, string>();
    }
}
