/*
 * Describes a deadline rule in one of five modes and computes a concrete date from a starting
 * date. Instances come only from the static factories, and each factory fills just the fields that
 * its mode reads. Evaluate rounds the start up to the next whole hour and moves it to 09:00 if it
 * is earlier, then works out the business hours left in a 09:00–17:00 day before it switches on
 * Mode. The hour-based modes call getDateTimeFromHourOffset, which moves any overflow into later
 * weekdays through getDatetimeFromWorkdaysOffset. ConvertToAutomation and ConvertFromAutomation
 * map each mode and its fields to and from the template type.
 */
using System;

namespace RentaZo.Project.ProjectOperations.Assignment
{
    using ProjectTemplate = RentaZo.TranslationEnvironment.ProjectTemplate;

    public class AutoAssignDeadline
    {
        public enum DeadlineModes
        {
            Fixed,
            WorkingHoursFromNow,
            StartOfBusinessWeekdays,
            StartOfBusinessWeeks,
            DailyCapacity
        }

        /// <summary>
        /// Mode decides which of the nullable fields below hold a value; the others stay null.
        /// </summary>
        public readonly DeadlineModes Mode;
        public readonly DateTime? Fixed;
        /// <summary>
        /// Holds hours, weekdays or weeks, depending on Mode, and is null for Fixed and
        /// DailyCapacity.
        /// </summary>
        public readonly int? FromNowValue;
        public readonly int? DailyCapacityWords;
        public readonly bool? DailyCapacityWeightedCounts;

        /// <summary>
        /// The constructor is private, so the factories are the only way to pair a mode with its
        /// fields.
        /// </summary>
        private AutoAssignDeadline(DeadlineModes mode, DateTime? fixedDeadline = null, int? fromNowValue = null, int? dailyCapacityWords = null, bool? dailyCapacityWeightedCounts = null)
        {
            Mode = mode;
            Fixed = fixedDeadline;
            FromNowValue = fromNowValue;
            DailyCapacityWords = dailyCapacityWords;
            DailyCapacityWeightedCounts = dailyCapacityWeightedCounts;
        }

        public static AutoAssignDeadline CreateFixed(DateTime deadline)
        {
            // The deadline is stored in UTC; for a value of Unspecified kind, ToUniversalTime
            // treats it as local time.
            return new AutoAssignDeadline(DeadlineModes.Fixed, fixedDeadline: deadline.ToUniversalTime());
        }

        public static AutoAssignDeadline CreateWorkingHoursFromNow(int workingHoursFromNow)
        {
            return new AutoAssignDeadline(DeadlineModes.WorkingHoursFromNow, fromNowValue: workingHoursFromNow);
        }

        public static AutoAssignDeadline CreateStartOfBusinessWeekdays(int numberOfWeekdays)
        {
            return new AutoAssignDeadline(DeadlineModes.StartOfBusinessWeekdays, fromNowValue: numberOfWeekdays);
        }

        public static AutoAssignDeadline CreateStartOfBusinessWeeks(int numberOfWeeks)
        {
            return new AutoAssignDeadline(DeadlineModes.StartOfBusinessWeeks, fromNowValue: numberOfWeeks);
        }

        public static AutoAssignDeadline CreateFromDailyCapacity(int wordsPerDay, bool useWeightedWordCounts)
        {
            return new AutoAssignDeadline(DeadlineModes.DailyCapacity, dailyCapacityWords: wordsPerDay, dailyCapacityWeightedCounts: useWeightedWordCounts);
        }

        /// <summary>
        /// The starting date is not converted between time zones, so all the arithmetic runs on its
        /// own clock values and the result has the same kind.
        /// </summary>
        public DateTime Evaluate(DateTime startingDate, int? wordCount = null, int? weightedWordCount = null)
        {
            // work hours from 09:00 to 17:00
            DateTime nowDate = startingDate;
            // Rounds up only when the minute is at least 1: 10:01 becomes 11:00, while 10:00:30
            // keeps its seconds because its minute is 0.
            if (nowDate.Minute >= 1)
            {
                // go to the start of the hour
                nowDate = nowDate.Subtract(new TimeSpan(0, 0, nowDate.Minute, nowDate.Second, nowDate.Millisecond));
                // add one more hour
                nowDate = nowDate.AddHours(1);
            }

            // start of business
            int businessStart = 9;
            // For example, 07:00 becomes 09:00; a time after 09:00 is left as it is, even when it
            // is past 17:00.
            if (nowDate.Hour < businessStart)
            {
                // not business hours yet, start with the next business hour
                nowDate = nowDate.AddHours(businessStart - nowDate.Hour);
            }

            // remaining time until the end of the business day
            int nowDateBusinessEndOfDay = nowDate.Hour >= businessStart && nowDate.Hour <= businessStart + 8 
                ? businessStart + 8 - nowDate.Hour 
                : 0; // if the time is after business hours, start the countdown from the next day

            // nowDateBusinessEndOfDay counts the hours from nowDate to 17:00, for example 3 at
            // 14:00 and 0 at 17:00 or later, so a late start spills entirely into following days.
            switch (Mode)
            {
                case DeadlineModes.Fixed:
                    // The fixed UTC deadline is returned as it is, and the starting date is
                    // ignored.
                    return Fixed.Value;
                case DeadlineModes.WorkingHoursFromNow:
                    return getDateTimeFromHourOffset(nowDateBusinessEndOfDay, nowDate, businessStart, FromNowValue.Value);
                case DeadlineModes.StartOfBusinessWeekdays:
                    // Moves FromNowValue + 1 weekdays ahead: a value of 0 on a Wednesday gives
                    // Thursday 09:00, and a value of 0 on a Friday skips the weekend and gives
                    // Monday 09:00.
                    nowDate = getDatetimeFromWorkdaysOffset(nowDate, FromNowValue.Value + 1);
                    return nowDate.Date.AddHours(businessStart);
                case DeadlineModes.StartOfBusinessWeeks:
                    // For example, a Wednesday start with 0 weeks goes 7 days to the next
                    // Wednesday and then back 2 days to that week's Monday. A Sunday start has
                    // DayOfWeek 0, so it moves forward one day to a Monday 8 days later.
                    nowDate = nowDate.Date.AddDays((FromNowValue.Value + 1) * 7); // add the weeks
                    nowDate = nowDate.Date.AddDays(1 - (int)nowDate.DayOfWeek); // go to Monday
                    nowDate = nowDate.AddHours(businessStart); // set business start hour
                    return nowDate;
                case DeadlineModes.DailyCapacity:
                    // Both counts must be supplied, even though only one of them is used.
                    if (!wordCount.HasValue || !weightedWordCount.HasValue)
                        throw new ArgumentNullException(nameof(wordCount));
                    int count = DailyCapacityWeightedCounts.Value ? weightedWordCount.Value : wordCount.Value;
                    // Hours come from words divided by the hourly rate of capacity / 8: 1000 words
                    // at 2000 per day is 250 per hour and gives 4 hours, while 1001 words rounds
                    // up to 5.
                    int hoursFromNow = (int)Math.Ceiling((double)count / ((double)DailyCapacityWords.Value / 8d));
                    return getDateTimeFromHourOffset(nowDateBusinessEndOfDay, nowDate, businessStart, hoursFromNow);
                default:
                    throw new NotSupportedException(Mode.ToString());
            }
        }

        /// <summary>
        /// Returns dateTime plus hoursFromNow business hours, using the hours left today first and
        /// then 8 hours for each following weekday.
        /// </summary>
        private DateTime getDateTimeFromHourOffset(int hoursLeftToday, DateTime dateTime, int firstWorkingHour, int hoursFromNow)
        {
            // A weekend start has no business hours left today, so every hour goes into later
            // weekdays.
            if (!isWeekDay(dateTime.DayOfWeek))
                hoursLeftToday = 0;
            // For example, on a Tuesday at 14:00 with 3 hours left, a 2-hour offset returns 16:00
            // on the same day.
            if (hoursLeftToday >= hoursFromNow)
            {
                return dateTime.AddHours(hoursFromNow);
            }
            int hoursLeftFromToday = hoursFromNow - hoursLeftToday;
            // For example, 10 hours left over gives 2 days with a remainder of 2, so the result is
            // 11:00 on the second working day. An exact multiple of 8 ends at the close of the
            // last day.
            int daysFromNow = (int)Math.Ceiling(hoursLeftFromToday / 8d); // count 8 hours per day
            // The formula gives a value from 1 to 8, never 0, so 16 leftover hours gives 2 days
            // and 8 remaining hours, which means 17:00 on the second weekday.
            int remainingHours = (hoursLeftFromToday - 1) % 8 + 1; // remaining hours after the last day

            // go to the next working day
            dateTime = getDatetimeFromWorkdaysOffset(dateTime, daysFromNow);

            if (remainingHours != 0)
            {
                // set hour and minute, seconds are cut off by the day basis
                dateTime = dateTime.Date.AddHours(firstWorkingHour + remainingHours);
            }

            return dateTime;
        }

        /// <summary>
        /// Steps forward one day at a time and counts only weekdays, so the result always lands on
        /// a weekday and keeps the time of day. An offset of 0 or less returns the date unchanged.
        /// </summary>
        private DateTime getDatetimeFromWorkdaysOffset(DateTime dateTime, int offset)
        {
            while (offset > 0)
            {
                dateTime = dateTime.AddDays(1); // go to next day

                // skip weekends
                if (isWeekDay(dateTime.DayOfWeek))
                {
                    offset--;
                }
            }
            return dateTime;
        }

        /// <summary>
        /// Any value outside the seven DayOfWeek members throws ArgumentException.
        /// </summary>
        private bool isWeekDay(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                case DayOfWeek.Tuesday:
                case DayOfWeek.Wednesday:
                case DayOfWeek.Thursday:
                case DayOfWeek.Friday:
                    return true;
                case DayOfWeek.Sunday:
                case DayOfWeek.Saturday:
                    return false;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Copies only the fields that the current mode uses, so the other fields stay unset on the
        /// template object.
        /// </summary>
        public ProjectTemplate.AutoAssignDeadline ConvertToAutomation()
        {
            switch (Mode)
            {
                case DeadlineModes.Fixed:
                    return new ProjectTemplate.AutoAssignDeadline()
                    {
                        Mode = ProjectTemplate.AutoAssignDeadline.DeadlineModes.Fixed,
                        Fixed = Fixed,
                    };
                case DeadlineModes.WorkingHoursFromNow:
                    return new ProjectTemplate.AutoAssignDeadline()
                    {
                        Mode = ProjectTemplate.AutoAssignDeadline.DeadlineModes.WorkingHoursFromNow,
                        FromNowValue = FromNowValue,
                    };
                case DeadlineModes.StartOfBusinessWeekdays:
                    return new ProjectTemplate.AutoAssignDeadline()
                    {
                        Mode = ProjectTemplate.AutoAssignDeadline.DeadlineModes.StartOfBusinessWeekdays,
                        FromNowValue = FromNowValue,
                    };
                case DeadlineModes.StartOfBusinessWeeks:
                    return new ProjectTemplate.AutoAssignDeadline()
                    {
                        Mode = ProjectTemplate.AutoAssignDeadline.DeadlineModes.StartOfBusinessWeeks,
                        FromNowValue = FromNowValue,
                    };
                case DeadlineModes.DailyCapacity:
                    return new ProjectTemplate.AutoAssignDeadline()
                    {
                        Mode = ProjectTemplate.AutoAssignDeadline.DeadlineModes.DailyCapacity,
                        DailyCapacityWords = DailyCapacityWords,
                        DailyCapacityWeightedCounts = DailyCapacityWeightedCounts,
                    };
                default:
                    throw new NotSupportedException(Mode.ToString());
            }
        }

        /// <summary>
        /// Calls .Value on each nullable field that the mode needs, so a template missing that
        /// field throws InvalidOperationException. A fixed date goes through CreateFixed and is
        /// therefore converted to UTC again.
        /// </summary>
        public static AutoAssignDeadline ConvertFromAutomation(ProjectTemplate.AutoAssignDeadline value)
        {
            switch (value.Mode)
            {
                case ProjectTemplate.AutoAssignDeadline.DeadlineModes.Fixed:
                    return CreateFixed(value.Fixed.Value);
                case ProjectTemplate.AutoAssignDeadline.DeadlineModes.WorkingHoursFromNow:
                    return CreateWorkingHoursFromNow(value.FromNowValue.Value);
                case ProjectTemplate.AutoAssignDeadline.DeadlineModes.StartOfBusinessWeekdays:
                    return CreateStartOfBusinessWeekdays(value.FromNowValue.Value);
                case ProjectTemplate.AutoAssignDeadline.DeadlineModes.StartOfBusinessWeeks:
                    return CreateStartOfBusinessWeeks(value.FromNowValue.Value);
                case ProjectTemplate.AutoAssignDeadline.DeadlineModes.DailyCapacity:
                    return CreateFromDailyCapacity(value.DailyCapacityWords.Value, value.DailyCapacityWeightedCounts.Value);
                default:
                    throw new NotSupportedException(value.Mode.ToString());
            }
        }
    }
}
