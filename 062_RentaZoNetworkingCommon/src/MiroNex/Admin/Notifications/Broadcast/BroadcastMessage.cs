/*
 * Minimal broadcast message view: an integer id and its text, both set once by the constructor and
 * read-only afterwards.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
  [DataContract]
  public class BroadcastMessage
  {
    [DataMember]
    public readonly int MessageId;

    [DataMember]
    public readonly string Text;

		public BroadcastMessage(int messageId, string text)
		{
			MessageId = messageId;
			Text = text;
		}
	}
}
