using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionHomeClientData.</summary>
    [Serializable]
    public class DiscussionHomeParam
    {
    }
}
