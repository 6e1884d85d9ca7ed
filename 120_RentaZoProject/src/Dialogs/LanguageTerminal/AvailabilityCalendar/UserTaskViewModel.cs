/*
 * Presentation model for one task in the availability calendar. It copies the task's fields,
 * converts its dates through the supplied converter and holds the scheduling result. A new
 * instance is unscheduled. SetScheduleDetails records the per-day hours keyed by day index, the
 * remaining size and the Start/End day span. SetAsNotScheduled marks the task unscheduled and
 * records whether its deadline has passed. UserCapacity reads IsScheduled, WorkingHours, Remaining
 * and DeadlineInThePast from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class UserTaskViewModel
    {
        public UserTaskViewModel(
            UserTask task,
            UC3DefaultUnit defaultUnit,
            Func<DateTime, DateTime> dateConverter
        )
        {
            this.defaultUnit = defaultUnit;
            ProjectName = task.ProjectName;
            ProgressAndSize = task.OverallProgressAndSize;
            DonePercentage = task.OverallProgressAndSize.Progress;
            Role = task.Role;
            Size = task.OverallProgressAndSize.Size;
            IsDelivered = task.StatusDelivered;
            IsNotStarted = task.StatusNotStarted;
            ApplyState = task.ApplyState;

            // For example, a size of 1000 with 30 percent done gives a remaining size of 700.
            Remaining = Size * (100 - DonePercentage) / 100.0;

            Deadline = dateConverter(task.Deadline);
            StartTime = dateConverter(task.StartTime);
            ProjectGuid = task.ProjectGuid;
            // The start is clamped to the deadline, so StartTime is never later than Deadline.
            if (Deadline < StartTime)
            {
                StartTime = Deadline;
            }

            StatisticsString = string.Format(
                RentaZo.Common.RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.TaskDetails.TaskSizeAndDonePercentage"),
                SizeString,
                DonePercentage
            );

            // WorkingHours stays null until SetScheduleDetails, so GetHoursForDay and MaxHours
            // need that call first.
            IsScheduled = false;
        }

        public Guid ProjectGuid { get; private set; }

        public string ProjectName { get; private set; }

        public int DonePercentage { get; private set; }

        public ushort Role { get; private set; }

        public double Size { get; private set; }

        public bool IsDelivered { get; private set; }

        public bool IsNotStarted { get; private set; }

        public double Remaining { get; private set; }

        public string RemainingString { get; private set; }

        public string StatisticsString { get; private set; }

        public bool StartTimeInPast { get; private set; }

        public bool IsScheduled { get; private set; }

        public int Start { get; private set; }

        public int End { get; private set; }

        public bool DeadlineInThePast { get; private set; }

        public Dictionary<int, double> WorkingHours { get; private set; }

        public DateTime Deadline { get; private set; }

        public DateTime StartTime { get; private set; }

        public UserTaskProgressAndSize ProgressAndSize { get; private set; }

        public TaskApplyState ApplyState { get; private set; }

        #region Private members

        private UC3DefaultUnit defaultUnit;

        #endregion

        public string RoleString
        {
            get
            {
                return CalendarUtils.GetRoleAbbreviationString(Role);
            }
        }

        public string SizeString
        {
            get
            {
                return Size.ToString("N0") + CalendarUtils.DefaultUnitToString(defaultUnit);
            }
        }

        public void SetAsNotScheduled(bool deadlineInThePast)
        {
            DeadlineInThePast = deadlineInThePast;
            IsScheduled = false;
        }

        public void SetScheduleDetails(DateTime scheduleStart, Dictionary<int, double> workingHours, double remaining,
            bool startTimeInPast, int workingDaysCountDuringTask)
        {
            IsScheduled = true;
            DeadlineInThePast = false;
            Remaining = remaining;
            WorkingHours = workingHours;

            StartTimeInPast = startTimeInPast;
            // Start is the day offset of StartTime, floored at 0. End is exclusive: one past the
            // later of Start and the deadline offset. For example, a start offset of -2 and a
            // deadline offset of 3 give Start 0 and End 4.
            Start = Math.Max(0, CalendarUtils.GetDaysBetweenDates(scheduleStart, StartTime));
            End = Math.Max(Start, CalendarUtils.GetDaysBetweenDates(scheduleStart, Deadline)) + 1;

            int daysWithWorkload = WorkingHours.Where(p => p.Value > double.Epsilon).Count();
            // Remaining is truncated to an integer and then integer-divided by the number of days
            // with hours above double.Epsilon. For example, 700 over 3 days gives 233 per day.
            // With no such days the value is 0.
            int remainingPerDay = daysWithWorkload == 0 ? 0 : (int) (Remaining) / daysWithWorkload;
            RemainingString = string.Format(
                RentaZo.Common.RentaZoResourceManager.Instance.GetString("AvailabilityCalendar.TaskDetails.TaskRemainingSize"),
                $"{remainingPerDay} {CalendarUtils.DefaultUnitToString(defaultUnit)}"
            );
        }

        public double GetHoursForDay(int dayIndex)
        {
            if (WorkingHours.ContainsKey(dayIndex))
            {
                return WorkingHours[dayIndex];
            }
            else
            {
                return 0;
            }
        }

        public double MaxHours
        {
            get
            {
                // Needs at least one entry, because Max throws on an empty sequence.
                return WorkingHours.Values.Max();
            }
        }
    }
}
