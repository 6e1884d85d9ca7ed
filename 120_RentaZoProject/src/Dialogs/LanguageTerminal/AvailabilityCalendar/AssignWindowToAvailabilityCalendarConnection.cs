/*
 * Links an assignment window to the shared availability calendar window. ShowAvailabilityCalendar
 * stores a distribution seed and computes a virtual assignment in the ProjectDataProvider. It then
 * hands a full update to AvailabilityCalendarManager, which subscribes to CalendarUpdate. The
 * Refresh and Handle methods raise CalendarUpdate only while a subscriber exists, so they do
 * nothing before the calendar is shown or after the manager unsubscribes. The last calendar day of
 * an update is the latest role or project deadline, but never earlier than the date
 * CalendarUtils.GetDateOfNextWeekend gives for today.
 */
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectOperations.Assignment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class AssignWindowToAvailabilityCalendarConnection
    {
        /// <summary>
        /// Kept so getMaxDateOfProjectDeadlines can read the project deadline and LTProjectInfo on
        /// every update.
        /// </summary>
        private ClientServerProjectDetailedInfo serverProjectDetailedInfo;

        public AssignWindowToAvailabilityCalendarConnection(ClientServerProjectDetailedInfo serverProjectDetailedInfo, List<ServerProjectTranslationDocInfo2> selectedDocuments)
        {
            this.serverProjectDetailedInfo = serverProjectDetailedInfo;
            ServerUrl = serverProjectDetailedInfo.ServerUrl;
            ServerProjectGuid = serverProjectDetailedInfo.ServerProjectInfo.Guid;
            ServerProjectName = serverProjectDetailedInfo.Name;
            this.ProjectDataProvider = new ProjectDataProvider(serverProjectDetailedInfo, selectedDocuments);
        }

        public string ServerUrl { get; }
        public Guid ServerProjectGuid { get; }
        public string ServerProjectName { get; }
        public ProjectDataProvider ProjectDataProvider { get; }

        /// <summary>
        /// Seed from the last ShowAvailabilityCalendar call; HandleVirtualAssignmentChange reuses
        /// it, so recomputed assignments use the same seed.
        /// </summary>
        private int distributeRandomSeed;

        public event Action<AvailabilityCalendarUpdateParams> CalendarUpdate;
        /// <summary>
        /// True while any handler is attached; AvailabilityCalendarManager attaches one in
        /// ShowAttachedCalendar and removes it in Detach, or when another connection or free
        /// browsing takes over.
        /// </summary>
        public bool IsConnectedToCalendar => CalendarUpdate != null;

        public void ShowAvailabilityCalendar(
            ushort role,
            Dictionary<ushort, DateTime> roleDeadlines,
            List<Guid> visibleUsers,
            AutoAssignmentParams autoAssignmentParams,
            int distributeRandomSeed)
        {
            this.distributeRandomSeed = distributeRandomSeed;

            // The assignment is computed before the update is built and the calendar is shown, so
            // the ProjectDataProvider handed to the window already holds it.
            this.ProjectDataProvider.HandleNewVirtualAssignment(role, autoAssignmentParams, distributeRandomSeed);
            var calendarUpdateParams = assembleCalendarUpdateParams(role, roleDeadlines, visibleUsers);
            AvailabilityCalendarManager.Instance.ShowAttachedCalendar(this, calendarUpdateParams);
        }

        public void RefreshCalendar(ushort role, Dictionary<ushort, DateTime> roleDeadlines, List<Guid> visibleUsers)
        {
            if (IsConnectedToCalendar)
            {
                CalendarUpdate(assembleCalendarUpdateParams(role, roleDeadlines, visibleUsers));
            }
        }

        public void HandleVisibleUserListChange(List<Guid> visibleUsers)
        {
            if (IsConnectedToCalendar)
            {
                // Only VisibleUserGuids is set; the other members stay null and RefreshTasks stays
                // false, so this update carries just the new user list.
                CalendarUpdate(new AvailabilityCalendarUpdateParams()
                {
                    VisibleUserGuids = visibleUsers,
                });
            }
        }

        public void HandleVirtualAssignmentChange(ushort role, Dictionary<ushort, DateTime> roleDeadlines, AutoAssignmentParams autoAssignmentParams)
        {
            if (!IsConnectedToCalendar)
            {
                return;
            }

            // The returned flag decides whether the calendar needs new tasks; when it is false, no
            // update is raised.
            var virtualAssignmentIsDifferentFromExisting = this.ProjectDataProvider.HandleNewVirtualAssignment(role, autoAssignmentParams, this.distributeRandomSeed);

            if (virtualAssignmentIsDifferentFromExisting)
            {
                CalendarUpdate(new AvailabilityCalendarUpdateParams()
                {
                    RefreshTasks = true,
                    Deadline = roleDeadlines[role],
                    LastCalendarDay = getMaxDateOfProjectDeadlines(roleDeadlines.Values.ToArray()),
                    Role = role,
                });
            }
        }

        private DateTime getMaxDateOfProjectDeadlines(params DateTime[] roleDeadlines)
        {
            // The project deadline is always added, so Max never sees an empty list, even when
            // roleDeadlines is empty.
            var dates = roleDeadlines.ToList();
            if (this.serverProjectDetailedInfo.LTProjectInfo == null)
            {
                dates.Add(this.serverProjectDetailedInfo.ServerProjectInfo.Deadline);
            }
            dates.Add(this.serverProjectDetailedInfo.ServerProjectInfo.Deadline);
            // Only the date part counts; if the latest deadline falls before the date returned for
            // today, that returned date becomes the last calendar day.
            var max = dates.Max().Date;
            var today = CalendarUtils.GetDateOfNextWeekend(DateTime.Now.Date);
            return max > today ? max : today;
        }

        private AvailabilityCalendarUpdateParams assembleCalendarUpdateParams(ushort role, Dictionary<ushort, DateTime> roleDeadlines, List<Guid> visibleUsers)
        {
            // Throws KeyNotFoundException when roleDeadlines has no entry for role, so callers
            // must include the current role.
            var roleDeadline = roleDeadlines[role];

            return new AvailabilityCalendarUpdateParams()
            {
                LastCalendarDay = getMaxDateOfProjectDeadlines(roleDeadlines.Values.ToArray()),
                Role = role,
                Deadline = roleDeadline,
                VisibleUserGuids = visibleUsers,
                RefreshTasks = true,
            };
        }
    }
}
