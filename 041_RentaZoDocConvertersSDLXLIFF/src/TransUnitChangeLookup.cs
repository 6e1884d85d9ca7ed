/*
 * Decides whether a trans unit differs from the state stored for it in the info package. It
 * re-hashes the target text with its comments, and separately the metadata, then compares each
 * hash with the stored one. The constructor fetches the stored TransUnitInfo for the id and file
 * tag index when one exists. LookForChanges must run before TransUnitChanged or
 * KeepOriginAttribute are read, because both only read the flags it sets. Before hashing, the
 * target is rebuilt segment by segment through GetSubTextWithNoEndingStrTag, using per-segment
 * whitespace counts.
 */
using System;
using System.Collections.Generic;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class TransUnitChangeLookup
    {
        /// <summary>
        /// Set when there is no target text or no stored info to compare against; it makes
        /// TransUnitChanged true regardless of the other flags.
        /// </summary>
        private bool noDataStored = false;
        private bool targetAndCommentChanged = false;
        private bool metaChanged = false;

        public TransUnitInfo OrigTuInfo;

        /// <summary>
        /// True if any of the three flags is set; before LookForChanges runs, all three are false,
        /// so no change is reported.
        /// </summary>
        public bool TransUnitChanged
        {
            get
            {
                return
                    this.noDataStored ||
                    this.targetAndCommentChanged ||
                    this.metaChanged;
            }
        }

        /// <summary>
        /// Returns true only when the metadata changed, target and comments did not, and the stored
        /// origin attribute for mId is exactly "mt". For example, metaChanged true,
        /// targetAndCommentChanged false and OriginAttributeList[mId] == "mt" gives true, while any
        /// other value or a missing key gives false.
        /// </summary>
        public bool KeepOriginAttribute(string mId)
        {
            if (this.targetAndCommentChanged || (!this.metaChanged))
            {
                return false;
            }
            else
            {
                if ((this.OrigTuInfo != null) && (this.OrigTuInfo.OriginAttributeList.Count > 0) && this.OrigTuInfo.OriginAttributeList.ContainsKey(mId))
                {
                    if (this.OrigTuInfo.OriginAttributeList[mId] == "mt")
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Leaves OrigTuInfo null when the id is not stored under this file tag index, which
        /// LookForChanges then treats as no stored data.
        /// </summary>
        public TransUnitChangeLookup(FileInfoList fileInfoList, string transUnitId, int fileTagIndex)
        {
            if (fileInfoList.TransUnitInfoListContainsKey(transUnitId, fileTagIndex))
            {
                this.OrigTuInfo = fileInfoList.GetTransUnitInfoListEntry(transUnitId, fileTagIndex);
            }
        }

        /// <summary>
        /// Unless OrigTuInfo is assigned afterwards, LookForChanges on such an instance always sets
        /// noDataStored.
        /// </summary>
        public TransUnitChangeLookup() { }


        public void LookForChanges(Dictionary<int, List<int>> wsCountBeforeProcessing, SectionText targetBeforeProcessing, List<SectionMeta> sectionMetaList, List<int> targetSegEndpointsBeforeProcessing)
        {
            if ((targetBeforeProcessing == null) || (OrigTuInfo == null))
            {
                this.noDataStored = true;
                return;
            }

            // A missing stored target hash counts as a change, whereas a missing meta hash below
            // leaves metaChanged false.
            if (OrigTuInfo.TargetAndCommentHash.HasValue)
            {
                int targetAndCommentHash = TransUnitInfo.GetTargetAndCommentHash(this.getValueWithoutWhiteSpaces(targetBeforeProcessing, wsCountBeforeProcessing, targetSegEndpointsBeforeProcessing), sectionMetaList);
                if (!targetAndCommentHash.Equals(OrigTuInfo.TargetAndCommentHash.Value))
                {
                    this.targetAndCommentChanged = true;
                }
            }
            else
            {
                this.targetAndCommentChanged = true;
            }

            if (OrigTuInfo.MetaHash.HasValue)
            {
                int metaHash = TransUnitInfo.GetMetaHash(sectionMetaList);
                if (!metaHash.Equals(OrigTuInfo.MetaHash.Value))
                {
                    this.metaChanged = true;
                }
            }
        }

        /// <summary>
        /// endPoints holds cumulative end offsets: each segment runs from the previous end point (0
        /// for the first) to its own. wsCountBeforeProcessing is indexed by segment number, and
        /// entries [0] and [1] are passed as the two whitespace counts. For endPoints {5, 5, 12},
        /// the segments are 0–5 and 5–12; the empty 5–5 entry is skipped, and the third segment
        /// reads wsCountBeforeProcessing[2].
        /// </summary>
        private SectionText getValueWithoutWhiteSpaces(SectionText origText, Dictionary<int, List<int>> wsCountBeforeProcessing, List<int> endPoints)
        {
            SectionText res = new SectionText();
            for (int i = 0; i < endPoints.Count; i++)
            {
                int startPoint = (i == 0) ? 0 : endPoints[i - 1];
                int endPoint = endPoints[i];
                if (startPoint != endPoint)
                {
                    SectionText currentSeg = origText.GetSubTextWithNoEndingStrTag(startPoint, endPoint, wsCountBeforeProcessing[i][0], wsCountBeforeProcessing[i][1]);
                    // Taken before appending, so the segment's insertions and deletions are
                    // attached at the offset where this segment starts in res.
                    int countBeforeMove = res.Length;
                    foreach (var ch in currentSeg.Chars)
                    {
                        res.Chars.Add(ch);
                    }
                    // A structural tag in the segment's last position is appended again, with its
                    // bold, italic, subscript, superscript and underline flags.
                    if ((endPoint > 0) && (origText.Chars[endPoint - 1].IsStructuralTag))
                    {
                        res.AppendStructuralTag(
                            origText.Chars[endPoint - 1].FmtBold,
                            origText.Chars[endPoint - 1].FmtItalic,
                            origText.Chars[endPoint - 1].FmtSub,
                            origText.Chars[endPoint - 1].FmtSuper,
                            origText.Chars[endPoint - 1].FmtUnderline);
                    }

                    res.AddChangeTrackDataForSegment(currentSeg.Insertions, currentSeg.Deletions, countBeforeMove);
                }
            }

            return res;
        }
    }
}
