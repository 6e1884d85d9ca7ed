/*
 * Immutable settings for an automated action that exports LQA statistics. They hold how rows are
 * grouped, the word count mode, the export mode, the separator character for CSV output, and the
 * rule that builds the export path. The scope is passed to AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class LQAStatisticsExportSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly LQAStatisticsGroupMode GroupMode;
		[DataMember] public readonly WordCountMode WordCountMode;
		[DataMember] public readonly LQAStatisticsExportMode ExportMode;
		[DataMember] public readonly char CSVSeparator;
		[DataMember] public readonly string ExportPathRule;

		public LQAStatisticsExportSettings(AutomatedActionScope scope, LQAStatisticsGroupMode groupMode, WordCountMode wordCountMode, LQAStatisticsExportMode exportMode, char cSVSeparator, string exportPathRule) : base(scope) {
			this.GroupMode = groupMode;
			this.WordCountMode = wordCountMode;
			this.ExportMode = exportMode;
			this.CSVSeparator = cSVSeparator;
			this.ExportPathRule = exportPathRule;
		}
	}
}
