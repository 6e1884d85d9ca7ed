/*
 * Flags telling DataChanged subscribers which aspect of a user's availability data changed.
 */
namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class UserAvailabilityDataChangedArgs
    {
        public bool TasksChanged { get; set; }

        public bool DeadlineAndRoleChanged { get; set; }

        public bool VisibleDaysChanged { get; set; }
    }
}
