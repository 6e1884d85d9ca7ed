using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionAssignTopicsClientData.</summary>
    [Serializable]
    public class DiscussionAssignTopicsParam
    {
        // Registered with the protobuf model under these names (167).
        public Guid[] TopicGuids;

    }
}
