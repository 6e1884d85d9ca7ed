using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A row of a document.</summary>
    [Serializable]
    public class DocumentRowReference : DocumentReference
    {
        public DocumentRowReference(Guid projectGuid, Guid documentGuid, Guid rowGuid) : base(projectGuid, documentGuid)
        {
            RowGuid = rowGuid;
        }

        public Guid RowGuid { get; set; }
    }
}
