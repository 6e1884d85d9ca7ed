using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Sizes of the test data that BeginPopulateTestDb makes.</summary>
    [Serializable]
    public class PopulateTestDbParam
    {
        public int ForumNum;
        public int TopicNum;
        public int MinNoteNum;
        public int MaxNoteNum;
        public int GroupItemsNum;

        public PopulateTestDbParam(int forumNum, int topicNum, int minNoteNum, int maxNoteNum, int groupItemsNum)
        {
            ForumNum = forumNum;
            TopicNum = topicNum;
            MinNoteNum = minNoteNum;
            MaxNoteNum = maxNoteNum;
            GroupItemsNum = groupItemsNum;
        }
    }
}
