using System;
using RentaZo.Common;

namespace RentaZo.Translation.LTTimeLogging.Common.ViewModels
{
    /// <summary>
    /// A logged or proposed amount of time in hours and minutes, with a Ready flag that tells
    /// whether the value is known yet (written from its callers: DocumentTimelog, RoleViewModel,
    /// the logging view models; no part holds it).
    /// </summary>
    public class LogTime
    {
        private int totalMinutes;

        public int Hours => totalMinutes / 60;

        public int Minutes => totalMinutes % 60;

        /// <summary>False until the value is loaded or entered.</summary>
        public bool Ready { get; set; }

        public LogTime(int hours, int minutes, bool ready)
        {
            totalMinutes = hours * 60 + minutes;
            Ready = ready;
        }

        public static LogTime NoTime(bool ready = false) => new LogTime(0, 0, ready);

        public static LogTime WholeDay(bool ready = false) => new LogTime(24, 0, ready);

        public static LogTime FromMinutes(int minutes) => new LogTime(0, minutes, true);

        public int ToMinutes() => totalMinutes;

        public static LogTime operator -(LogTime a, LogTime b) => new LogTime(0, a.totalMinutes - b.totalMinutes, a.Ready && b.Ready);

        public static bool operator <(LogTime a, LogTime b) => a.totalMinutes < b.totalMinutes;

        public static bool operator >(LogTime a, LogTime b) => a.totalMinutes > b.totalMinutes;

        /// <summary>Hours and minutes as the user reads them, e.g. "1:05".</summary>
        public string ToLocalizedString()
        {
            string sign = totalMinutes < 0 ? "-" : "";
            int abs = Math.Abs(totalMinutes);
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}{1}:{2:00}", sign, abs / 60, abs % 60);
        }

        public override string ToString() => ToLocalizedString();
    }
}
