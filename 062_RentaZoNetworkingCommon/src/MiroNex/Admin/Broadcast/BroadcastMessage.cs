/*
 * Reduced view of a message holding only its id and text, returned by ListActiveBroadcastMessages.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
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
