using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionEditTopicClientData.</summary>
    [Serializable]
    public class DiscussionEditTopicParam
    {
    }
}
