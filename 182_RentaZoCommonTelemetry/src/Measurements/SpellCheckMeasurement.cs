/*
 * Records one spell-check run. Start hashes the document Guid and copies the target language,
 * grammar options, document size and Office version into a new measurement, then returns it after
 * tracking ids are applied.
 */
using System;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;
using Bridarix.Telemetry.Utils;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class SpellCheckMeasurement : DesktopMeasurement
    {
        /// <summary>
        /// Only Start fills this hash; the constructor alone leaves every field at its default.
        /// </summary>
        public string DocumentIdHash;
        public string TargetLangCode;
        public bool CheckGrammarAsYouType;
        public bool CheckGrammarWithSpelling;
        public int SizeOfTheDocument;
        public string UsedOfficeVersion;

        public SpellCheckMeasurement(ITelemetryCollectorCore telemetryCollector) : base(telemetryCollector, MeasurementTypes.SpellCheckMeasurement, new AlwaysCommitStrategy())
        {
        }

        public static SpellCheckMeasurement Start(Guid documentGuid, string targetLangCode, bool checkGrammarAsYouType, bool checkGrammarWithSpelling, int sizeOfTheDocument, string usedOfficeVersion)
        {
            var measurement = new SpellCheckMeasurement(TelemetryCollector.Instance)
            {
                DocumentIdHash = HashHelper.ComputeHash(documentGuid.ToString()),
                TargetLangCode = targetLangCode,
                CheckGrammarAsYouType = checkGrammarAsYouType,
                CheckGrammarWithSpelling = checkGrammarWithSpelling,
                SizeOfTheDocument = sizeOfTheDocument,
                UsedOfficeVersion = usedOfficeVersion
            };
            return TelemetryCollector.SetTrackingIdsInCurrentContext(measurement);
        }
    }
}
