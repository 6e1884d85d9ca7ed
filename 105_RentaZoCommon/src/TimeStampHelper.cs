using System;
using System.Globalization;

namespace RentaZo.Common
{
	/// <summary>
	/// Timestamps of resources and data (UTC), used for optimistic concurrency: a save is refused
	/// when the stored timestamp differs from the one the change was based on.
	/// </summary>
	public static class TimeStampHelper
	{
		public static readonly DateTime MinTimeStamp = DateTime.MinValue;

		public static DateTime NewTimeStamp()
		{
			return DateTime.UtcNow;
		}

		public static string ToString(DateTime timeStamp)
		{
			return timeStamp.ToString("o", CultureInfo.InvariantCulture);
		}

		public static DateTime Parse(string timeStamp)
		{
			return DateTime.Parse(timeStamp, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		public static DateTime ParseOrNewIfNull(string timeStamp)
		{
			return timeStamp == null ? NewTimeStamp() : Parse(timeStamp);
		}

		public static bool DataChangedByOthers(DateTime basedOnTimeStamp, DateTime storedTimeStamp)
		{
			return basedOnTimeStamp != storedTimeStamp;
		}

		public static void ValidateTimeStamp(DateTime basedOnTimeStamp, DateTime storedTimeStamp, ConflictSubject subject, bool remote)
		{
			if (DataChangedByOthers(basedOnTimeStamp, storedTimeStamp))
				ThrowOptimisticConcurrencyException(subject, remote);
		}

		/// <summary>
		/// remote: the conflict is with the server's copy (the exception is the same).
		/// </summary>
		public static void ThrowOptimisticConcurrencyException(ConflictSubject subject, bool remote)
		{
			throw new OptimisticConcurrencyException(subject);
		}
	}
}
