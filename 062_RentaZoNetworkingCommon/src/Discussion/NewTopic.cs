using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A topic to create (AddTopic): its forum, texts, assignee and the item it is about.</summary>
    [Serializable]
    public class NewTopic
    {
        // Registered with the protobuf model under these names (167).
        private string answer;
        private Guid assignedToUserSID;
        private Guid forumGuid;
        private RelationType primaryRelationType;
        private string problem;
        public string sourceLanguage;
        private string summary;
        public string targetLanguage;

        public Guid ForumGuid { get => forumGuid; set => forumGuid = value; }
        public string Summary { get => summary; set => summary = value; }
        public string Problem { get => problem; set => problem = value; }
        public string Answer { get => answer; set => answer = value; }
        public Guid AssignedToUserSID { get => assignedToUserSID; set => assignedToUserSID = value; }
        public RelationType PrimaryRelationType { get => primaryRelationType; set => primaryRelationType = value; }
        public PrimaryRelationCreateInfo PrimaryRelationCreateInfo { get; set; }
    }
}
