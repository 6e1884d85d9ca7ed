using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A new topic about a document.</summary>
    [Serializable]
    public class DocumentRelationCreateInfo : PrimaryRelationCreateInfo
    {
        public DocumentRelationCreateInfo(DocumentReference reference)
        {
            Reference = reference;
        }

        public DocumentReference Reference { get; set; }
    }
}
