/*
 * Mutable request parameters setting a project language's master and working TMs; each Guid is
 * nullable, so either may be null.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
	[DataContract]
	public class SetMasterAndWorkingTMParams
	{
		[DataMember]
		public System.Guid ProjectId;

		[DataMember]
		public System.Guid? MasterTM;

		[DataMember]
		public System.Guid? WorkingTM;

		[DataMember]
		public string Lang;

		public SetMasterAndWorkingTMParams()
		{
		}
	}
}
