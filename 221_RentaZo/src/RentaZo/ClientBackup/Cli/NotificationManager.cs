/*
 * Shows Windows toast notifications for the backup scheduler and reacts when the user clicks one.
 * CalculateAndSendMissedBackupNotification compares the saved plan of run times with the current
 * time, writes a history entry for each enabled schedule whose planned run has passed, shows a
 * toast, and then has the planner recompute next run times. SendBackupFailedNotification only
 * builds and shows a toast. Both send through SendToastNotification, and OnActivated handles the
 * View logs button by starting the wizard executable.
 */
using Bridarix.Utils;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Logic.Utility;
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Diagnostics;
using System.Linq;
using Windows.UI.Notifications;
using RentaZoResourceManager = RentaZo.Common.RentaZoResourceManager;

namespace RentaZo.ClientBackup.Cli
{
    /// <summary>
    /// Send a notification only in redmond
    /// https://learn.microsoft.com/en-us/windows/apps/design/shell/tiles-and-notifications/send-local-toast-desktop
    /// </summary>
    internal static class NotificationManager
    {
        /// <summary>
        /// Used both as the toast tag and as the header id, so every toast from this class shares
        /// one tag, group and header; Windows replaces an earlier toast that has the same tag and
        /// group.
        /// </summary>
        private static string ToastNotificationTag = "rentazo-backup-wizard";
        /// <summary>
        /// The same string is the button argument checked in OnActivated and the command-line
        /// argument passed to the wizard it starts.
        /// </summary>
        private static readonly string OpenLogsArgument = "open-logs";

        internal static void OnActivated(ToastNotificationActivatedEventArgsCompat toastArgs)
        {
            // Any other argument, including the one from the cancel button, falls through and does
            // nothing here.
            if (toastArgs.Argument == OpenLogsArgument)
            {
                var wizard = BackupWizardAppHelper.GetLatestWizardExePath();
                var p = new Process();
                p.StartInfo.FileName = wizard;
                p.StartInfo.Arguments = OpenLogsArgument;
                p.Start();
            }
        }

        internal static void CalculateAndSendMissedBackupNotification()
        {
            var plannedRunTimeCollection = RunTimePlanner.LoadPlannedRunTimeCollection();
            // A schedule counts as missed when its planned NextRun is earlier than local now, for
            // example NextRun 08:00 with now 09:30.
            var missedScheduleIDs = plannedRunTimeCollection.PlannedRunTimes.Where(x => x.NextRun < DateTime.Now).Select(x => x.Id).ToList();

            if (missedScheduleIDs.Count == 0)
            {
                // When nothing was missed there is no history entry and no toast, and the planned
                // run times are not recomputed.
                return;
            }

            var scheduledBackupConfigStore = new ScheduledBackupConfigStore();
            // Only enabled configs get a history entry, but the toast below is still shown when
            // the missed ids match no enabled config.
            var savedScheduledBackupConfigStore = scheduledBackupConfigStore.GetScheduledBackupConfigs().Where(x => x.IsEnabled).ToList();
            foreach (var schedule in savedScheduledBackupConfigStore)
            {
                if(missedScheduleIDs.Contains(schedule.Id))
                {
                    scheduledBackupConfigStore.AddMissedBackupDueToDeviceTurnedOffToHistory(schedule.Id);
                }
            }

            var content = new ToastContentBuilder()
            .AddText(RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Notification.Text.MissedBackups"))
            .AddButton(RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Notification.Button.ViewLogs"), ToastActivationType.Background, OpenLogsArgument)
            .AddHeader(ToastNotificationTag, RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Notification.Header.FailedSchedule"), string.Empty)
            .GetToastContent();
            SendToastNotification(content);

            // Recomputed only after the history entries and the toast, so the past NextRun values
            // found above are the ones reported.
            RunTimePlanner.CalculateScheduleNextRunTimes();
        }

        internal static void SendBackupFailedNotification()
        {
            var content = new ToastContentBuilder()
                .AddText(RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Notification.Text.FailedSchedule"))
                .AddButton(RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Notification.Button.ViewLogs"), ToastActivationType.Background, OpenLogsArgument)
                .AddButton(RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Notification.Button.Cancel"), ToastActivationType.Background, "cancel")
                .AddHeader(ToastNotificationTag, RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Notification.Header.FailedSchedule"), string.Empty)
                .GetToastContent();
            SendToastNotification(content);
        }

        private static void SendToastNotification(ToastContent content)
        {
            string group = "scheduler";
            var notification = new ToastNotification(content.GetXml())
            {
                Tag = ToastNotificationTag,
                Group = group,
                Data = new NotificationData()
                {
                    SequenceNumber = 1
                }
            };
            // Shown through the compat notifier, so a click comes back through
            // ToastNotificationManagerCompat.OnActivated, which Program wires to OnActivated.
            ToastNotificationManagerCompat.CreateToastNotifier().Show(notification);
        }
    }
}
