/*
 * Carries one calendar update; a null member or a false RefreshTasks means that part is absent, as
 * in an update that only replaces the visible user list.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class AvailabilityCalendarUpdateParams
    {
        public DateTime? LastCalendarDay { get; set; }
        public DateTime? Deadline { get; set; }
        public ushort? Role { get; set; }
        public List<Guid> VisibleUserGuids { get; set; }
        public bool RefreshTasks { get; set; }

        public AvailabilityCalendarUpdateParams()
        {
        }
    }
}
