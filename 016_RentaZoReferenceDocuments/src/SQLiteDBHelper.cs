/*
 * Clears the top two bits of a DateTime's tick count. The result is marked Utc when no bit was
 * cleared and Unspecified otherwise.
 */
using System;

namespace RentaZo.ReferenceDocuments
{
	internal static class SQLiteDBHelper
	{
		public static DateTime CorrectDateTimeType(DateTime unknownTime)
		{
			ulong ticks = (ulong)unknownTime.Ticks;
			ulong num = ticks & 0x3FFFFFFFFFFFFFFFUL;
			DateTimeKind kind = (num == ticks) ? DateTimeKind.Utc : DateTimeKind.Unspecified;
			return new DateTime((long)num, kind);
		}
	}
}
