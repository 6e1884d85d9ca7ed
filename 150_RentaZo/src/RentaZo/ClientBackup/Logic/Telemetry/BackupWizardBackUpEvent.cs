/*
 * A telemetry event for a backup, carrying one optional property that tells whether the backup was
 * scheduled.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.ClientBackup.Logic.Telemetry
{
    internal class BackupWizardBackUpEvent : ITelemetryEvent
    {
        public string EventName => "BackupWizard_BackUp";
        public bool Scheduled
        {
            get;
            init;
        }
        /// <summary>
        /// A new dictionary is built on each read, holding Scheduled as "True" or "False".
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string> { ["Scheduled"] = Scheduled.ToString() };
    }
}
