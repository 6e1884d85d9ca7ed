/*
 * Output format for the LQA error list; the first member is the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum LQAErrorListExportMode
	{
		[EnumMember]
		Excel,
		[EnumMember]
		Html
	}
}
