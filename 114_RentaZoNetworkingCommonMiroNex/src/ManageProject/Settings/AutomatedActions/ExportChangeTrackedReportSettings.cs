/*
 * Settings for exporting a change-tracked report: the scope goes to AutomatedActionSettingsBase,
 * while the path rule and the two enum choices for compared versions and document grouping are
 * stored here. It declares its own ExportPathRule instead of deriving from
 * DocumentExportSettingsBase, so code working through that base type will not see this one.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class ExportChangeTrackedReportSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public string ExportPathRule { get; private set; }

		[DataMember]
		public ChangeTrackedReportComparedVersion ComparedVersions { get; private set; }

		[DataMember]
		public ChangeTrackedReportDocumentGrouping ReportGrouping { get; private set; }

		public ExportChangeTrackedReportSettings(AutomatedActionScope scope, string exportPathRule, ChangeTrackedReportComparedVersion comparedVersions, ChangeTrackedReportDocumentGrouping reportGrouping)
			: base(scope)
		{
			ExportPathRule = exportPathRule;
			ComparedVersions = comparedVersions;
			ReportGrouping = reportGrouping;
		}
	}
}
