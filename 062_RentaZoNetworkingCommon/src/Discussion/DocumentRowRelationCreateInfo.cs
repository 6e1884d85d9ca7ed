using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A new topic about a document row, with the row's source text.</summary>
    [Serializable]
    public class DocumentRowRelationCreateInfo : PrimaryRelationCreateInfo
    {
        public DocumentRowRelationCreateInfo(DocumentRowReference reference, string sourceSegment)
        {
            Reference = reference;
            SourceSegment = sourceSegment;
        }

        public DocumentRowReference Reference { get; set; }
        public string SourceSegment { get; set; }
    }
}
