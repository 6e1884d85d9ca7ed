/*
 * Describes a recurring schedule: a start time plus one repeat mode, which is daily, weekly or
 * monthly. Each factory method checks its arguments, throws on a bad value and fills only the
 * fields of its own mode, so the other fields stay 0 or null. The parameterless constructor and
 * public setters let callers or serializers build an instance without these checks.
 */
using System;
using System.Linq;

namespace RentaZo.Common
{
	[Serializable]
	public class Schedule
	{
		public enum Period
		{
			Daily,
			Weekly,
			Monthly
		}

		public Period Repeat { get; set; }
		public DateTime Start { get; set; }

		// For Daily
		public byte DayRecurFrequency { get; set; }

		// For weekly
		public byte WeekRecurFrequency { get; set; }
		public byte[] WeekOnDays { get; set; }

		// For monthly
		public byte[] MonthOnDays { get; set; }

		/// <summary>
		/// Builds an instance with no validation; Repeat starts as Daily because that member is the
		/// enum's default value 0.
		/// </summary>
		public Schedule() { }

		public static Schedule CreateDaily(DateTime time, byte recurFrequency)
		{
			// Both bounds are enforced so that the value stays between 1 and 250.
			if (recurFrequency < 1 || recurFrequency > 250)
				throw new ArgumentOutOfRangeException("recurFrequency", "Recurrence must be between 1 and 250.");

			return new Schedule
			{
				Start = time,
				Repeat = Period.Daily,
				DayRecurFrequency = recurFrequency,
			};
		}

		public static Schedule CreateWeekly(DateTime time, byte recurFrequency, byte[] days)
		{
			if (recurFrequency < 1 || recurFrequency > 250)
				throw new ArgumentOutOfRangeException("recurFrequency", "Recurrence must be between 1 and 250.");

			if (days == null)
				throw new ArgumentNullException("days");

			if (days.Length == 0)
				throw new ArgumentException("Cannot be empty array.", "days");

			if (days.Any(d => d < 0 || d > 6))
				throw new ArgumentException("Days must be between 0 and 6 inclusive.", "days");

			// Duplicates lower the Distinct count: {2, 2, 4} has length 3 but only 2 distinct
			// values, so it throws.
			if (days.Length != days.Distinct().Count())
				throw new ArgumentException("Day specified more than once.", "days");

			return new Schedule
			{
				Start = time,
				Repeat = Period.Weekly,
				WeekRecurFrequency = recurFrequency,
				WeekOnDays = days,
			};
		}

		public static Schedule CreateMonthly(DateTime time, byte[] days)
		{
			if (days == null)
				throw new ArgumentNullException("days");

			if (days.Length == 0)
				throw new ArgumentException("Cannot be empty array.", "days");

			// Each day must be 1 to 31; nothing here checks it against the length of any
			// particular month.
			if (days.Any(d => d < 1 || d > 31))
				throw new ArgumentException("Days must be between 1 and 31 inclusive.", "days");

			if (days.Length != days.Distinct().Count())
				throw new ArgumentException("Day specified more than once.", "days");

			return new Schedule
			{
				Start = time,
				Repeat = Period.Monthly,
				MonthOnDays = days,
			};
		}
	}
}
