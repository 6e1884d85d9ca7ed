/*
 * Carries only the action scope: the constructor forwards it to AutomatedActionSettingsBase and
 * this class adds no data members.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class DeliverToCustomerPortalSettings : AutomatedActionSettingsBase
	{
		public DeliverToCustomerPortalSettings(AutomatedActionScope scope)
			: base(scope)
		{
		}
	}
}
