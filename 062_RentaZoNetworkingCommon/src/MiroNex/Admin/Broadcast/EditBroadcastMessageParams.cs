/*
 * Replacement values for an existing message, sent together with the message id as the second
 * argument of EditBroadcastMessage.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
{
	[DataContract]
	public class EditBroadcastMessageParams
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

		/// <summary>
		/// Stores each argument exactly as given, so any time-zone handling of the schedule is up
		/// to the caller.
		/// </summary>
		public EditBroadcastMessageParams(string text, bool instant, DateTime? scheduledFrom, DateTime? scheduledUntil, bool displayOnExit)
		{
			Text = text;
			Instant = instant;
			ScheduledFrom = scheduledFrom;
			ScheduledUntil = scheduledUntil;
			DisplayOnExit = displayOnExit;
		}
	}
}
