/*
 * Holds the per-role settings list for a put-up-for-first-accept action beside the scope in
 * AutomatedActionSettingsBase; the list is stored by reference, not copied, and may be null or
 * empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class PutUpForFirstAcceptSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public List<PutUpForFirstAcceptSettingsForRole> SettingsForRoles { get; private set; }

		public PutUpForFirstAcceptSettings(AutomatedActionScope scope, List<PutUpForFirstAcceptSettingsForRole> settingsForRoles)
			: base(scope)
		{
			SettingsForRoles = settingsForRoles;
		}
	}
}
