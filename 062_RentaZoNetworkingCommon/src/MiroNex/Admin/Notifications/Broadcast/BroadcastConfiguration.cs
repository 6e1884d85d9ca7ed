/*
 * Describes how broadcast messages are cleaned up: a cleanup mode plus an optional number of days.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
  [DataContract]
  public class BroadcastConfiguration
  {
    [DataMember]
    public readonly MessageCleanupMode MessageCleanupMode;

    [DataMember]
    public readonly int? MessageCleanupDays;

		public BroadcastConfiguration(MessageCleanupMode messageCleanupMode, int? messageCleanupDays = null)
		{
			// AfterDays needs a day count, so (AfterDays, null) throws ArgumentNullException for
			// messageCleanupDays. Any other mode accepts null or a number, and a supplied number
			// is stored either way; no range check runs, so 0 or -5 pass.
			if (messageCleanupMode == MessageCleanupMode.AfterDays && !messageCleanupDays.HasValue)
				throw new ArgumentNullException(nameof(messageCleanupDays));

			MessageCleanupMode = messageCleanupMode;
			MessageCleanupDays = messageCleanupDays;
		}
	}
}
