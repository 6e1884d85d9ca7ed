/*
 * Entry point of the backup scheduler command line, which accepts exactly one argument and takes
 * one of three paths. --install rewrites the stored executable paths in scheduled tasks and the
 * registry; manager reports missed backups through NotificationManager; a schedule GUID runs that
 * backup under a system-wide named lock, or records it as missed and shows a failure toast when
 * the client's named lock exists.
 */
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Logic.Utility;
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Linq;
using Windows.UI.Notifications;

namespace RentaZo.ClientBackup.Cli
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            ClientBackupAppInitializer.InitializeLog("rentaZoBackupScheduler", "rentaZo backup scheduler");
            // Registered before any branch, so a toast click that starts this process is routed to
            // NotificationManager whatever the arguments are.
            ToastNotificationManagerCompat.OnActivated += toastArgs => NotificationManager.OnActivated(toastArgs);
            Log.Write("Starting...");
            // Returns before the unhandled-exception handler and InitializeApp are set up, so
            // installation does only the path updates.
            if (args.Length == 1 && args[0].Equals("--install"))
            {
                Log.Write("Updating Cli and wizard exe path in tasks and registry...");
                UpdatePathInTasks();
                UpdatePathInRegistry();
                Log.Write("Closing...");
                return;
            }

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            ClientBackupAppInitializer.InitializeApp();

            if (args.Length == 1 && args[0] == "manager")
            {
                NotificationManager.CalculateAndSendMissedBackupNotification();
                Log.Write("Closing...");
                return;
            }

            Guid backupId = Guid.Empty;
            // Zero arguments, two or more, or a single one that is not a GUID, such as abc, all
            // end here with an error log.
            if (args.Length != 1 || !Guid.TryParse(args[0], out backupId))
            {
                Log.WriteError($"Invalid commandline parameters: {string.Join(",", args)}");
                Log.Write("Closing...");
                return;
            }

            Log.WriteInfo($"Try to start scheduled backup, waiting for lock: {backupId}.");
            // Event lock to wait for other backup scripts and rentaZo Client
            using (var eventLock = NamedSystemLock.AcquireLockWait(RentaZo.Common.Application.AppMutexNames.RentaZoBackupCliIsRunning))
            {
                if (NamedSystemLock.ExistsWithName(RentaZo.Common.Application.AppMutexNames.RentaZoClientRunning))
                {
                    var configStore = new ScheduledBackupConfigStore();
                    configStore.AddMissedBackupDueToRentaZoRunningToHistory(backupId);
                    NotificationManager.SendBackupFailedNotification();
                }
                else
                {
                    ScheduledBackupRunner.StartBackup(backupId);
                }
                // Telemetry is shut down only on this path, not after the install or manager
                // paths.
                ClientBackupAppInitializer.ShutDownTelemetry();
                Log.Write("Closing...");
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.WriteError("Unhandled exception was caught. Closing...", (Exception)e.ExceptionObject);
            // Exits with code -1 so the process ends right after the error is logged.
            Environment.Exit(-1);
        }

        private static void UpdatePathInTasks()
        {
            var configs = new ScheduledBackupConfigStore();
            configs.UpdateCliExePath(BackupWizardAppHelper.GetLatestCliExePath());
        }

        private static void UpdatePathInRegistry()
        {
            Logic.Utility.RegistryHelper.UpdatePathInRegistry();
        }
    }
}
