using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A note to add to a topic (AddTopicNote).</summary>
    [Serializable]
    public class NewTopicNote
    {
        private Guid topicGuid;
        private string content;
        private bool isBroadcast;

        public NewTopicNote(Guid topicGuid, string content, bool isBroadcast)
        {
            this.topicGuid = topicGuid;
            this.content = content;
            this.isBroadcast = isBroadcast;
        }
    }
}
