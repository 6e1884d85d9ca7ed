using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of HasTbEntryTopic.</summary>
    [Serializable]
    public class HasTbEntryTopicParam
    {
    }
}
