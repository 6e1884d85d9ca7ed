using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.DataProvider;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class TaskScheduler
    {
        public static void ScheduleTasks(
            UserThroughput throughput,
            IEnumerable<UserTaskViewModel> tasks,
            UserCapacity capacity,
            int scheduleStartOffset)
        {
            // Tasks are handled by earliest deadline, and each one reserves hours on the shared
            // capacity, so earlier deadlines get first claim on free hours.
            foreach (UserTaskViewModel t in tasks.OrderBy(t => t.Deadline))
                scheduleTask(throughput, capacity, t, scheduleStartOffset);
        }

        ///<summary>
        /// Schedules a task to the user's availability according to the following logic:
        /// 
        ///   days  <remaining work hours> / <throughput> = <required days> 
        ///   hours (<required days> / <working days>) = <task-h / available-h per working day>
        ///   
        ///   starting from scheduleStartDate, the task is scheduled to the first working day, 
        ///   the number of hours that throughput and remaining hours suggest (but not more than charged 
        ///   for that day).
        ///   
        ///   if there is remaining hours left the logic continues from the next day spending the
        ///   available hours until remaining reaches 0.
        ///   
        ///   when the day exceeds the deadline, remaining hours are scheduled to all working days
        ///   in the period, regardless of the available hours. user to be charged for overtime.
        ///</summary>
        private static void scheduleTask(
            UserThroughput throughput,
            UserCapacity userCapacity,
            UserTaskViewModel task,
            int scheduleStartOffset)
        {
            // The time of day is dropped so the checks below compare whole days.
            DateTime scheduleStartDate = userCapacity.StartDate.AddDays(scheduleStartOffset).Date;

            // A deadline before the schedule start means the task is overdue and is not scheduled.
            if (task.Deadline.Date < scheduleStartDate)
            {
                task.SetAsNotScheduled(deadlineInThePast: true);
                return;
            }
            // A task starting after the calendar ends is not scheduled, but it is not overdue.
            if (task.StartTime.Date > userCapacity.EndDate)
            {
                task.SetAsNotScheduled(deadlineInThePast: false);
                return;
            }

            double remainingHours = getRemainingHoursOfTask(throughput, task.Role,
                task.ProgressAndSize, task.Remaining);

            // When the task's start time is earlier than the schedule start, scheduling begins at
            // the schedule start offset rather than at the task's own start.
            bool scheduleWithoutStartTime = scheduleStartDate > task.StartTime;
            int startIndex = scheduleWithoutStartTime
                ? scheduleStartOffset
                : CalendarUtils.GetDaysBetweenDates(userCapacity.StartDate, task.StartTime);

            int endIndex = CalendarUtils.GetDaysBetweenDates(userCapacity.StartDate, task.Deadline);

            //the days the task will be scheduled to
            List<int> workingDaysOfTask = new List<int>();
            //<day index, hours taken from user calendar>
            Dictionary<int, double> calendarConsumptionByDay = new Dictionary<int, double>();

            // Scheduling stops at the deadline day or as soon as the remaining hours are used up,
            // whichever comes first.
            for (int i = startIndex; i <= endIndex && remainingHours > double.Epsilon; i++)
            {
                double availableHours;
                if (userCapacity.IsWorkingDay(i, out availableHours))
                {
                    workingDaysOfTask.Add(i);
                    // A day never gets more than its available hours here; e.g. 10 remaining with
                    // 8 available reserves 8 and leaves 2.
                    double hoursToBeScheduled = Math.Min(remainingHours, availableHours);

                    userCapacity.ReserveHours(i, hoursToBeScheduled);

                    remainingHours -= hoursToBeScheduled;
                    calendarConsumptionByDay.Add(i, hoursToBeScheduled);
                }
                else
                {
                    // Non-working days in the range are still recorded with 0 hours, so the map
                    // covers every day the loop visited.
                    calendarConsumptionByDay.Add(i, 0);
                }
            }

            if (remainingHours > 0) // deadline is missed. remaining hours will be scheduled to the overtime account of the user
            {
                // Overtime is spread evenly over the task's working days, ignoring their available
                // hours; e.g. 6 leftover hours over 3 working days adds 2 hours to each.
                double hours = remainingHours / workingDaysOfTask.Count;
                foreach (int i in workingDaysOfTask)
                {
                    userCapacity.ReserveHours(i, hours);
                    calendarConsumptionByDay[i] += hours;
                }
            }

            // If the loop ran no days at all, one zero entry at the start day keeps the schedule
            // details non-empty.
            if (!calendarConsumptionByDay.Any())
                calendarConsumptionByDay.Add(startIndex, 0);

            task.SetScheduleDetails(userCapacity.StartDate, calendarConsumptionByDay, task.Remaining, scheduleWithoutStartTime, workingDaysOfTask.Count);
        }


        /// <summary>
        /// This methods calculates the remaining hours base on the task throughput.
        /// Whether the result is realistic or not, depends on the quality of the throughput values.
        /// </summary>
        private static double getRemainingHoursOfTask(
            UserThroughput throughput, 
            ushort role, 
            UserTaskProgressAndSize taskProgressAndSize,
            double remainingSize)
        {
            // Remaining size is divided by the role's hourly amount; e.g. 12 remaining at 3 per
            // hour gives 4 hours.
            return remainingSize / throughput.GetHourlyAmountOfRole(role);
        }
    }
}
