using System;

namespace RentaZo.Translation.LTTimeLogging.Common.Helpers
{
    /// <summary>
    /// The date timelogs are sent with (written from its callers, the timelog uploaders; no part holds it).
    /// </summary>
    public static class CurrentDateHelper
    {
        /// <summary>Today's date on the user's computer.</summary>
        public static DateTime GetLocalCurrentDate() => DateTime.Today;
    }
}
