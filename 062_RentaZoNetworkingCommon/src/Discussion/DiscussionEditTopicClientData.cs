using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionEditTopicClientData call returns.</summary>
    [Serializable]
    public class DiscussionEditTopicClientData
    {
    }
}
