/*
 * Records one use of web search. Start hashes the project Guid into ProjectIdHash, stores the two
 * language codes and the provider count, and returns the measurement after tracking ids are
 * applied.
 */
using System;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class WebSearchMeasurement : DesktopMeasurement
    {
        public string ProjectIdHash;
        public string SourceLangCode;
        public string TargetLangCode;
        /// <summary>
        /// Copied as given; zero or negative counts are accepted without checks.
        /// </summary>
        public int ProvidersCount;

        public WebSearchMeasurement(ITelemetryCollectorCore telemetryCollector) 
            : base(telemetryCollector, MeasurementTypes.WebSearchUsage, new AlwaysCommitStrategy())
        {
        }

        public static WebSearchMeasurement Start(Guid projectGuid, string sourceLangCode, string targetLangCode, int providersCount)
        {
            var measurement = new WebSearchMeasurement(TelemetryCollector.Instance)
            {
                ProjectIdHash = HashHelper.ComputeHash(projectGuid.ToString()),
                SourceLangCode = sourceLangCode,
                TargetLangCode = targetLangCode,
                ProvidersCount = providersCount
            };
            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
    
}
