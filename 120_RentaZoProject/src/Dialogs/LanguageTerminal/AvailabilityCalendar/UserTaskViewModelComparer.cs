/*
 * Orders tasks by deadline, then start time, then project name, then apply state. The apply-state
 * ranks are Tentative below Pending below Applied, so an ascending sort puts tentative tasks first
 * when all earlier keys are equal.
 */
using System.Collections.Generic;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class UserTaskViewModelComparer : IComparer<UserTaskViewModel>
    {
        private static Dictionary<TaskApplyState, int> taskApplyStateOrder = new Dictionary<TaskApplyState, int>
        {
            { TaskApplyState.Applied, 2},
            { TaskApplyState.Pending, 1},
            { TaskApplyState.Tentative, 0}
        };

        public int Compare(UserTaskViewModel x, UserTaskViewModel y)
        {
            int deadlineOrder = x.Deadline.CompareTo(y.Deadline);
            if (deadlineOrder != 0)
            {
                return deadlineOrder;
            }

            int startTimeOrder = x.StartTime.CompareTo(y.StartTime);
            if (startTimeOrder != 0)
            {
                return startTimeOrder;
            }

            int projectNameOrder = x.ProjectName.CompareTo(y.ProjectName);
            if (projectNameOrder != 0)
            {
                return projectNameOrder;
            }

            // Both apply states must be keys in the rank table, otherwise the lookup throws.
            return taskApplyStateOrder[x.ApplyState].CompareTo(taskApplyStateOrder[y.ApplyState]);
        }
    }
}
