/*
 * Holds the fixed names of the named mutexes through which the client, server, backup and search
 * processes coordinate.
 */
namespace RentaZo.Common.Application
{
    public static class AppMutexNames
    {
        /// <summary>
        /// A named mutex is matched only by its exact name, so every program that opens one must
        /// use the identical string.
        /// </summary>
        public static string RentaZoClientRunning = "RentaZoClientIsRunningMutex";

        /// <summary>
        /// Some values are bare GUID strings or carry a GUID suffix; they must stay exactly as
        /// written for separate processes to meet on the same mutex.
        /// </summary>
        public static string RentaZoClientSingleInstance = "079cb689-75af-45ba-a1b4-8115b4ba9bfa";

        public static string RentaZoClientNotAllowedToStart = "RentaZoClientNotAllowedToStart";

        public static string RentaZoClientShouldShutDown = "RentaZoClientShouldShutDown_669243E0-0613-40DE-A541-E3B075E1E9B0";

        public static string RentaZoClientGlobalAppPreferences = "RentaZo_AppPreferences";

        public static string RentaZoClientServerStartupSync = "RentaZoClientServerStartupSync";

        public static string RentaZoClientBackupToolIsRunning = "RentaZoClientBackupToolIsRunning";

        public static string RentaZoBackupRestoreIsInProgress = "RentaZoBackupRestoreIsInProgress";

        public static string RentaZoSearchToolSingleInstance = "7bf4242e-33e4-4676-9e1c-9578487bf856";

        public static string RentaZoBackupCliIsRunning = "RentaZoBackupCliIsRunning";

        public static string RentaZoBackupPlannedRunTimesCalculating = "RentaZoBackupPlannedRunTimesCalculating";
    }
}
