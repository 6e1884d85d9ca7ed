using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What the web page's MQWebGetDiscussionAssignTopicsClientData call returns.</summary>
    [Serializable]
    public class DiscussionAssignTopicsClientData
    {
    }
}
