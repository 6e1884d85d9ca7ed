/*
 * Scenario an XTranslate action runs under; NewRevision is the zero default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum XTranslateScenario
	{
		[EnumMember]
		NewRevision,
		[EnumMember]
		MidProjectUpdate
	}
}
