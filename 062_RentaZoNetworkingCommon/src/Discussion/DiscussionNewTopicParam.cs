using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionNewTopicClientData.</summary>
    [Serializable]
    public class DiscussionNewTopicParam
    {
    }
}
