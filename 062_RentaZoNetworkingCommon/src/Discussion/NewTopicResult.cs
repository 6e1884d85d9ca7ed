using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What AddTopic returns.</summary>
    [Serializable]
    public class NewTopicResult
    {
        public Guid Guid;
        public string UniqueID;
    }
}
