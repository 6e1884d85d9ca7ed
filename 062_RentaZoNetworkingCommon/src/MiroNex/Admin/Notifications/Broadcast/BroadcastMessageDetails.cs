/*
 * Read-only view of one broadcast message: id, text, creation time, an instant flag, an optional
 * schedule window and a display-on-exit flag.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
  [DataContract]
  public class BroadcastMessageDetails
  {
    [DataMember]
    public readonly int MessageId;

    [DataMember]
    public readonly string Text;

    [DataMember]
    public readonly DateTime Created;

    [DataMember]
    public readonly bool Instant;

    /// <summary>
    /// Both schedule ends are nullable, so either may be absent; the constructor stores them
    /// without checking their order or DateTimeKind.
    /// </summary>
    [DataMember]
    public readonly DateTime? ScheduledFrom;

    [DataMember]
    public readonly DateTime? ScheduledUntil;

    [DataMember]
    public readonly bool DisplayOnExit;

		public BroadcastMessageDetails(int messageId, string text, DateTime created, bool instant, DateTime? scheduledFrom, DateTime? scheduledUntil, bool displayOnExit)
		{
			MessageId = messageId;
			Text = text;
			Created = created;
			Instant = instant;
			ScheduledFrom = scheduledFrom;
			ScheduledUntil = scheduledUntil;
			DisplayOnExit = displayOnExit;
		}
	}
}
