using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Common.Application;
using System;
using System.IO;
using System.Xml.Serialization;

namespace RentaZo.ClientBackup.Logic.Schedule
{
    /// <summary>
    /// Record of the next run time for a <see cref="ScheduledBackupConfig"/>.
    /// </summary>
    /// <remarks>
    /// This type exists for XML serialization purposes.
    /// </remarks>
    public class PlannedRunTime
    {
        /// <summary>
        /// Parameterless constructor needed by XmlSerializer to create instances during load.
        /// </summary>
        public PlannedRunTime()
        {
        }

        /// <summary>
        /// Initializes a new <see cref="PlannedRunTime"/>.
        /// </summary>
        /// <param name="id">The config ID</param>
        /// <param name="nextRun">The next run time</param>
        public PlannedRunTime(Guid id, DateTime nextRun)
        {
            Id = id;
            NextRun = nextRun;
        }

        /// <summary>
        /// The ID of the related <see cref="ScheduledBackupConfig"/>.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The next run time.
        /// </summary>
        public DateTime NextRun { get; set; }
    }

    /// <summary>
    /// This collection exists for XML serialization purposes, we can serialize our custom type
    /// directly but not as a root element so here we are.
    /// </summary>
    public class PlannedRunTimeCollection
    {
        /// <summary>
        /// Array rather than a list so XmlSerializer writes one element per run time; null when
        /// nothing was written.
        /// </summary>
        public PlannedRunTime[] PlannedRunTimes { get; set; }
    }

    /// <summary>
    /// Provides functions for calculating planned run times for scheduled backups.
    /// </summary>
    public class RunTimePlanner
    {
        /// <summary>
        /// Fixed file shared by every process that reads or recalculates planned run times.
        /// </summary>
        public static readonly string PlannedRunTimesPath = Path.Combine(BackupWizardAppHelper.BackupWizardAppDataDir, "ScheduledBackups", "PlannedRunTimes.xml");

        /// <summary>
        /// Calculates and saves the next run times of the enabled configs.
        /// </summary>
        public static void CalculateScheduleNextRunTimes()
        {
            // Named system lock so only one process recalculates and writes the file at a time;
            // others wait here.
            using (NamedSystemLock.AcquireLockWait(AppMutexNames.RentaZoBackupPlannedRunTimesCalculating))
            {
                var store = new ScheduledBackupConfigStore();
                var collection = store.GetPlannedRunTimes();
                // Overwrites the whole file with the freshly computed set, dropping entries for
                // configs that no longer qualify.
                SerializationHelper.SerializeXML(collection, PlannedRunTimesPath);
            }
        }

        /// <summary>
        /// Loads the planned run time data.
        /// </summary>
        public static PlannedRunTimeCollection LoadPlannedRunTimeCollection() => SerializationHelper.DeserializeXML<PlannedRunTimeCollection>(PlannedRunTimesPath);
    }
}
