/*
 * Reads three synchronization limits from the application's appSettings once, in the static
 * constructor, and exposes them as an int row limit and two TimeSpan values. Each setting falls
 * back to a default (100 rows, 6 hours, 2 seconds) when its key is missing or empty.
 */
using System;

namespace RentaZo.Project.ClientImplementation.Network
{
    /// <summary>
    /// Configurable settings of the client synchronization method.
    /// </summary>
    public class ClientSynchSettings
    {
        public static readonly int RowNumUploadLimitAtDocSynchronization;

        private static readonly int timeLimitInMinutesForFullSynchronization;
        public static readonly TimeSpan TimeLimitInMinutesForFullSynchronization;

        public static readonly int timeLimitInSecForAutoSyncDisable;
        public static readonly TimeSpan TimeLimitInSecForAutoSyncDisable;

        static ClientSynchSettings()
        {
            // if not given, then default = 100
            RowNumUploadLimitAtDocSynchronization = 100;
            // A key that is present but not numeric makes int.Parse throw inside the static
            // constructor, which surfaces as a TypeInitializationException on first use of the
            // class.
            var rowNumLimit = System.Configuration.ConfigurationManager.AppSettings["Synchronization.RowNumUploadLimitAtDocSynchronization"]; ;
            if (!string.IsNullOrEmpty(rowNumLimit))
                RowNumUploadLimitAtDocSynchronization = int.Parse(rowNumLimit);

            // if not given, then default = 6 hours
            timeLimitInMinutesForFullSynchronization = 6 * 60;
            var timeLimitMinutesStr = System.Configuration.ConfigurationManager.AppSettings["Synchronization.TimeLimitInMinutesForFullSynchronization"];
            if (!string.IsNullOrEmpty(timeLimitMinutesStr))
                timeLimitInMinutesForFullSynchronization = int.Parse(timeLimitMinutesStr);
            // The TimeSpan is built after any override is applied, e.g. a configured 90 gives 1
            // hour 30 minutes, and the default 360 gives 6 hours.
            TimeLimitInMinutesForFullSynchronization = TimeSpan.FromMinutes(timeLimitInMinutesForFullSynchronization);

            // if not given, then default = 2 secs
            timeLimitInSecForAutoSyncDisable = 2;
            var timeLimitSecForConflictStr = System.Configuration.ConfigurationManager.AppSettings["Synchronization.TimeLimitInSecForAutoSyncDisable"];
            if (!string.IsNullOrEmpty(timeLimitSecForConflictStr))
                timeLimitInSecForAutoSyncDisable = int.Parse(timeLimitSecForConflictStr);
            // Built the same way from seconds, e.g. a configured 5 gives a five-second span.
            TimeLimitInSecForAutoSyncDisable = TimeSpan.FromSeconds(timeLimitInSecForAutoSyncDisable);
        }
    }
}
