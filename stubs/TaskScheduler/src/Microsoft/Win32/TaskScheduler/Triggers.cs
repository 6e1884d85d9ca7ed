// Stand-in for the TaskScheduler package's triggers (Microsoft.Win32.TaskScheduler), written from
// their callers (150's ScheduledBackupConfigStore, 185's TSAutoUpdateConfigPage). A trigger only
// says when its task would next start (Task.NextRunTime); nothing waits for that time here.
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>When a task starts.</summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(DailyTrigger)), KnownType(typeof(WeeklyTrigger)), KnownType(typeof(MonthlyTrigger)), KnownType(typeof(LogonTrigger))]
    public abstract class Trigger
    {
        /// <summary>The first start; its time of day is the time of every start.</summary>
        [DataMember] public DateTime StartBoundary { get; set; }

        public abstract TaskTriggerType TriggerType { get; }

        /// <summary>How many days on from the first candidate day a start is sure to come, if one comes.</summary>
        internal virtual int SearchDays => 0;

        internal virtual bool RunsOn(DateTime day) => false;

        /// <summary>The first start at or after the given time; DateTime.MinValue when none comes.</summary>
        internal DateTime NextRunAfter(DateTime now)
        {
            DateTime first = StartBoundary.Date > now.Date ? StartBoundary.Date : now.Date;
            for (int i = 0; i <= SearchDays; i++)
            {
                DateTime day = first.AddDays(i);
                DateTime start = day + StartBoundary.TimeOfDay;
                if (start >= StartBoundary && start >= now && RunsOn(day))
                {
                    return start;
                }
            }

            return DateTime.MinValue;
        }
    }

    /// <summary>Every n-th day from the start.</summary>
    [DataContract(Namespace = "")]
    public sealed class DailyTrigger : Trigger
    {
        [DataMember] private short daysInterval;

        public DailyTrigger(short daysInterval)
        {
            this.daysInterval = daysInterval;
        }

        public override TaskTriggerType TriggerType => TaskTriggerType.Daily;

        private int Interval => Math.Max(1, (int)daysInterval);

        internal override int SearchDays => Interval;

        internal override bool RunsOn(DateTime day) => (day - StartBoundary.Date).Days % Interval == 0;
    }

    /// <summary>On the given weekdays of every n-th week (weeks from Sunday) from the start.</summary>
    [DataContract(Namespace = "")]
    public sealed class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger(DaysOfTheWeek daysOfWeek, short weeksInterval)
        {
            DaysOfWeek = daysOfWeek;
            WeeksInterval = weeksInterval;
        }

        [DataMember] public DaysOfTheWeek DaysOfWeek { get; set; }

        [DataMember] public short WeeksInterval { get; set; }

        public override TaskTriggerType TriggerType => TaskTriggerType.Weekly;

        private int Interval => Math.Max(1, (int)WeeksInterval);

        internal override int SearchDays => 7 * Interval + 7;

        internal override bool RunsOn(DateTime day)
        {
            DateTime firstWeek = StartBoundary.Date.AddDays(-(int)StartBoundary.DayOfWeek);
            return (day - firstWeek).Days / 7 % Interval == 0 && DaysOfWeek.HasFlag((DaysOfTheWeek)(1 << (int)day.DayOfWeek));
        }
    }

    /// <summary>
    /// On the given days of the given months. Day 32 stands for the last day of the month
    /// (RunOnLastDayOfMonth).
    /// </summary>
    [DataContract(Namespace = "")]
    public sealed class MonthlyTrigger : Trigger
    {
        public MonthlyTrigger(int dayOfMonth, MonthsOfTheYear monthsOfYear)
        {
            if (dayOfMonth == 32)
            {
                DaysOfMonth = new int[0];
                RunOnLastDayOfMonth = true;
            }
            else
            {
                DaysOfMonth = new[] { dayOfMonth };
            }

            MonthsOfYear = monthsOfYear;
        }

        [DataMember] public int[] DaysOfMonth { get; set; }

        [DataMember] public bool RunOnLastDayOfMonth { get; set; }

        [DataMember] private MonthsOfTheYear MonthsOfYear { get; set; }

        public override TaskTriggerType TriggerType => TaskTriggerType.Monthly;

        // A day 29 of February alone comes back within eight years.
        internal override int SearchDays => 8 * 366;

        internal override bool RunsOn(DateTime day)
        {
            return MonthsOfYear.HasFlag((MonthsOfTheYear)(1 << (day.Month - 1)))
                && ((DaysOfMonth ?? new int[0]).Contains(day.Day) || RunOnLastDayOfMonth && day.Day == DateTime.DaysInMonth(day.Year, day.Month));
        }
    }

    /// <summary>When the user logs on; it has no time of its own.</summary>
    [DataContract(Namespace = "")]
    public sealed class LogonTrigger : Trigger
    {
        [DataMember] public string UserId { get; set; }

        public override TaskTriggerType TriggerType => TaskTriggerType.Logon;
    }
}
