using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionHomeClientData call returns.</summary>
    [Serializable]
    public class DiscussionHomeClientData
    {
    }
}
