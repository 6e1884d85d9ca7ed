namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// Contains informations about parameters used for AGT run.
    /// </summary>
    public class AGTParams
    {
        /// <summary>
        /// Gets or sets match-rate threshold for the lookup.
        /// </summary>
        public int OverwriteSegmentMatchRateThreshold { get; set; }

        /// <summary>
        /// Gets or sets match-rate threshold for the lookup.
        /// </summary>
        public int FuzzyLookupThreshold { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of context items sent to the service.
        /// </summary>
        public int MaxHitCountToSend { get; set; }

        /// <summary>
        /// Gets or sets how many context items are required to request for translation.
        /// </summary>
        public int MinHitCount { get; set; }

        /// <summary>
        /// Gets or sets whether shorter terminology results of a segment to find should be omitted or not.
        /// </summary>
        public bool OmitShorterTBHits { get; set; }

        /// <summary>
        /// Gets or sets if the requested translation should address formal
        /// or informal person.
        /// </summary>
        public AGTFormalityParameter Formality { get; set; }
    }
}
