/*
 * Runs a loop that shows a countdown window whenever a scheduled backup is due within three
 * minutes. Each pass asks the config store for tasks starting soon. It then shows the window with
 * the time to the earliest of them, or closes the window if there are none. Finally it sleeps
 * until three minutes before the next task, or until the planned-run-times file changes. The file
 * watcher completes a shared TaskCompletionSource, which wakes the wait early. The manager is a
 * lazily created singleton.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using RentaZo.ClientBackup.Logic.Schedule;



using Task = System.Threading.Tasks.Task;
namespace RentaZo.ClientBackup.BackupScheduleManager
{
	public class BackupScheduleManager
	{
		private static BackupScheduleManager instance;
		public static BackupScheduleManager Instance
        {
			get 
            {
				if (instance == null)
					instance = new BackupScheduleManager();
				return instance;
			}
		}

		private TaskCompletionSource<bool> plannedTimeChanged = new TaskCompletionSource<bool>();

		private readonly FileSystemWatcher watcher;
		private readonly ScheduledBackupConfigStore scheduledBackupConfigStore;
		private CancellationToken cancellationToken;

		private BackupScheduleManager()
		{
			scheduledBackupConfigStore = new ScheduledBackupConfigStore();
			string path = Path.GetDirectoryName(RunTimePlanner.PlannedRunTimesPath);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			watcher = new FileSystemWatcher(path, Path.GetFileName(RunTimePlanner.PlannedRunTimesPath))
			{
				NotifyFilter = NotifyFilters.LastAccess
							 | NotifyFilters.LastWrite
							 | NotifyFilters.FileName
							 | NotifyFilters.DirectoryName
							 | NotifyFilters.Attributes
							 | NotifyFilters.Size
							 | NotifyFilters.CreationTime
							 | NotifyFilters.Security,
				EnableRaisingEvents = true
			};
			watcher.Changed += FileSystemWatcher_Changed;
		}

        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
			// TrySetResult is used because several watcher events can arrive for one pass, and
			// setting an already completed source must not throw.
			plannedTimeChanged.TrySetResult(true);
		}

		public void PostponeNextRunningTask()
		{
			scheduledBackupConfigStore.PostponeTasksRunningIn3Minutes();
		}

		public void CalculateSchedules()
        {
			while (!cancellationToken.IsCancellationRequested)
			{
				// A fresh source is created before the store is read, so any file change from this
				// point on wakes the wait at the end of the pass.
				plannedTimeChanged = new TaskCompletionSource<bool>();
				var tasksrunningIn3Minutes = scheduledBackupConfigStore.GetTasksRunningIn3Minutes();

				if (tasksrunningIn3Minutes != null && tasksrunningIn3Minutes.Any())
				{
					// The earliest NextRunTime minus now gives the countdown. For example, a run
					// due at 10:02:30 seen at 10:00:00 gives 2.5 minutes.
					var nextTimeSpan = tasksrunningIn3Minutes
						.OrderBy(x => x.NextRunTime)
						.FirstOrDefault()
                        .NextRunTime
                        - DateTime.Now;
					ShowBackupScheduleManagerForm(nextTimeSpan);
				}
				else
                {
					CloseBackupScheduleManagerForm();
				}
				var nextRunningTask = scheduledBackupConfigStore.GetNextRunningTask(tasksrunningIn3Minutes);
				if (nextRunningTask != null)
                {
					var nextTimeSpan = nextRunningTask.NextRunTime - DateTime.Now;
					// The wait ends three minutes early so that the next pass can show the window.
					// A task due in 60 minutes gives a 57-minute delay. A delay at or below zero
					// skips the wait, and the loop re-evaluates at once.
					var delayTime = nextTimeSpan.Add(new TimeSpan(0, -3, 0));
					if (delayTime > TimeSpan.Zero)
					{
						// A longer wait is split; the loop recalculates when this one ends.
						if (delayTime.TotalMilliseconds > int.MaxValue)
							delayTime = TimeSpan.FromMilliseconds(int.MaxValue);
						// The clamp is needed because Task.Delay rejects delays longer than
						// int.MaxValue milliseconds, about 24.8 days.
						Task.WaitAny(new[] { Task.Delay(delayTime), plannedTimeChanged.Task });
					}
				}
				else {
					// With no upcoming task, only a change to the planned-run-times file ends this
					// wait.
					Task.WaitAny(new[] { Task.Delay(Timeout.InfiniteTimeSpan), plannedTimeChanged.Task });
				}
			}
		}

        private void CloseBackupScheduleManagerForm()
        {
            BackupScheduleManagerWindow.CloseForm();
        }

        public void ShowBackupScheduleManagerForm(TimeSpan timeUntilBackup)
		{
			BackupScheduleManagerWindow.CreateAndShowNonModal(timeUntilBackup);
		}
    }
}
