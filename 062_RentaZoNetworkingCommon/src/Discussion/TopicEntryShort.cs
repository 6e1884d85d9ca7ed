using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A discussion topic as the server lists it (members as the topic views and the protobuf registration name them).</summary>
    [Serializable]
    public class TopicEntryShort
    {
        // Registered with the protobuf model under these names (167).
        public Guid CreatedByUserSID { get; set; }
        public Guid ForumGuid { get; set; }
        public string ForumName { get; set; }
        public Guid LastMofidiedByUserSID { get; set; }
        public TopicPermissionType PermissionType { get; set; }
        public string PrimaryRelatedObjectName { get; set; }
        public string SourceLang { get; set; }
        public string TargetLang { get; set; }
        public string UniqueID { get; set; }

        public Guid Guid { get; set; }
        public string Summary { get; set; }
        public string Problem { get; set; }
        public string Answer { get; set; }
        public TopicStatus Status { get; set; }
        public int StatusInt { get; set; }
        public DateTime LastModifiedDateUtc { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        public Guid AssignedToUserSID { get; set; }
        public RelationType? PrimaryRelationType { get; set; }
        public PrimaryRelationReference PrimaryRelationReference { get; set; }
        public string AssignedToUserName { get; set; }
        public string CreatedByUserName { get; set; }
        public string LastModifiedByUserName { get; set; }
        public bool? HasNote { get; set; }
        public RentaZo.Security.DiscussionTopicPCR.Permissions Permission { get; set; }
    }
}
