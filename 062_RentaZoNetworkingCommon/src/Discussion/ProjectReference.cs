using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A project a topic is about.</summary>
    [Serializable]
    public class ProjectReference : PrimaryRelationReference
    {
        public ProjectReference(Guid projectGuid)
        {
            ProjectGuid = projectGuid;
        }

        public Guid ProjectGuid { get; set; }
    }
}
