/*
 * Mutable request parameters naming one termbase as primary for a project language.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
	[DataContract]
	public class SetPrimaryTBParams
	{
		[DataMember]
		public System.Guid ProjectId;

		[DataMember]
		public System.Guid TBId;

		[DataMember]
		public string Lang;

		public SetPrimaryTBParams()
		{
		}
	}
}
