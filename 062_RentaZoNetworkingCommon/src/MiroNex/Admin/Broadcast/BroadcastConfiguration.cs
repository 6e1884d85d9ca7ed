/*
 * Immutable cleanup settings sent between client and service, checked once when constructed.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
{
	[DataContract]
	public class BroadcastConfiguration
	{
		[DataMember]
		public readonly MessageCleanupMode MessageCleanupMode;

		[DataMember]
		public readonly int? MessageCleanupDays;

		/// <summary>
		/// Only AfterDays requires a day count: (AfterDays) with no days throws, while (Never, 5)
		/// is accepted and keeps 5.
		/// </summary>
		public BroadcastConfiguration(MessageCleanupMode messageCleanupMode, int? messageCleanupDays = null)
		{
			if (messageCleanupMode == MessageCleanupMode.AfterDays && !messageCleanupDays.HasValue)
			{
				throw new ArgumentNullException(nameof(messageCleanupDays));
			}

			MessageCleanupMode = messageCleanupMode;
			MessageCleanupDays = messageCleanupDays;
		}
	}
}
