using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>The termbase entry whose topics ListTbEntryTopics lists.</summary>
    [Serializable]
    public class ListTbEntryTopicsParam
    {
        public ListTbEntryTopicsParam(Guid termbaseGuid, int entryID, SelectTopicParam selectTopicParam)
        {
            TermbaseGuid = termbaseGuid;
            EntryID = entryID;
            SelectTopicParam = selectTopicParam;
        }

        public Guid TermbaseGuid { get; set; }
        public int EntryID { get; set; }
        public SelectTopicParam SelectTopicParam { get; set; }
    }
}
