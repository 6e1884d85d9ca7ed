/*
 * Settings for a return-to-source action that carries only the scope, passed to
 * AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class ReturnToSourceSettings : AutomatedActionSettingsBase {
		public ReturnToSourceSettings(AutomatedActionScope scope) : base(scope) {}
	}
}
