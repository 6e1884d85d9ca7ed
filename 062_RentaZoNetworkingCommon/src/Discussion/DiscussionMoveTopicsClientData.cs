using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionMoveTopicsClientData call returns.</summary>
    [Serializable]
    public class DiscussionMoveTopicsClientData
    {
    }
}
