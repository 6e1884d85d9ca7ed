using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionMoveTopicsClientData.</summary>
    [Serializable]
    public class DiscussionMoveTopicsParam
    {
        // Registered with the protobuf model under these names (167).
        public Guid[] TopicGuids;

    }
}
