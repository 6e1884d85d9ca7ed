using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    /// <summary>
    /// Settings for the CalculateEditDistance action
    /// </summary>
    [DataContract]
    public class CalculateEditDistanceSettings : ExportableReportSettingsBase
    {
        /// <summary>
        /// Gets or sets the measurement logic by which the edit distance should be calculated
        /// </summary>
        [DataMember]
        public DistanceMeasurementMode DistanceMeasurement { get; private set; }

        /// <summary>
        /// Gets or sets the versions between which distance should be calculated
        /// </summary>
        [DataMember]
        public EditDistanceVersion VerionsToCompare { get; private set; }

        /// <summary>
        /// Most of the parameters belong to ExportableReportSettingsBase and are forwarded in the
        /// same order. If two same-typed arguments are swapped, such as tagWordWeight and
        /// tagCharWeight, the code still compiles and the values are silently mixed up.
        /// </summary>
        public CalculateEditDistanceSettings(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight,
            bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment, bool exportToFile,
            bool separateFiles, ReportExportFormat exportFormat, string exportPathRule,
            ReportCalculationMode reportCalculationMode, DistanceMeasurementMode distanceMeasurement,
            EditDistanceVersion verionsToCompare) : base(scope, tagWordWeight, tagCharWeight,
            includeSpacesInCharCounts, wordCountMode, comment, exportToFile, separateFiles, exportFormat, exportPathRule,
            reportCalculationMode)
        {
            this.DistanceMeasurement = distanceMeasurement;
            // The property is spelled VerionsToCompare. Renaming it would change the DataMember
            // name on the wire unless Name is set.
            this.VerionsToCompare = verionsToCompare;
        }
    }
}
