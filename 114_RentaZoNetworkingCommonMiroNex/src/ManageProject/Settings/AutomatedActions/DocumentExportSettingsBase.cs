/*
 * Adds one serialized ExportPathRule to the scope kept by AutomatedActionSettingsBase; despite the
 * Base suffix it is not abstract and its constructor is public, so it can be created directly.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class DocumentExportSettingsBase : AutomatedActionSettingsBase
	{
		[DataMember]
		public string ExportPathRule { get; private set; }

		public DocumentExportSettingsBase(AutomatedActionScope scope, string exportPathRule)
			: base(scope)
		{
			ExportPathRule = exportPathRule;
		}
	}
}
