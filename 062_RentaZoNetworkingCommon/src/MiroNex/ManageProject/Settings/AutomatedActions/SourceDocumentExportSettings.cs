/*
 * Settings for exporting source documents; the class adds nothing to DocumentExportSettingsBase,
 * which takes the scope and the export path rule.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class SourceDocumentExportSettings : DocumentExportSettingsBase {
		public SourceDocumentExportSettings(AutomatedActionScope scope, string exportPathRule) : base(scope, exportPathRule) {}
	}
}
