/*
 * Mutable request parameters naming a project, the TM ids to remove and a language.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
	[DataContract]
	public class RemoveTMParams
	{
		[DataMember]
		public System.Guid ProjectId;

		[DataMember]
		public System.Guid[] TMIds;

		[DataMember]
		public string Lang;

		public RemoveTMParams()
		{
		}
	}
}
