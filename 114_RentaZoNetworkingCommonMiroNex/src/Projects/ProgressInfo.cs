/*
 * Groups three ProjectProgress records, for words, characters and segments, into one serializable
 * progress object. The long constructor takes fifteen integers and regroups them by unit, building
 * one ProjectProgress per unit from five stage counts.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ProgressInfo
    {
        [DataMember]
        public ProjectProgress Words { get; set; }
        [DataMember]
        public ProjectProgress Characters { get; set; }
        /// <summary>
        /// Segments in the product's own definition. Actually this is a full translation memory match (translatable part)
        /// </summary>
        [DataMember]
        public ProjectProgress Segments { get; set; }

        /// <summary>
        /// Leaves Words, Characters and Segments null, so readers of an object built this way must
        /// check them before dereferencing.
        /// </summary>
        public ProgressInfo() { }

        /// <summary>
        /// Arguments are ordered by stage. Each stage (all, translator confirmed, reviewer 1,
        /// reviewer 2, locked) passes segments, then words, then characters. Swapping two adjacent
        /// ints still compiles but files a count under the wrong unit.
        /// </summary>
        public ProgressInfo(int segmentsAll, int wordsAll, int charsAll,
            int segmentsTranslatorConfirmed, int wordsTranslatorConfirmed, int charsTranslatorConfirmed,
            int segmentsReviewer1Confirmed, int wordsReviewer1Confirmed, int charsReviewer1Confirmed,
            int segmentsReviewer2Confirmed, int wordsReviewer2Confirmed, int charsReviewer2Confirmed,
            int segmentsLocked, int wordsLocked, int charsLocked)
        {
            // Takes the second value of each stage triple.
            Words = new ProjectProgress
            {
                All = wordsAll,
                TranslatorConfirmed = wordsTranslatorConfirmed,
                Reviewer1Confirmed = wordsReviewer1Confirmed,
                Reviewer2Confirmed = wordsReviewer2Confirmed,
                Locked = wordsLocked
            };

            // Takes the third value of each stage triple.
            Characters = new ProjectProgress
            {
                All = charsAll,
                TranslatorConfirmed = charsTranslatorConfirmed,
                Reviewer1Confirmed = charsReviewer1Confirmed,
                Reviewer2Confirmed = charsReviewer2Confirmed,
                Locked = charsLocked
            };

            // Built last, but from the first value of each stage triple.
            Segments = new ProjectProgress
            {
                All = segmentsAll,
                TranslatorConfirmed = segmentsTranslatorConfirmed,
                Reviewer1Confirmed = segmentsReviewer1Confirmed,
                Reviewer2Confirmed = segmentsReviewer2Confirmed,
                Locked = segmentsLocked
            };
        }
    }
}
