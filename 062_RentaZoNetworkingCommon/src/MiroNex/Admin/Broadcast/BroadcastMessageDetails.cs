/*
 * Full admin view of one stored message, returned by the list, create and edit operations.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
{
	[DataContract]
	public class BroadcastMessageDetails
	{
		[DataMember]
		public readonly int MessageId;

		[DataMember]
		public readonly string Text;

		/// <summary>
		/// Set once at construction and never changed here.
		/// </summary>
		[DataMember]
		public readonly DateTime Created;

		[DataMember]
		public readonly bool Instant;

		[DataMember]
		public readonly DateTime? ScheduledFrom;

		[DataMember]
		public readonly DateTime? ScheduledUntil;

		[DataMember]
		public readonly bool DisplayOnExit;

		/// <summary>
		/// Copies every argument into its field unchanged, with no checks and no time-zone
		/// conversion.
		/// </summary>
		public BroadcastMessageDetails(int messageId, string text, DateTime created, bool instant, DateTime? scheduledFrom,
			DateTime? scheduledUntil, bool displayOnExit)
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
