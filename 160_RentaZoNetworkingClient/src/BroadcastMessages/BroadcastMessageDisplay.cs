using System;

namespace RentaZo.Networking.Client.BroadcastMessages
{
	/// <summary>
	/// A broadcast message of a server as a row of the broadcast message page's history grid.
	/// </summary>
	public class BroadcastMessageDisplay
	{
		public BroadcastMessageDisplay(int messageId, string message, bool isInstant, DateTime? from, DateTime? until, bool displayOnClosing, DateTime created, string serverUrl)
		{
			MessageId = messageId;
			Message = message;
			IsInstant = isInstant;
			From = from;
			Until = until;
			DisplayOnClosing = displayOnClosing;
			Created = created;
			ServerUrl = serverUrl;
		}

		public int MessageId { get; }
		public string Message { get; }
		public bool IsInstant { get; }
		public DateTime? From { get; }
		public DateTime? Until { get; }
		public bool DisplayOnClosing { get; }
		public DateTime Created { get; }
		public string ServerUrl { get; }

		/// <summary> "from - until" in local time for a scheduled message; empty for an instant one. </summary>
		public string ScheduledPeriod => IsInstant || From == null || Until == null ? string.Empty
			: From.Value.ToLocalTime().ToString("g") + " - " + Until.Value.ToLocalTime().ToString("g");
	}
}
