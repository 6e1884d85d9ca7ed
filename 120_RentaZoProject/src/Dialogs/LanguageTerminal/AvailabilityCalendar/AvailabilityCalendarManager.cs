/*
 * Keeps one application-wide manager that forwards updates from at most one assignment connection
 * to the calendar window. ShowAttachedCalendar puts the window in attached mode, creating it if
 * needed, and moves the CalendarUpdate subscription to the new connection.
 * ShowFreeBrowsingCalendar and Detach drop that connection. Updates are forwarded with
 * createIfNotCreated false, so they never ask for a new window.
 */
using System;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class AvailabilityCalendarManager
    {
        private static AvailabilityCalendarManager instance;

        private AvailabilityCalendarManager()
        {
        }

        private AssignWindowToAvailabilityCalendarConnection connection;

        public static AvailabilityCalendarManager Instance
        {
            get
            {
                // Created lazily on the first access to Instance.
                if (instance == null)
                {
                    instance = new AvailabilityCalendarManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Server of the calendar last shown, set by both show methods; Detach leaves it unchanged.
        /// </summary>
        public string ServerUrl { get; private set; }

        private void invokeOnCalendarWindow(Action<AvailabilityCalendarWindow> action, bool createIfNotCreated)
        {
            AvailabilityCalendarWindow.InvokeOnCalendarWindow(action, createIfNotCreated);
        }

        public void ShowAttachedCalendar(AssignWindowToAvailabilityCalendarConnection connection, AvailabilityCalendarUpdateParams updateParams)
        {
            ServerUrl = connection.ServerUrl;
            invokeOnCalendarWindow(cw =>
            {
                // Role, Deadline and LastCalendarDay are read with .Value, which throws if any of
                // them is null; assembleCalendarUpdateParams in the connection sets all three.
                cw.InitAttachedMode(
                    connection.ServerUrl,
                    connection.ServerProjectGuid,
                    connection.ServerProjectName,
                    updateParams.Role.Value,
                    updateParams.Deadline.Value,
                    updateParams.LastCalendarDay.Value,
                    updateParams.VisibleUserGuids,
                    connection.ProjectDataProvider);
            },
            createIfNotCreated: true);

            // The previous connection is unsubscribed first, so only the newest connection's
            // updates reach the window; passing the same connection again removes it and adds it
            // back, leaving one subscription.
            if (this.connection != null)
            {
                this.connection.CalendarUpdate -= this.handleCalendarUpdate;
            }

            this.connection = connection;
            connection.CalendarUpdate += this.handleCalendarUpdate;
        }

        private void handleCalendarUpdate(AvailabilityCalendarUpdateParams calendarUpdateParams)
        {
            if (calendarUpdateParams == null)
            {
                return;
            }
            invokeOnCalendarWindow(cw =>
            {
                cw.UpdateCalendar(calendarUpdateParams);
            },
            createIfNotCreated: false);
        }

        public void ShowFreeBrowsingCalendar(string serverUrl)
        {
            ServerUrl = serverUrl;
            if (connection != null)
            {
                connection.CalendarUpdate -= this.handleCalendarUpdate;
                connection = null;
            }
            invokeOnCalendarWindow(cw =>
            {
                cw.InitFreeBrowsingMode(serverUrl);
                cw.Activate();
            },
            createIfNotCreated: true);
        }

        public void Detach(AssignWindowToAvailabilityCalendarConnection connection)
        {
            // The window falls back to free browsing only when the detaching connection is the one
            // attached; otherwise it keeps showing the other connection.
            if (this.connection == connection)
            {
                this.connection = null;
                invokeOnCalendarWindow(cw => cw.FallbackToFreeBrowsingMode(connection.ServerUrl), createIfNotCreated: false);
            }
            // Runs in either case; removing a handler that is not attached has no effect.
            connection.CalendarUpdate -= this.handleCalendarUpdate;
        }
    }
}
