/*
 * Carries the editable fields of a broadcast message: text, instant flag, optional schedule window
 * and display-on-exit flag; it holds no message id.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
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
		/// Dates are stored exactly as passed, with no UTC conversion, whereas NewBroadcastMessage
		/// converts both schedule dates.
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
