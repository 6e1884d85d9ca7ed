/*
 * Records a preview tool being added, using AlwaysCommitStrategy. Start stores the tool's ID and
 * name unhashed and attaches tracking IDs.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class PreviewToolAddToolMeasurement : DesktopMeasurement
    {
        /// <summary>
        /// Stored as a raw GUID, while the document ID in the open-document measurement is hashed.
        /// </summary>
        public Guid PreviewToolId;
        public string PreviewToolName;

        public PreviewToolAddToolMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.PreviewToolAddTool, new AlwaysCommitStrategy())
        {
        }

        public static PreviewToolAddToolMeasurement Start(Guid previewToolId, string previewToolName)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new PreviewToolAddToolMeasurement(TelemetryCollector.Instance) {
                PreviewToolId = previewToolId,
                PreviewToolName = previewToolName
            });
        }
    }
}
