/*
 * A telemetry event for a restore, sent with its name only and no optional properties.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.ClientBackup.Logic.Telemetry
{
    internal class BackupWizardRestoreEvent : ITelemetryEvent
    {
        public string EventName => "BackupWizard_Restore";
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
