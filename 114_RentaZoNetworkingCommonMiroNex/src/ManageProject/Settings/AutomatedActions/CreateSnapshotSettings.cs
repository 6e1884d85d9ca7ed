/*
 * Snapshot-action settings: the scope goes to AutomatedActionSettingsBase and a single free-text
 * Comment is kept here, stored as given with no null or length check.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class CreateSnapshotSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public string Comment { get; private set; }

		public CreateSnapshotSettings(AutomatedActionScope scope, string comment)
			: base(scope)
		{
			Comment = comment;
		}
	}
}
