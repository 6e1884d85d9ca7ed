using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The topic fields UpdateTopic changes.</summary>
    [Serializable]
    public class TopicUpdateInfo
    {
        public string Answer { get; set; }
    }
}
