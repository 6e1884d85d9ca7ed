using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionViewHistoryClientData call returns.</summary>
    [Serializable]
    public class DiscussionViewHistoryClientData
    {
    }
}
