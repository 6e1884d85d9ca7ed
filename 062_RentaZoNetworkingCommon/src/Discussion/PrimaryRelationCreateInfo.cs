using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>What a new topic is about, as AddTopic receives it.</summary>
    [Serializable]
    public class PrimaryRelationCreateInfo
    {
    }
}
