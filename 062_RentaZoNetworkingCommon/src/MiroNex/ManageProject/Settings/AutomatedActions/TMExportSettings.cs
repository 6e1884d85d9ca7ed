/*
 * Immutable settings for an automated TM export: a switch that limits the export to master TMs and
 * the rule that builds the export path, with the scope kept by the base class.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class TMExportSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly bool ExportOnlyMasterTMs;
		[DataMember] public readonly string ExportPathRule;

		public TMExportSettings(AutomatedActionScope scope, bool exportOnlyMasterTMs, string exportPathRule) : base(scope) {
			this.ExportOnlyMasterTMs = exportOnlyMasterTMs;
			this.ExportPathRule = exportPathRule;
		}
	}
}
