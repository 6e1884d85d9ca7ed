/*
 * Serializable choice of when custom code runs; BeforeImport is the zero default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum CustomCodeExecutionTrigger
	{
		[EnumMember]
		BeforeImport,
		[EnumMember]
		AfterExport
	}
}
