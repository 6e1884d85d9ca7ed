/*
 * Mutable request parameters toggling whether one termbase is used in QA for a project.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
	[DataContract]
	public class UpdateTBSettingsParams
	{
		[DataMember]
		public System.Guid ProjectId;

		[DataMember]
		public System.Guid TBId;

		[DataMember]
		public bool UseInQA;

		public UpdateTBSettingsParams()
		{
		}
	}
}
