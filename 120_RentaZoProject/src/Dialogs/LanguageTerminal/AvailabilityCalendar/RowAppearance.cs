/*
 * Computes the height of a calendar row from a maximum working-hours value and, in detailed view,
 * from the summed heights of its task detail rows. RecalculateDetailsHeight supplies the hours and
 * the task list and clears the cached details height, which is then summed lazily the next time
 * Height is read in detailed view. Reading Height in detailed view therefore needs a prior
 * RecalculateDetailsHeight call.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.ServerProject;
using System.Windows.Media.Animation;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class RowAppearance
	{
        public bool DetailedView { get; set; }
        public const byte OVERVIEW_TASK_CAPTION_ROW_HEIGHT = 24;
        /// <summary>
        /// Example: if the overview plus details come to 10, the row is 24 + 2 + 16 = 42, since the
        /// body never goes below 16.
        /// </summary>
        public double Height
        {
            get { return OVERVIEW_TASK_CAPTION_ROW_HEIGHT + 2 + Math.Max(16, OverviewHeight + (DetailedView ? getTaskDetailsHeight : 0)); }
        }
        public const double DETAILED_TASK_ROW_CAPTIONS_HEIGHT = 32;
        public const double DETAILED_TASK_ROW_EXTRA_HEIGHT = 25;
        public double OverviewHeight
        {
            get { return CalendarUtils.ConvertHoursToColumnHeight(maxWorkingHours); }
        }
        public int MaxDetailedTaskCount { get { return maxDetailedTasksCount; } }

        private int maxDetailedTasksCount;
        private double maxWorkingHours;
        private List<UserTaskViewModel> taskDetails;

        /// <summary>
        /// Null marks the cached sum as stale. RecalculateDetailsHeight resets it, and
        /// getTaskDetailsHeight fills it.
        /// </summary>
        private double? taskDetailsHeight;

        public void RecalculateDetailsHeight(double maxWorkingHours, List<UserTaskViewModel> taskDetails)
        {
            maxDetailedTasksCount = taskDetails.Count;
            this.maxWorkingHours = maxWorkingHours;
            taskDetailsHeight = null;
            this.taskDetails = taskDetails;
        }

        private double getTaskDetailsHeight
        {
            get
            {
                if (!taskDetailsHeight.HasValue)
                {
                    double tdh = 0;
                    foreach (UserTaskViewModel taskDetail in taskDetails)
                    {
                        // Each task adds a fixed 25 + 32 = 57, plus the column height for its own
                        // MaxHours.
                        tdh += DETAILED_TASK_ROW_EXTRA_HEIGHT + DETAILED_TASK_ROW_CAPTIONS_HEIGHT;
                        tdh += CalendarUtils.ConvertHoursToColumnHeight(taskDetail.MaxHours);
                    }
                    taskDetailsHeight = tdh;
                }
                return taskDetailsHeight.Value;
            }
        }
    }
}
