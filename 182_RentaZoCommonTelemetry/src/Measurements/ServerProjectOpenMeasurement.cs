/*
 * Times how long a server project takes to open. Start creates a measurement and keeps it in a
 * static dictionary keyed by project Guid. Commit(Guid) later removes it and commits it, which
 * turns the elapsed time into ProjectOpenTime. Nothing is recorded unless Commit(Guid) follows
 * Start for the same Guid.
 */
using System;
using System.Collections.Concurrent;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class ServerProjectOpenMeasurement : DesktopMeasurement
    {
        public string ProjectIdHash;
        public bool IsPMInProject;
        public int ProjectOpenTime;

        private static readonly ConcurrentDictionary<Guid, ServerProjectOpenMeasurement> pendingServerProjectOpenMeasurements = new ConcurrentDictionary<Guid, ServerProjectOpenMeasurement>();
        public ServerProjectOpenMeasurement(ITelemetryCollectorCore telemetryCollector, string serverUrl, Guid projectGuid, bool isPMInProject)
            : base(telemetryCollector, MeasurementTypes.ServerProjectOpenRentaZoDesktop, new ServerMeasurementCommitCheckStrategy(serverUrl))
        {
            this.ProjectIdHash = HashHelper.ComputeHash(string.Format("{0}/{1}", serverUrl, projectGuid));
            this.IsPMInProject = isPMInProject;
        }

        public override void Commit()
        {
            var now = DateTime.UtcNow;
            // Whole seconds since the stored Timestamp, truncated. For example, opened at 10:00:00
            // and committed at 10:00:12.9 gives 12.
            ProjectOpenTime = (int)(now - this.Timestamp).TotalSeconds;
            // Timestamp then moves to the commit time before the base commit runs.
            this.Timestamp = now;

            base.Commit();
        }

        public static void Start(string serverUrl, Guid projectGuid, bool isPMInProject)
        {
            var measurement = new ServerProjectOpenMeasurement(TelemetryCollector.Instance, serverUrl, projectGuid, isPMInProject);
            
            measurement = TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
            // A second Start for the same Guid replaces the earlier pending measurement, which is
            // then never committed.
            pendingServerProjectOpenMeasurements[projectGuid] = measurement;
        }

        public static void Commit(Guid projectGuid)
        {
            // TryRemove ensures each pending measurement commits at most once, even if Commit is
            // called twice.
            if (pendingServerProjectOpenMeasurements.TryRemove(projectGuid, out var measurement))
            {
                measurement.Commit();
            }
        }
    }
}
