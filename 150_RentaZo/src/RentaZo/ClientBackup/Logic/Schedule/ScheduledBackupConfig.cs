using RentaZo.ClientBackup.Logic.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RentaZo.ClientBackup.Logic.Schedule
{
    /// <summary>
    /// Represents the options for a Scheduled Backup.
    /// </summary>
    public class ScheduledBackupConfig
    {
        /// <summary>
        /// Key matched by PlannedRunTime.Id to link a config to its next run time.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Specifies if this configuration should be executed by the windows scheduler
        /// </summary>
        public bool IsEnabled { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The destination folder for the files being backed up.
        /// </summary>
        public string DestinationFolder { get; set; }

        /// <summary>
        /// User selected, number of backups to keep
        /// </summary>
        public int NumberOfBackupsToKeep { get; set; } = -1;

        /// <summary>
        /// The date this job was scheduled
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Whether to backup all projects.
        /// </summary>
        public bool BackupAllProjects { get; set; }

        /// <summary>
        /// The IDs of selected projects.
        /// </summary>
        public HashSet<BackupItemId> SelectedProjects { get; set; }

        /// <summary>
        /// Whether to backup all translation memories.
        /// </summary>
        public bool BackupAllTranslationMemories { get; set; }

        /// <summary>
        /// The IDs of selected translation memories.
        /// </summary>
        public HashSet<BackupItemId> SelectedTranslationMemories { get; set; }

        /// <summary>
        /// Whether to backup all term bases.
        /// </summary>
        public bool BackupAllTermBases { get; set; }

        /// <summary>
        /// The IDs of selected term bases.
        /// </summary>
        public HashSet<BackupItemId> SelectedTermBases { get; set; }

        /// <summary>
        /// Whether to backup all corpora.
        /// </summary>
        public bool BackupAllCorpora { get; set; }

        /// <summary>
        /// The IDs of selected corpora.
        /// </summary>
        public HashSet<BackupItemId> SelectedCorpora { get; set; }

        /// <summary>
        /// Whether to backup all light resources.
        /// </summary>
        public bool BackupAllLightResources { get; set; }

        /// <summary>
        /// The IDs of selected light resources.
        /// </summary>
        public HashSet<BackupItemId> SelectedLightResources { get; set; }

        /// <summary>
        /// Whether to backup all muses.
        /// </summary>
        public bool BackupAllMuses { get; set; }

        /// <summary>
        /// The IDs of selected muses.
        /// </summary>
        public HashSet<BackupItemId> SelectedMuses { get; set; }

        /// <summary>
        /// Whether to backup the rentaZo options.
        /// </summary>
        public bool BackUpRentaZoOptions { get; set; }

        /// <summary>
        /// The 'Recurrence'.
        /// Daily, Weekly on a day of week, Monthly on a day of month
        /// </summary>
        public Recurrence Recurrence { get; set; }

        /// <summary>
        /// For weekly repeating jobs, the user selects this
        /// </summary>
        public DayOfWeek StartAtDayOfWeek { get; set; }

        /// <summary>
        /// For Monthly repeating jobs, the user selects this
        /// </summary>
        public int StartAtDayOfMonth { get; set; }

        // Helper for the schedule's time property. There is no built in XML serializer for TimeSpans, and I wanted a TimeSpan property here to make it easier to work with other than the long Ticks.
        // Using a long directly you cant tell from the property name that its a Time / Interval, you have to know that its ticks and remember to use the TimeSpan class to get the correctly formatted number of days.
        // Kept this as a TimeSpan here so that we have all the helpers that TimeSpan provides
        private TimeSpan startAtTime;

        /// <summary>
        /// For daily repeating jobs, the user selects this, this is usually combined with
        /// the Recurrence - Daily,
        /// Weekly   - StartAtDayOfWeek
        /// Monthly  - StartAtDayOfMonth
        /// When XML serializing, this is not used because TimeSpan has no serializer
        /// </summary>
        [XmlIgnore]
        public TimeSpan StartAtTime
        {
            // Serializer ignores this; the value is saved through StartAtTimeTicks instead.
            get { return startAtTime; }
            set { startAtTime = value; }
        }

        /// <summary>
        /// The start time in ticks, used for XML serialization of <see cref="StartAtTime"/>.
        /// </summary>
        [XmlElement("StartAtTime")]
        public long StartAtTimeTicks
        {
            // Ticks are 100-nanosecond units, e.g. 09:30 is 342,000,000,000 ticks.
            get { return startAtTime.Ticks; }
            // Deserialization writes through here, restoring the TimeSpan from the stored tick
            // count.
            set { startAtTime = new TimeSpan(value); }
        }

        /// <summary>
        /// Keeps XML elements this class does not know, so files written with extra fields can be
        /// loaded and saved again without losing them.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
    }
}
