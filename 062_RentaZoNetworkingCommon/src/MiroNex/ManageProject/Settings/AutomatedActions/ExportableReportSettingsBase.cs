/*
 * Adds the file-export options shared by exportable reports to ReportSettingsBase: whether to
 * export, separate files, the format, a path rule and a calculation mode. Being abstract, it is
 * used only through subclasses such as CalculateEditDistanceSettings.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public abstract class ExportableReportSettingsBase : ReportSettingsBase
    {
        [DataMember] public readonly bool ExportToFile;
        [DataMember] public readonly bool SeparateFiles;
        [DataMember] public readonly ReportExportFormat ExportFormat;
        [DataMember] public readonly string ExportPathRule;
        [DataMember] public readonly ReportCalculationMode ReportCalculationMode;

        /// <summary>
        /// Calls the ReportSettingsBase constructor with the first six arguments before storing its
        /// own five. DataContractSerializer writes base-class members before this class's members,
        /// so the serialized order follows the hierarchy, not the constructor's parameter order.
        /// </summary>
        protected ExportableReportSettingsBase(
            AutomatedActionScope scope, double tagWordWeight, 
            double tagCharWeight, bool includeSpacesInCharCounts, 
            WordCountMode wordCountMode, string comment, 
            bool exportToFile, bool separateFiles, 
            ReportExportFormat exportFormat, string exportPathRule, 
            ReportCalculationMode reportCalculationMode)
            : base(scope, tagWordWeight, tagCharWeight, 
                  includeSpacesInCharCounts, wordCountMode, comment)
        {
            ExportToFile = exportToFile;
            SeparateFiles = separateFiles;
            ExportFormat = exportFormat;
            ExportPathRule = exportPathRule;
            ReportCalculationMode = reportCalculationMode;
        }
    }
}
