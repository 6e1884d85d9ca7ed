/*
 * Settings for the progress report action, which adds no members of its own; everything it carries
 * comes from ExportableReportSettingsBase.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    /// <summary>
    /// Settings for the CreateProgressReport action
    /// </summary>
    [DataContract]
    public class CreateProgressReportSettings : ExportableReportSettingsBase
    {
        /// <summary>
        /// Forwards all eleven arguments to the base constructor in the same order, so this
        /// parameter list must follow that constructor's signature.
        /// </summary>
        public CreateProgressReportSettings(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight,
            bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment,
            bool exportToFile, bool separateFiles, ReportExportFormat exportFormat, string exportPathRule,
            ReportCalculationMode reportCalculationMode) : base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts,
            wordCountMode, comment, exportToFile, separateFiles, exportFormat, exportPathRule, reportCalculationMode)
        {
        }
    }
}
