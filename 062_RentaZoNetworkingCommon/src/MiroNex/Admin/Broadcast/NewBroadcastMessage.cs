/*
 * Input for CreateBroadcastMessage, holding the text, the flags and a schedule stored as UTC.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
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

			// ToUniversalTime leaves a Utc value unchanged and treats Local or Unspecified as
			// local time, so 10:00 local at UTC+2 is stored as 08:00; null stays null.
			ScheduledFrom = scheduledFrom == null ? default(DateTime?) : scheduledFrom.Value.ToUniversalTime();
			ScheduledUntil = scheduledUntil == null ? default(DateTime?) : scheduledUntil.Value.ToUniversalTime();

			DisplayOnExit = displayOnExit;
		}
	}
}
