/*
 * Holds one row of a reviewer change report: segment, word and char counters for one editor on one
 * document, or a summary row marked TOTAL. The change percentages are derived from the counters on
 * each read. Add sums another row's counters into this one, and Clone copies the row so that
 * merging can change the copy instead of the original.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class ReviewerChangeReportItem
    {
        /// <summary>
        /// Value to show in the UI for rows containing summation informations about the specific column or group.
        /// </summary>
        public const string TOTAL = "_total_";

        /// <remarks>This should be serialized too.</remarks>
        internal const string AGGREGATEDTARGETLANGUAGES = "AggregatedTargetLanguages"; //This is a non localized value, key used for the value. 
        /// <summary>
        /// Initialised on every construction, including rows made by Clone and summary rows, since
        /// Clone does not copy it.
        /// </summary>
        public readonly string LocalizedAssignedTargetLanguages = RentaZoResourceManager.Instance.GetTrickyString("AggregatedTargetLanguages", null);

        /// <remarks>This should be serialized too.</remarks>
        public bool HasAggregatedLanguageValues = false;

        /// <remarks>This should be serialized too.</remarks>
        public ReportDocumentMetaInfo DocumentInfo;
        /// <summary>
        /// Holds a user name, TOTAL, or an empty string for rows built by ByDocument.
        /// </summary>
        public string EditorName;

        public int EditedSegments;
        public int IntactSegments;

        /// <summary>
        /// Charcount-related word amount.
        /// </summary>
        public float EditedWords;
        public float InsertedWords;
        public float DeletedWords;

        public float InsertedChars;
        public float DeletedChars;

        /// <remarks>This should be serialized too.</remarks>
        public int NumOfAllSegments;
        /// <summary>
        /// Charcount-related word amount.
        /// </summary>
        public float NumOfAllWords;
        public float NumOfAllChars;

        /// <summary>
        /// Returns a fraction rather than a percent, and 0 when there are no segments. For example,
        /// 3 edited of 12 gives 0.25.
        /// </summary>
        public float ChangedSegmentPercent
        {
            get
            {
                if (NumOfAllSegments == 0)
                    return 0.0f;
                return (float)EditedSegments / (float)NumOfAllSegments;
            }
        }
        /// <summary>
        /// Still charcount-based.
        /// </summary>
        public float ChangedWordPercent
        {
            get
            {
                if (NumOfAllWords == 0.0f)
                    return 0.0f;
                // Inserted and deleted words count alongside edited ones, so 2 edited, 1 inserted
                // and 1 deleted out of 20 words give 0.2.
                return ((EditedWords + InsertedWords + DeletedWords) / NumOfAllWords);
            }
        }

        public float ChangedCharPercent
        {
            get
            {
                if (NumOfAllChars == 0.0f)
                    return 0.0f;
                // Uses only inserted and deleted chars, so 5 plus 5 over 200 chars gives 0.05.
                return ((InsertedChars + DeletedChars) / NumOfAllChars);
            }
        }

        public ReviewerChangeReportItem()
        { }

        /// <summary>
        /// Only the counters are summed. DocumentInfo, EditorName and HasAggregatedLanguageValues
        /// of this row stay as they are.
        /// </summary>
        internal void Add(ReviewerChangeReportItem other)
        {
            EditedSegments += other.EditedSegments;
            IntactSegments += other.IntactSegments;
            InsertedWords += other.InsertedWords;
            EditedWords += other.EditedWords;
            DeletedWords += other.DeletedWords;
            InsertedChars += other.InsertedChars;
            DeletedChars += other.DeletedChars;
            NumOfAllSegments += other.NumOfAllSegments;
            NumOfAllWords += other.NumOfAllWords;
            NumOfAllChars += other.NumOfAllChars;
        }

        public ReviewerChangeReportItem Clone()
        {
            var clone = new ReviewerChangeReportItem();
            // The DocumentInfo reference is shared between the row and its copy, while every
            // counter is copied by value.
            clone.DocumentInfo = this.DocumentInfo;
            clone.EditorName = this.EditorName;

            clone.EditedSegments = this.EditedSegments;
            clone.IntactSegments = this.IntactSegments;
            clone.EditedWords = this.EditedWords;
            clone.InsertedWords = this.InsertedWords;
            clone.DeletedWords = this.DeletedWords;
            clone.InsertedChars = this.InsertedChars;
            clone.DeletedChars = this.DeletedChars;

            clone.NumOfAllSegments = this.NumOfAllSegments;
            clone.NumOfAllWords = this.NumOfAllWords;
            clone.NumOfAllChars = this.NumOfAllChars;
            clone.HasAggregatedLanguageValues = this.HasAggregatedLanguageValues;

            return clone;
        }
    }
}
