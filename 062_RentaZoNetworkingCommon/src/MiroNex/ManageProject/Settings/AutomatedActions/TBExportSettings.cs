/*
 * Immutable settings for an automated TB export. They hold whether only the primary TB is
 * exported, the export path rule, the export mode, and CSV options as an
 * AutomatedCSVExportConfiguration. The CSV options are stored whatever the export mode is.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class TBExportSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly bool ExportOnlyPrimaryTB;
		[DataMember] public readonly string ExportPathRule;
		[DataMember] public readonly TBExportMode ExportMode;
		[DataMember] public readonly AutomatedCSVExportConfiguration CSVExportOptions;

		public TBExportSettings(AutomatedActionScope scope, bool exportOnlyPrimaryTB, string exportPathRule, TBExportMode exportMode, AutomatedCSVExportConfiguration cSVExportOptions) : base(scope) {
			this.ExportOnlyPrimaryTB = exportOnlyPrimaryTB;
			this.ExportPathRule = exportPathRule;
			this.ExportMode = exportMode;
			this.CSVExportOptions = cSVExportOptions;
		}
	}
}
