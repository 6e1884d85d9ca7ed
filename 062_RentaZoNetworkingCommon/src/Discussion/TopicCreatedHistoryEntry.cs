using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>History entry: the topic was created.</summary>
    [Serializable]
    public class TopicCreatedHistoryEntry : HistoryEntry
    {
    }
}
