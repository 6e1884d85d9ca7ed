using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The row whose topics ListDocRowTopicsWithNotes lists.</summary>
    [Serializable]
    public class ListDocRowTopicsWithNotesParam
    {
        public ListDocRowTopicsWithNotesParam(Guid projectGuid, Guid documentGuid, Guid rowGuid)
        {
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
            RowGuid = rowGuid;
        }

        public Guid ProjectGuid { get; set; }
        public Guid DocumentGuid { get; set; }
        public Guid RowGuid { get; set; }
    }
}
