/*
 * Configures a change-tracked report export with a path rule, the versions to compare and how
 * documents are grouped. It derives straight from AutomatedActionSettingsBase, so its
 * ExportPathRule is its own member, not the one on DocumentExportSettingsBase or
 * ExportableReportSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class ExportChangeTrackedReportSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly string ExportPathRule;
        [DataMember] public readonly ChangeTrackedReportComparedVersion ComparedVersions;
        [DataMember] public readonly ChangeTrackedReportDocumentGrouping ReportGrouping;

        public ExportChangeTrackedReportSettings(
            AutomatedActionScope scope, string exportPathRule, 
            ChangeTrackedReportComparedVersion comparedVersions, 
            ChangeTrackedReportDocumentGrouping reportGrouping)
            : base(scope)
        {
            ExportPathRule = exportPathRule;
            ComparedVersions = comparedVersions;
            ReportGrouping = reportGrouping;
        }
    }
}
