/*
 * Pairs a broadcast message id with its text; both have private setters and are set only through
 * the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    [DataContract]
    public class BroadcastMessage
    {
        [DataMember]
        public int MessageId { get; private set; }

        [DataMember]
        public string Text { get; private set; }

        public BroadcastMessage(int messageId, string text)
        {
            MessageId = messageId;
            Text = text;
        }
    }
}
