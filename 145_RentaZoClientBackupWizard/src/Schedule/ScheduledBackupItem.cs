/*
 * Mutable view-model record for one scheduled backup: identity, schedule timing, destination,
 * selection settings, retention and UI expansion state. The parameterless constructor serves
 * object initializers and leaves Id empty and ScheduleBackupSettings null. The full constructor
 * assigns a new Guid and then sets every other value through SetParams, which can also overwrite
 * an existing item while keeping its Id.
 */
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Schedule;
using System;

namespace RentaZo.ClientBackup.Wizard.Schedule
{

    public class ScheduledBackupItem
    {

        public ScheduledBackupItem()
        {
        }

        public ScheduledBackupItem(string name, DateTime createdOn, bool isEnabled, Recurrence runsOn, int startDayOfMonth, DayOfWeek startDayOfWeek, TimeSpan time, string path, DateTime? lastBackup, BackupSettings scheduleBackupSettings, bool keepBackups, int numberOfBackupsToKeep)
        {
            // Assigned before SetParams because SetParams never touches Id, so each item built
            // this way gets its own identity.
            Id = Guid.NewGuid();
            SetParams(name, createdOn, isEnabled, runsOn, startDayOfMonth, startDayOfWeek, time, path, lastBackup, scheduleBackupSettings, keepBackups, numberOfBackupsToKeep);

        }

        public void SetParams(string name, DateTime createdOn, bool isEnabled, Recurrence runsOn, int startDayOfMonth, DayOfWeek startDayOfWeek, TimeSpan time, string path, DateTime? lastBackup, BackupSettings scheduleBackupSettings, bool keepBackups, int numberOfBackupsToKeep)
        {
            Name = name;
            CreatedOn = createdOn;
            IsEnabled = isEnabled;
            RunsOn = runsOn;
            StartDayOfMonth = startDayOfMonth;
            StartAtDayOfWeek = startDayOfWeek;
            Time = time;
            Path = path;
            LastBackup = lastBackup;
            ScheduleBackupSettings = scheduleBackupSettings;
            KeepBackups = keepBackups;
            NumberOfBackUpsToKeep = numberOfBackupsToKeep;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool IsEnabled { get; set; }
        public Recurrence RunsOn { get; set; }
        public int StartDayOfMonth { get; set; }
        public DayOfWeek StartAtDayOfWeek { get; set; }
        public TimeSpan Time { get; set; }
        public string Path { get; set; }
        public DateTime? LastBackup { get; set; }
        public BackupSettings ScheduleBackupSettings { get; set; }
        /// <summary>
        /// When false, ToData stores -1 for the count regardless of NumberOfBackUpsToKeep.
        /// </summary>
        public bool KeepBackups { get; set; }
        public int NumberOfBackUpsToKeep { get; set; }
        /// <summary>
        /// Set neither by SetParams nor by ToViewModel, so it starts false and is never stored.
        /// </summary>
        public bool IsExpanded { get; set; }
    }
}
