using System;

namespace RentaZo.Common
{
	public static class DateTimeHelper
	{
		public static DateTime GetMidnightFromNowWithNDaysOffset(int daysLater, bool isUtc)
		{
			DateTime dt = isUtc ? DateTime.UtcNow : DateTime.Now;
			dt = dt.AddDays(daysLater);
			return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, isUtc ? DateTimeKind.Utc : DateTimeKind.Unspecified);
		}

		/// <summary>
		/// Equality test that takes DateTime.Kind into account. Equals don't check the Kind field.
		/// </summary>
		public static bool Equals(DateTime x, DateTime y)
		{
			if (x.Kind == y.Kind)
			{
				return x == y;
			}
			else
			{
				return x.ToUniversalTime() == y.ToUniversalTime();
			}
		}
	}
}
