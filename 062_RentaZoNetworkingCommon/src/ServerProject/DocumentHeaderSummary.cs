/*
 * Summary of one document: id, display name, target language, and segment and weighted counts, all
 * set by the constructor yet writable afterwards. Unlike the surrounding types it is not marked
 * Serializable.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    public class DocumentHeaderSummary
    {
        public DocumentHeaderSummary(Guid documentId, string displayName, string targetLanguage, SegmentCounts segmentCounts, WeightedCounts weightedCounts)
        {
            DocumentId = documentId;
            DisplayName = displayName;
            TargetLanguage = targetLanguage;
            SegmentCounts = segmentCounts;
            WeightedCounts = weightedCounts;
        }

        public Guid DocumentId { get; set; }
        public string DisplayName { get; set; }
        public string TargetLanguage { get; set; }
        public SegmentCounts SegmentCounts { get; set; }
        public WeightedCounts WeightedCounts { get; set; }
    }
}
