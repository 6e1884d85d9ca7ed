using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of GetTopic and GetTopicWithPermission.</summary>
    [Serializable]
    public class GetTopicParam
    {
        public GetTopicParam(Guid topicGuid, SelectTopicParam selectTopicParam)
        {
            TopicGuid = topicGuid;
            SelectTopicParam = selectTopicParam;
        }

        public Guid TopicGuid { get; set; }
        public SelectTopicParam SelectTopicParam { get; set; }
    }
}
