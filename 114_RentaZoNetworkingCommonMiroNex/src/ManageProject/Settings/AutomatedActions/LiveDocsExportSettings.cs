/*
 * Adds an ExportPathRule to the scope held by AutomatedActionSettingsBase; it repeats the shape of
 * DocumentExportSettingsBase without deriving from it.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class LiveDocsExportSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public string ExportPathRule { get; private set; }

		public LiveDocsExportSettings(AutomatedActionScope scope, string exportPathRule)
			: base(scope)
		{
			ExportPathRule = exportPathRule;
		}
	}
}
