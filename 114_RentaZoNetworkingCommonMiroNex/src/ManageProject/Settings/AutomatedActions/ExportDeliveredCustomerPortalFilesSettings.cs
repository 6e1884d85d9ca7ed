/*
 * Scope-only settings: the constructor passes the scope to AutomatedActionSettingsBase, and the
 * class adds no serialized members or logic.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class ExportDeliveredCustomerPortalFilesSettings : AutomatedActionSettingsBase
	{
		public ExportDeliveredCustomerPortalFilesSettings(AutomatedActionScope scope)
			: base(scope)
		{
		}
	}
}
