using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The topic fields UpdateTopic changes.</summary>
    [Serializable]
    public class TopicUpdateInfo
    {
        // Registered with the protobuf model under these names (167).
        public Guid AssignedToUserSID { get; set; }
        public string Problem { get; set; }
        public string SourceLang { get; set; }
        public TopicStatus Status { get; set; }
        public string Summary { get; set; }
        public string TargetLang { get; set; }

        public string Answer { get; set; }
    }
}
