/*
 * Wraps the text of a note to be added to a topic. The content is stored unchanged.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class NewTopicNote
    {
        [DataMember]
        public string Content { get; private set; }

        public NewTopicNote(string content)
        {
            Content = content;
        }
    }
}
