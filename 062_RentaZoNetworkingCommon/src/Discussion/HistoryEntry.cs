using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>An entry of a topic's history.</summary>
    [Serializable]
    public class HistoryEntry
    {
    }
}
