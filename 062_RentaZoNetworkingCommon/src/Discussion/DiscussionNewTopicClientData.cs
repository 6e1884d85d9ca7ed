using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionNewTopicClientData call returns.</summary>
    [Serializable]
    public class DiscussionNewTopicClientData
    {
    }
}
