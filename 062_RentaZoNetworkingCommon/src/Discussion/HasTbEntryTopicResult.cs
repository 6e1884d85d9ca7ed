using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What HasTbEntryTopic returns.</summary>
    [Serializable]
    public class HasTbEntryTopicResult
    {
    }
}
