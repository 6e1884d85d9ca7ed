using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of ListFilteredTopics.</summary>
    [Serializable]
    public class FilterTopicsParam
    {
        public FilterTopicsParam(TopicFilter filter, SelectTopicParam selectTopicParam)
        {
            Filter = filter;
            SelectTopicParam = selectTopicParam;
        }

        public TopicFilter Filter { get; set; }
        public SelectTopicParam SelectTopicParam { get; set; }
    }
}
