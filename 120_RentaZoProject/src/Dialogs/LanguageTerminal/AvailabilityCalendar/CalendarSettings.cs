/*
 * Holds the calendar's mode together with the start date, role and deadline that the rest of the
 * calendar measures against. Connected mode stores all three and derives DeadlineDayIndex from the
 * start date and the deadline. Free-browsing mode clears role, deadline and index.
 * SetConnectedModeSettings clears the stored deadline before it delegates to
 * UpdateRoleAndDeadline, so the equality check there cannot skip the recalculation.
 */
using System;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class CalendarSettings
    {
        /// <summary>
        /// Null in free-browsing mode and whenever the day count from start to deadline is
        /// negative. It gets a value only through UpdateRoleAndDeadline, which also sets the role.
        /// </summary>
        public int? DeadlineDayIndex { get; private set; }

        private bool freeBrowsing;
        private ushort? role;
        private DateTime startDate;
        private DateTime? deadline;

        public CalendarSettings()
        {
        }

        public void SetConnectedModeSettings(DateTime startDate, DateTime deadline, ushort role)
        {
            this.startDate = startDate;
            this.freeBrowsing = false;
            this.deadline = null;
            UpdateRoleAndDeadline(deadline, role);
        }

        /// <summary>
        /// The return value tells whether anything changed. When both role and deadline match the
        /// stored values, nothing is recomputed and the method returns false.
        /// </summary>
        public bool UpdateRoleAndDeadline(DateTime deadline, ushort role)
        {
            if (this.role == role &&
                this.deadline == deadline)
            {
                return false;
            }

            this.role = role;
            this.deadline = deadline;
            int daysBetweenStartAndDeadlineDate = CalendarUtils.GetDaysBetweenDates(startDate, deadline);
            // A negative count becomes null rather than a negative index. A count of zero or more
            // is stored as is.
            if (daysBetweenStartAndDeadlineDate < 0)
            {
                DeadlineDayIndex = null;
            }
            else
            {
                DeadlineDayIndex = daysBetweenStartAndDeadlineDate;
            }

            return true;
        }

        public void SetFreeBrowsingSettings(DateTime startDate)
        {
            this.startDate = startDate;
            this.deadline = null;
            DeadlineDayIndex = null;
            this.role = null;
            this.freeBrowsing = true;
        }

        public ushort? Role
        {
            get
            {
                return role;
            }
        }

        public DateTime StartDate
        {
            get
            {
                return startDate;
            }
        }

        public bool IsFreeBrowsing
        {
            get
            {
                return freeBrowsing;
            }
        }
    }
}
