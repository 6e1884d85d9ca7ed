using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of MQWebGetDiscussionAssignTopicsClientData.</summary>
    [Serializable]
    public class DiscussionAssignTopicsParam
    {
    }
}
