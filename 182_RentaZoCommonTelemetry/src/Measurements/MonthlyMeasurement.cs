/*
 * Collects monthly usage figures: the spelling tool, project counts by target language,
 * terminology plugins, grammar options and regex assistant counts. Start returns a blank instance
 * tagged with tracking IDs, and the caller sets every field.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class MonthlyMeasurement : DesktopMeasurement
    {
        public bool AntidoteInstalled;
        public int ProjectsCreatedWithEnglishTargetLang;
        public int ProjectsCreatedWithFrenchTargetLang;
        /// <summary>
        /// Left null unless the caller assigns an array.
        /// </summary>
        public string[] TerminologyPlugins;
        public bool CheckGrammarAsYouType;
        public bool CheckGrammarWithSpelling;
        public int RegexAssistantCustomRegexCount;
        public int RegexAssistantCustomLabelCount;

        public MonthlyMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.MonthlyData, new AlwaysCommitStrategy())
        {
        }

        public static MonthlyMeasurement Start()
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(new MonthlyMeasurement(TelemetryCollector.Instance));
        }
    }
}
