using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionViewHistoryClientData.</summary>
    [Serializable]
    public class DiscussionViewHistoryParam
    {
    }
}
