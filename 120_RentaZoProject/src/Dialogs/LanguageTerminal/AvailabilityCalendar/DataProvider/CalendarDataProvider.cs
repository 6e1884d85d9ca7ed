using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Controls;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.FilterControl;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.DataProvider
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, AvailabilityCalendarWindow and
    /// AvailabilityControl.) How the calendar is opened: attached to a server project being assigned,
    /// or browsing the users freely.
    /// </summary>
    public enum AvailabilityCalendarMode
    {
        AttachedMode,
        FreeBrowsingMode
    }

    /// <summary>
    /// The rows of the calendar, or the error that kept them from being made.
    /// </summary>
    public class CalendarDataResult
    {
        public CalendarDataResult(List<UserAvailabilityDataContext> availabilities)
        {
            Availabilities = availabilities;
        }

        public CalendarDataResult(Exception exception)
        {
            Exception = exception;
        }

        public List<UserAvailabilityDataContext> Availabilities { get; private set; }

        public Exception Exception { get; private set; }

        public bool ErrorHappened
        {
            get { return Exception != null; }
        }
    }

    /// <summary>
    /// (In no part of the first commit; written from its callers, AvailabilityCalendarWindow and
    /// AvailabilityControl.) Fetches from the server the users with their tasks and daily capacities,
    /// and the filter data, keeps them until cleared, and turns them into the calendar's rows: each
    /// user's tasks (with the tentative ones of the project being assigned, in attached mode)
    /// scheduled onto the user's capacity. Days are counted in the organization's time zone.
    /// </summary>
    public class CalendarDataProvider
    {
        /// <summary>
        /// The working day the organization's daily throughputs are counted for.
        /// </summary>
        private const double workingHoursPerDay = 8;

        private string serverUrl;
        private Guid? serverProjectGuid;
        private ProjectDataProvider projectDataProvider;
        private GetUsersTasksResponse cachedUsersTasks;
        private FilterControlData cachedFilterData;
        private TimeZoneInfo organizationTimeZone = TimeZoneInfo.Local;

        public CalendarDataProvider()
        {
            StartDate = DateTime.Today;
        }

        /// <summary>
        /// The first day of the calendar (today in the organization's time zone).
        /// </summary>
        public DateTime StartDate { get; private set; }

        /// <summary>
        /// Whether the organization's time zone differs from this machine's.
        /// </summary>
        public bool TimezoneMismatch { get; private set; }

        /// <summary>
        /// Free browsing on the given server.
        /// </summary>
        public void UpdateSource(string serverUrl)
        {
            setSource(serverUrl, null, null);
        }

        /// <summary>
        /// Attached to a server project: its tentative assignments are shown with the users' tasks.
        /// </summary>
        public void UpdateSource(string serverUrl, Guid serverProjectGuid, ProjectDataProvider projectDataProvider)
        {
            setSource(serverUrl, serverProjectGuid, projectDataProvider);
        }

        private void setSource(string serverUrl, Guid? serverProjectGuid, ProjectDataProvider projectDataProvider)
        {
            // Another server has other users: nothing fetched before is kept.
            if (this.serverUrl != serverUrl)
            {
                ClearCachedData(true);
            }
            this.serverUrl = serverUrl;
            this.serverProjectGuid = serverProjectGuid;
            this.projectDataProvider = projectDataProvider;
        }

        public FilterControlData GetCachedFilterData()
        {
            return cachedFilterData;
        }

        public FilterControlData DownloadFilterData()
        {
            var manager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
            cachedFilterData = new FilterControlData(manager.GetAvailabilityCalendarFilterData());
            return cachedFilterData;
        }

        /// <summary>
        /// Drops the fetched tasks and capacities (and the filter data when asked), so they are fetched
        /// again.
        /// </summary>
        public void ClearCachedData(bool clearFilterData)
        {
            cachedUsersTasks = null;
            if (clearFilterData)
            {
                cachedFilterData = null;
            }
        }

        /// <summary>
        /// A server (UTC) time as a time of the organization's time zone.
        /// </summary>
        public DateTime ConvertDate(DateTime date)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc), organizationTimeZone);
        }

        public Task<CalendarDataResult> PrepareCalendarDataAsync(int scheduleStartOffset, int calendarSize, CalendarSettings calendarSettings)
        {
            return Task.Run(() =>
            {
                try
                {
                    return new CalendarDataResult(prepareCalendarData(scheduleStartOffset, calendarSize, calendarSettings));
                }
                catch (Exception e)
                {
                    return new CalendarDataResult(e);
                }
            });
        }

        private List<UserAvailabilityDataContext> prepareCalendarData(int scheduleStartOffset, int calendarSize, CalendarSettings calendarSettings)
        {
            var usersTasks = cachedUsersTasks;
            if (usersTasks == null)
            {
                var manager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
                usersTasks = manager.GetUsersTasks(DateTime.UtcNow.Date, DateTime.UtcNow.Date.AddDays(calendarSize));
                cachedUsersTasks = usersTasks;
            }

            organizationTimeZone = findTimeZone(usersTasks.OrganizationTimeZoneId);
            TimezoneMismatch = organizationTimeZone.BaseUtcOffset != TimeZoneInfo.Local.BaseUtcOffset;
            StartDate = ConvertDate(DateTime.UtcNow).Date;

            var settings = usersTasks.OrganizationSettings;
            UC3DefaultUnit defaultUnit = settings?.DefaultUnit ?? UC3DefaultUnit.TotalWordCount;
            var throughput = new UserThroughput(defaultUnit,
                getDailyThroughput(settings, UC3ProjectActivities.Translator),
                getDailyThroughput(settings, UC3ProjectActivities.Reviewer1),
                getDailyThroughput(settings, UC3ProjectActivities.Reviewer2),
                workingHoursPerDay);

            var tasks = usersTasks.Tasks.Select(t => new UserTask(t.ProjectName, t.ProjectGuid, t.UserName, t.UserId, t.Role, t.TargetLang,
                t.Deadline, t.StartTime, t.StatusDelivered, t.StatusNotStarted, new UserTaskProgressAndSize(t.Progress, t.Size), TaskApplyState.Applied)).ToList();
            if (projectDataProvider != null)
            {
                // The project being assigned: its tasks on the server are replaced by the tentative ones.
                tasks.RemoveAll(t => t.ProjectGuid == serverProjectGuid);
                tasks.AddRange(projectDataProvider.GenerateTasks(defaultUnit, CancellationToken.None));
            }

            var availabilities = new List<UserAvailabilityDataContext>();
            foreach (var user in usersTasks.UserList)
            {
                var capacity = new UserCapacity(StartDate, usersTasks.Capacities.Where(c => c.UserId == user.Guid).ToArray(), calendarSize);
                var userTasks = tasks.Where(t => t.UserGuid == user.Guid).Select(t => new UserTaskViewModel(t, defaultUnit, ConvertDate)).ToList();
                capacity.ScheduleTasks(userTasks, throughput, scheduleStartOffset);
                availabilities.Add(new UserAvailabilityDataContext(throughput, capacity, user.Name, user.Guid, user.LanguagePairs, calendarSettings, user.IsInternalVendor));
            }
            return availabilities;
        }

        private static int getDailyThroughput(RentaZo.Networking.Common.LanguageTerminal.Data.LTDefaultUnitSettings settings, UC3ProjectActivities activity)
        {
            return settings?.LinguistThroughput?.FirstOrDefault(t => t.Activity == activity)?.Amount ?? 0;
        }

        private static TimeZoneInfo findTimeZone(string timeZoneId)
        {
            if (string.IsNullOrEmpty(timeZoneId))
                return TimeZoneInfo.Local;
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (TimeZoneNotFoundException)
            {
                return TimeZoneInfo.Local;
            }
        }
    }
}
