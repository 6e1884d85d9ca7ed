/*
 * Groups document progress into three DocumentProgress records, one each for words, characters and
 * segments. It can be built from fifteen separate counts or from a server SegmentCounts. In both
 * cases each record gets the total, the three role confirmation counts and the locked count for
 * its unit.
 */
using RentaZo.CoreStructures;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class DocumentProgressInfo
    {
        [DataMember]
        public readonly DocumentProgress Words;

        [DataMember]
        public readonly DocumentProgress Characters;

        [DataMember]
        public readonly DocumentProgress Segments;

        /// <summary>
        /// The parameters are grouped by state, and within each group they run segments, words,
        /// characters, while the fields are grouped by unit. For example, the fourth argument is
        /// the segments confirmed by the translator and lands in Segments.TranslatorConfirmed.
        /// Swapping two adjacent int arguments still compiles.
        /// </summary>
        public DocumentProgressInfo(int segmentsAll, int wordsAll, int charsAll,
            int segmentsTranslatorConfirmed, int wordsTranslatorConfirmed, int charsTranslatorConfirmed,
            int segmentsReviewer1Confirmed, int wordsReviewer1Confirmed, int charsReviewer1Confirmed,
            int segmentsReviewer2Confirmed, int wordsReviewer2Confirmed, int charsReviewer2Confirmed,
            int segmentsLocked, int wordsLocked, int charsLocked)
        {
            // Nothing ties the parts to the total; every value is copied as given.
            Words =
                new DocumentProgress()
                {
                    All = wordsAll,
                    TranslatorConfirmed = wordsTranslatorConfirmed,
                    Reviewer1Confirmed = wordsReviewer1Confirmed,
                    Reviewer2Confirmed = wordsReviewer2Confirmed,
                    Locked = wordsLocked,
                };
            Characters =
                new DocumentProgress()
                {
                    All = charsAll,
                    TranslatorConfirmed = charsTranslatorConfirmed,
                    Reviewer1Confirmed = charsReviewer1Confirmed,
                    Reviewer2Confirmed = charsReviewer2Confirmed,
                    Locked = charsLocked,
                };
            Segments =
                new DocumentProgress()
                {
                    All = segmentsAll,
                    TranslatorConfirmed = segmentsTranslatorConfirmed,
                    Reviewer1Confirmed = segmentsReviewer1Confirmed,
                    Reviewer2Confirmed = segmentsReviewer2Confirmed,
                    Locked = segmentsLocked,
                };
        }

        /// <summary>
        /// SegmentCounts uses other names for the same states. Its Confirmed counts become
        /// TranslatorConfirmed and its Proofread counts become Reviewer2Confirmed, while
        /// Reviewer1Confirmed and Locked keep their names.
        /// </summary>
        public DocumentProgressInfo(SegmentCounts segmentCounts)
        {
            Words =
                new DocumentProgress()
                {
                    All = segmentCounts.WordsAll,
                    TranslatorConfirmed = segmentCounts.WordsConfirmed,
                    Reviewer1Confirmed = segmentCounts.WordsReviewer1Confirmed,
                    Reviewer2Confirmed = segmentCounts.WordsProofread,
                    Locked = segmentCounts.WordsLocked,
                };
            Characters =
                new DocumentProgress()
                {
                    All = segmentCounts.CharsAll,
                    TranslatorConfirmed = segmentCounts.CharsConfirmed,
                    Reviewer1Confirmed = segmentCounts.CharsReviewer1Confirmed,
                    Reviewer2Confirmed = segmentCounts.CharsProofread,
                    Locked = segmentCounts.CharsLocked,
                };
            // The same mapping is repeated for each unit, so a change to one unit's mapping must
            // be made in all three blocks to keep them consistent.
            Segments =
                new DocumentProgress()
                {
                    All = segmentCounts.SegmentsAll,
                    TranslatorConfirmed = segmentCounts.SegmentsConfirmed,
                    Reviewer1Confirmed = segmentCounts.SegmentsReviewer1Confirmed,
                    Reviewer2Confirmed = segmentCounts.SegmentsProofread,
                    Locked = segmentCounts.SegmentsLocked,
                };
        }
    }
}
