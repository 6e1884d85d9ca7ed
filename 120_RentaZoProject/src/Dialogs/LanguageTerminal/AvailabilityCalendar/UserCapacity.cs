/*
 * Keeps one user's per-day capacity list, indexed by day offset from StartDate, and the tasks
 * scheduled into it. The list is built either from server capacity records or as default days.
 * ScheduleTasks clears the reservations, hands the tasks and this object to TaskScheduler, then
 * sums each day's scheduled task hours into that day's working hours and raises SchedulingChanged.
 * MaxWorkingHours follows the largest available hours of any working day added, and callers use it
 * for row sizing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.DataProvider;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class UserCapacity
    {
        public DateTime StartDate { get; private set; }

        public DateTime EndDate
        {
            get
            {
                // Based on the constructor's day count, so days added later by SetSize do not move
                // it.
                return StartDate.AddDays(_daysAhead);
            }
        }

        /// <summary>
        /// Raised only by addCapacity, and only for working days.
        /// </summary>
        public double MaxWorkingHours { get; set; }

        public event Action SchedulingChanged;

        #region Private members

        private int scheduleStartOffset;

        private List<UserTaskViewModel> tasks = new List<UserTaskViewModel>();

        private int _daysAhead;

        private List<DailyCapacity> dailyCapacities { get; set; }

        public List<UserTaskViewModel> ScheduledTasks { get; private set; } = new List<UserTaskViewModel>();

        #endregion

        public UserCapacity(DateTime startDate, int daysAhead)
        {
            // The date is truncated so that day offsets count whole days.
            StartDate = startDate.Date;
            _daysAhead = daysAhead;
            generateCapacities(daysAhead);
        }

        /// <summary>
        /// Records are sorted by day and mapped to offsets from StartDate. Records before the start
        /// are skipped, and gaps are filled with default days. For a repeated day only the first
        /// record counts, because the index equals Count only once. For example, records at offsets
        /// 2 and 0 give [record 0, default, record 2], then the list is padded to daysAhead.
        /// Records beyond daysAhead extend the list.
        /// </summary>
        public UserCapacity(DateTime startDate, RentaZo.Networking.Common.ServerProject.UserCapacity[] capacities, int daysAhead)
        {
            StartDate = startDate.Date;
            _daysAhead = daysAhead;
            if (capacities.Any())
            {
                List<RentaZo.Networking.Common.ServerProject.UserCapacity> orderedCapacities = capacities.OrderBy(c => c.Day).ToList();

                this.dailyCapacities = new List<DailyCapacity>(daysAhead);
                foreach (var serverCapacity in orderedCapacities)
                {
                    int workingDayIndex = CalendarUtils.GetDaysBetweenDates(this.StartDate, serverCapacity.Day);
                    if (workingDayIndex >= 0)
                    {
                        while (workingDayIndex > this.dailyCapacities.Count)
                        {
                            this.addCapacity(new DailyCapacity(null));
                        }

                        if (workingDayIndex == this.dailyCapacities.Count)
                        {
                            this.addCapacity(new DailyCapacity(availableHours: serverCapacity.Hours));
                        }
                    }
                }

                while (daysAhead > this.dailyCapacities.Count)
                {
                    this.addCapacity(new DailyCapacity(null));
                }
            }
            else
            {
                generateCapacities(daysAhead);
            }
        }

        /// <summary>
        /// The tasks and offset are stored for RescheduleTasks. Reservations are cleared before
        /// scheduling, and daily hours are recomputed afterwards from the tasks the scheduler
        /// marked as scheduled.
        /// </summary>
        public void ScheduleTasks(List<UserTaskViewModel> tasks, UserThroughput throughput, int scheduleStartOffset)
        {
            this.tasks = tasks;
            this.scheduleStartOffset = scheduleStartOffset;
            reinit(scheduleStartOffset);
            TaskScheduler.ScheduleTasks(throughput, this.tasks, this, scheduleStartOffset);
            recalculateDailyCapacities();
            ScheduledTasks = this.tasks.Where(t => t.IsScheduled).ToList();

            SchedulingChanged?.Invoke();
        }

        public void RescheduleTasks(UserThroughput throughput, int scheduleStartOffset)
        {
            ScheduleTasks(tasks, throughput, scheduleStartOffset);
        }

        public int ScheduleStartOffset
        {
            get
            {
                return scheduleStartOffset;
            }
        }

        public int TaskCount
        {
            get
            {
                return tasks.Count;
            }
        }

        public DailyCapacity this[int index]
        {
            get
            {
                return dailyCapacities[index];
            }
        }

        public void ReserveHours(int day, double amount)
        {
            dailyCapacities[day].Reserve(amount);
        }

        /// <summary>
        /// A day past the end of the list reports a non-working day with 0 hours. Negative
        /// reservable hours are clamped to 0.
        /// </summary>
        public bool IsWorkingDay(int day, out double reservableHours)
        {
            if (dailyCapacities.Count <= day)
            {
                reservableHours = 0;
                return false;
            }

            bool isWorkingDay = dailyCapacities[day].IsWorkingDay;
            reservableHours = isWorkingDay ? dailyCapacities[day].ReservableHours : 0;
            reservableHours = Math.Max(0, reservableHours);
            return isWorkingDay;
        }

        public bool IsOverloaded()
        {
            // A user counts as overloaded when any working day has extra hours above
            // double.Epsilon.
            return dailyCapacities.Any(c => c.IsWorkingDay && c.ExtraHours > double.Epsilon);
        }

        public void SetSize(int size)
        {
            while (this.dailyCapacities.Count < size)
            {
                this.addCapacity(new DailyCapacity(null));
            }
        }

        /// <summary>
        /// Sums the reservable hours of working days from the schedule start offset through
        /// dayIndex inclusive, and stops at the end of the list. For example, offset 1 and day 3
        /// add days 1, 2 and 3. A dayIndex below the offset gives 0.
        /// </summary>
        public double GetFreeWorkingHoursUntilDay(int dayIndex)
        {
            double freeHours = 0;
            for (int i = scheduleStartOffset; i <= dayIndex; ++i)
            {
                if (dailyCapacities.Count <= i)
                {
                    break;
                }

                if (dailyCapacities[i].IsWorkingDay)
                {
                    freeHours += dailyCapacities[i].ReservableHours;
                }
            }

            return freeHours;
        }

        public double GetRemainingSizeWithMissedDeadline()
        {
            double result = 0;

            foreach (UserTaskViewModel task in tasks.Where(t => t.DeadlineInThePast))
            {
                result += task.Remaining;
            }

            return result;
        }

        /// <summary>
        /// The task's IsScheduled flag is checked first, so GetHoursForDay is only called on tasks
        /// that have working hours.
        /// </summary>
        public IEnumerable<UserTaskViewModel> GetScheduledTasksOfDay(int dayIndex)
        {
            return tasks.Where(t =>
                t.IsScheduled &&
                t.GetHoursForDay(dayIndex) > double.Epsilon
            );
        }

        #region Helper methods
        private void reinit(int scheduleStartOffset)
        {
            for (int i = 0; i < dailyCapacities.Count; ++i)
            {
                // Days before the schedule start offset are cleared with true and all later days
                // with false.
                dailyCapacities[i].ClearReserved(i < scheduleStartOffset);
            }
        }

        /// <summary>
        /// All scheduled hours for a day are summed under the single Applied key. For example,
        /// tasks with 3h and 2h on day 4 give {Applied: 5} for that day.
        /// </summary>
        private void recalculateDailyCapacities()
        {
            for (int i = 0; i < dailyCapacities.Count; ++i)
            {
                DailyCapacity capacity = dailyCapacities[i];
                Dictionary<Data.TaskApplyState, double> workCapDict = new Dictionary<Data.TaskApplyState, double>();

                foreach (UserTaskViewModel task in tasks.Where(t => t.IsScheduled))
                {
                    double dayAmount;
                    if (task.WorkingHours.TryGetValue(i, out dayAmount))
                    {
                        double amountOfStatus;
                        if (workCapDict.TryGetValue(Data.TaskApplyState.Applied, out amountOfStatus))
                        {
                            amountOfStatus += dayAmount;
                            workCapDict[Data.TaskApplyState.Applied] = amountOfStatus;
                        }
                        else
                        {
                            workCapDict.Add(Data.TaskApplyState.Applied, dayAmount);
                        }
                    }
                }

                capacity.SetWorkingHours(workCapDict);
            }
        }

        private void generateCapacities(int daysAhead)
        {
            dailyCapacities = new List<DailyCapacity>(daysAhead);
            for (int i = 0; i < daysAhead; ++i)
            {
                addCapacity(new DailyCapacity(null));
            }
        }

        private void addCapacity(DailyCapacity capacity)
        {
            dailyCapacities.Add(capacity);
            if (capacity.IsWorkingDay && capacity.AvailableHours > MaxWorkingHours)
            {
                MaxWorkingHours = capacity.AvailableHours;
            }
        }
        #endregion
    }
}
