/*
 * Immutable settings for an automated action that runs custom code mid-project. They hold the
 * nested CustomCodeExecutionSettings, whether documents are exported to XLIFF, and whether the
 * custom code's output is imported back. The scope goes to the base class.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class MidProjectExecuteCustomCodeSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly CustomCodeExecutionSettings CustomCodeExecutionSettings;
		[DataMember] public readonly bool ExportDocsToXLIFF;
		[DataMember] public readonly bool ImportCustomCodeOutput;

		public MidProjectExecuteCustomCodeSettings(AutomatedActionScope scope, CustomCodeExecutionSettings customCodeExecutionSettings, bool exportDocsToXLIFF, bool importCustomCodeOutput) : base(scope) {
			this.CustomCodeExecutionSettings = customCodeExecutionSettings;
			this.ExportDocsToXLIFF = exportDocsToXLIFF;
			this.ImportCustomCodeOutput = importCustomCodeOutput;
		}
	}
}
