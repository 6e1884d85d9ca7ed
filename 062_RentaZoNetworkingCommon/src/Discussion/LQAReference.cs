using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>An LQA error of a document row.</summary>
    [Serializable]
    public class LQAReference : PrimaryRelationReference
    {
        public LQAReference(Guid projectGuid, Guid documentGuid, Guid rowGuid, Guid lqaGuid)
        {
            ProjectGuid = projectGuid;
            DocumentGuid = documentGuid;
            RowGuid = rowGuid;
            LQAGuid = lqaGuid;
        }

        public Guid ProjectGuid { get; set; }
        public Guid DocumentGuid { get; set; }
        public Guid RowGuid { get; set; }
        public Guid LQAGuid { get; set; }
    }
}
