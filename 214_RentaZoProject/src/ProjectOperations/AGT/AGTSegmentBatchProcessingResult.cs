using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;

namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Contains a segment with context items (TextTranslations, Corpus hits and Terminology hits) to be
    /// translated in the AGT process.
    /// </summary>
    public class AGTSegmentBatchProcessingResultItem
    {
        /// <summary>
        /// Fuzzy hits for the source text item.
        /// </summary>
        public TMHit[] TMHits { get; set; }

        /// <summary>
        /// Corpus hits for the source text item
        /// </summary>
        public CorpusHit[] CorpusHits { get; set; }

        /// <summary>
        /// Terminology hits for the source text item.
        /// </summary>
        public TBHit[] TBHits { get; set; }

        /// <summary>
        /// The source text item.
        /// </summary>
        public Segment SourceSegment { get; set; }

        /// <summary>
        /// Segment row index in the main document.
        /// </summary>
        public int RowIndex { get; set; }
    }

    /// <summary>
    /// A batch of AGT processing results for a single target language.
    /// </summary>
    public class AGTSegmentBatchProcessingResult : List<AGTSegmentBatchProcessingResultItem>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="AGTSegmentBatchProcessingResult"/>.
        /// </summary>
        /// <param name="targetLanguageCode">Target language code.</param>
        /// <param name="capacity">Batch capacity.</param>
        public AGTSegmentBatchProcessingResult(string targetLanguageCode, int capacity)
            : base(capacity)
        {
            // Capacity only presizes the list; more items may still be added.
            TargetLanguageCode = targetLanguageCode;
        }

        /// <summary>
        /// Gets the target language code.
        /// </summary>
        public string TargetLanguageCode { get; }
    }
}
