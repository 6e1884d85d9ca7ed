/*
 * Adds two comparison choices, a DistanceMeasurementMode and an EditDistanceVersion, to the common
 * exportable report settings.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class CalculateEditDistanceSettings : ExportableReportSettingsBase
    {
        [DataMember] public readonly DistanceMeasurementMode DistanceMeasurement;
        /// <summary>
        /// The field name is also the default serialized member name, so renaming it changes the
        /// serialized form unless DataMember is given an explicit Name.
        /// </summary>
        [DataMember] public readonly EditDistanceVersion VerionsToCompare;

        /// <summary>
        /// Forwards the first eleven arguments unchanged to ExportableReportSettingsBase, which
        /// hands six of them on to ReportSettingsBase, then stores its own two; neighbouring
        /// parameters often share a type, for example tagWordWeight and tagCharWeight are both
        /// double, so swapping them in a call still compiles.
        /// </summary>
        public CalculateEditDistanceSettings(
            AutomatedActionScope scope, double tagWordWeight, 
            double tagCharWeight, bool includeSpacesInCharCounts, 
            WordCountMode wordCountMode, string comment, 
            bool exportToFile, bool separateFiles, 
            ReportExportFormat exportFormat, string exportPathRule, 
            ReportCalculationMode reportCalculationMode, 
            DistanceMeasurementMode distanceMeasurement, 
            EditDistanceVersion verionsToCompare)
            : base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, 
                  wordCountMode, comment, exportToFile, separateFiles, 
                  exportFormat, exportPathRule, reportCalculationMode)
        {
            DistanceMeasurement = distanceMeasurement;
            VerionsToCompare = verionsToCompare;
        }
    }
}
