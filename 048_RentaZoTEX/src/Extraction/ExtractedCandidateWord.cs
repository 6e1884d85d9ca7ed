namespace RentaZo.TEX.Extraction
{
    /// <summary>
    /// One word of a run that TermExtractionController collects from a segment: its surface form,
    /// its normalised (lower-case) form and its place in the segment's plain text (written from
    /// its caller, TermExtractionController).
    /// </summary>
    internal class ExtractedCandidateWord
    {
        public ExtractedCandidateWord(string surfaceStr, string normalizedStr, int start, int length)
        {
            SurfaceStr = surfaceStr;
            NormalizedStr = normalizedStr;
            Start = start;
            Length = length;
        }

        /// <summary>The word as it stands in the segment.</summary>
        public string SurfaceStr { get; }

        /// <summary>The word in lower case, as stopwords and the prefix tree match it.</summary>
        public string NormalizedStr { get; }

        /// <summary>Where the word starts in the segment's plain text.</summary>
        public int Start { get; }

        /// <summary>The word's length in the segment's plain text.</summary>
        public int Length { get; }
    }
}
