/*
 * Wraps a CustomCodeExecutionSettings with two flags, ExportDocsToXLIFF and
 * ImportCustomCodeOutput, beside the scope held by AutomatedActionSettingsBase. The nested object
 * is a data member, so it is serialized as part of this one; it is stored by reference and a null
 * value is accepted.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class MidProjectExecuteCustomCodeSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public CustomCodeExecutionSettings CustomCodeExecutionSettings { get; private set; }

		[DataMember]
		public bool ExportDocsToXLIFF { get; private set; }

		[DataMember]
		public bool ImportCustomCodeOutput { get; private set; }

		public MidProjectExecuteCustomCodeSettings(AutomatedActionScope scope, CustomCodeExecutionSettings customCodeExecutionSettings, bool exportDocsToXLIFF, bool importCustomCodeOutput)
			: base(scope)
		{
			CustomCodeExecutionSettings = customCodeExecutionSettings;
			ExportDocsToXLIFF = exportDocsToXLIFF;
			ImportCustomCodeOutput = importCustomCodeOutput;
		}
	}
}
