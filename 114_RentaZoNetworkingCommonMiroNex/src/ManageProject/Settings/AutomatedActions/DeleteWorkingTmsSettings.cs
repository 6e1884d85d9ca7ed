/*
 * Settings for the DeleteWorkingTms action holding nothing beyond the scope, which the constructor
 * passes straight to AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class DeleteWorkingTmsSettings : AutomatedActionSettingsBase
	{
		public DeleteWorkingTmsSettings(AutomatedActionScope scope)
			: base(scope)
		{
		}
	}
}
