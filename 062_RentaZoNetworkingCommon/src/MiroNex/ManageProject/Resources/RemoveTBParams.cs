/*
 * Mutable request parameters naming a project, the termbase ids to remove and a language.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
	[DataContract]
	public class RemoveTBParams
	{
		[DataMember]
		public System.Guid ProjectId;

		[DataMember]
		public System.Guid[] TBIds;

		[DataMember]
		public string Lang;

		public RemoveTBParams()
		{
		}
	}
}
