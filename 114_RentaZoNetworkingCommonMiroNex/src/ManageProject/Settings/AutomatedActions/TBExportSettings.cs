/*
 * Settings for an automated TB export: whether only the primary TB is exported, the export path
 * rule, the export mode and the CSV export options, with the scope kept by the base.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class TBExportSettings : AutomatedActionSettingsBase
    {
        [DataMember]
        public bool ExportOnlyPrimaryTB { get; private set; }
        [DataMember]
        public string ExportPathRule { get; private set; }
        [DataMember]
        public TBExportMode ExportMode { get; private set; }
        [DataMember]
        public AutomatedCSVExportConfiguration CSVExportOptions { get; private set; }

        /// <summary>
        /// The CSV options are stored whatever the export mode is, and they may be null; nothing
        /// here ties them to a mode.
        /// </summary>
        public TBExportSettings(AutomatedActionScope scope, bool exportOnlyPrimaryTB, string exportPathRule, 
            TBExportMode exportMode, AutomatedCSVExportConfiguration cSVExportOptions) : base(scope)
        {
            ExportOnlyPrimaryTB = exportOnlyPrimaryTB;
            ExportPathRule = exportPathRule;
            ExportMode = exportMode;
            CSVExportOptions = cSVExportOptions;
        }
    }
}
