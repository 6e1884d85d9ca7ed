using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A topic to create (AddTopic): its forum, texts, assignee and the item it is about.</summary>
    [Serializable]
    public class NewTopic
    {
        public Guid ForumGuid { get; set; }
        public string Summary { get; set; }
        public string Problem { get; set; }
        public string Answer { get; set; }
        public Guid AssignedToUserSID { get; set; }
        public RelationType PrimaryRelationType { get; set; }
        public PrimaryRelationCreateInfo PrimaryRelationCreateInfo { get; set; }
    }
}
