using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A document of a project.</summary>
    [Serializable]
    public class DocumentReference : ProjectReference
    {
        public DocumentReference(Guid projectGuid, Guid documentGuid) : base(projectGuid)
        {
            DocumentGuid = documentGuid;
        }

        public Guid DocumentGuid { get; set; }
    }
}
