using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The document whose topics ListDocumentTopicsWithNotes lists.</summary>
    [Serializable]
    public class ListDocumentTopicsWithNotesParam
    {
        public ListDocumentTopicsWithNotesParam(Guid projectGuid, Guid documentGuid)
        {
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
        }

        public Guid ProjectGuid { get; set; }
        public Guid DocumentGuid { get; set; }
    }
}
