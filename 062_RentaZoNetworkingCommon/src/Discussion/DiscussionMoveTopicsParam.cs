using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionMoveTopicsClientData.</summary>
    [Serializable]
    public class DiscussionMoveTopicsParam
    {
    }
}
