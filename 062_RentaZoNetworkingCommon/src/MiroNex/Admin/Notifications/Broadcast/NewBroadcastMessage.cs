/*
 * Carries the fields for creating a broadcast message, the same set as the edit parameters, but
 * normalises both schedule dates to UTC.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
  [DataContract]
  public class NewBroadcastMessage
  {
    [DataMember]
    public readonly string Text;

    [DataMember]
    public readonly bool Instant;

    [DataMember]
    public readonly DateTime? ScheduledFrom;

    [DataMember]
    public readonly DateTime? ScheduledUntil;

    [DataMember]
    public readonly bool DisplayOnExit;

		public NewBroadcastMessage(string text, bool instant, DateTime? scheduledFrom, DateTime? scheduledUntil, bool displayOnExit)
		{
			Text = text;
			Instant = instant;
			// The ?. keeps null as null; otherwise ToUniversalTime treats Local and Unspecified
			// kinds as local time, so 10:00 Unspecified on a UTC+2 machine becomes 08:00 UTC,
			// while Utc values stay unchanged.
			ScheduledFrom = scheduledFrom?.ToUniversalTime();
			ScheduledUntil = scheduledUntil?.ToUniversalTime();
			DisplayOnExit = displayOnExit;
		}
	}
}
