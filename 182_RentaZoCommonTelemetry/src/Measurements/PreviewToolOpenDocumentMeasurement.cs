/*
 * Records a document opened in a preview tool. The tool ID and name are stored raw, while the
 * document ID is hashed with allowEmpty: false. Start fills these fields and tags the instance
 * with the current tracking IDs.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;
using System;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class PreviewToolOpenDocumentMeasurement : DesktopMeasurement
    {
        public Guid PreviewToolId;
        public string PreviewToolName;
        /// <summary>
        /// Holds a hash, never the raw document GUID.
        /// </summary>
        public string DocumentIdHash;

        public PreviewToolOpenDocumentMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.PreviewToolOpenDocument, new AlwaysCommitStrategy())
        {
        }

        public static PreviewToolOpenDocumentMeasurement Start(Guid previewToolId, string previewToolName, Guid documentId)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new PreviewToolOpenDocumentMeasurement(TelemetryCollector.Instance)
            {
                PreviewToolId = previewToolId,
                PreviewToolName = previewToolName,
                DocumentIdHash = HashHelper.ComputeHash(documentId, allowEmpty: false)
            });
        }
    }
}
