using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A new topic about a project.</summary>
    [Serializable]
    public class ProjectRelationCreateInfo : PrimaryRelationCreateInfo
    {
        public ProjectRelationCreateInfo(ProjectReference reference)
        {
            Reference = reference;
        }

        public ProjectReference Reference { get; set; }
    }
}
