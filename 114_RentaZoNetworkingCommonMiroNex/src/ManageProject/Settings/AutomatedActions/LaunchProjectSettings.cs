/*
 * Launch-project settings: the scope goes to AutomatedActionSettingsBase and one flag,
 * AttachDistributionFile, is stored here, fixed at construction and serialized as a data member.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class LaunchProjectSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public bool AttachDistributionFile { get; private set; }

		public LaunchProjectSettings(AutomatedActionScope scope, bool attachDistributionFile)
			: base(scope)
		{
			AttachDistributionFile = attachDistributionFile;
		}
	}
}
