/*
 * Groups several new user profiles with one shared set of group ids, language pairs, package
 * workflow and flags. Everything is fixed in the constructor and stored by reference.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class NewUsers
	{
		[DataMember]
		public NewUserProfile[] UserProfiles { get; private set; }

		[DataMember]
		public System.Guid[] GroupIds { get; private set; }

		[DataMember]
		public LanguagePair[] LanguagePairs { get; private set; }

		[DataMember]
		public UserPackageWorkflowType PackageWorkflow { get; private set; }

		/// <summary>
		/// Flags is carried as a raw short; this type gives it no interpretation.
		/// </summary>
		[DataMember]
		public short Flags { get; private set; }

		public NewUsers(NewUserProfile[] userProfiles, System.Guid[] groupIds,
			LanguagePair[] languagePairs, UserPackageWorkflowType packageWorkflow, short flags)
		{
			UserProfiles = userProfiles;
			GroupIds = groupIds;
			LanguagePairs = languagePairs;
			PackageWorkflow = packageWorkflow;
			Flags = flags;
		}
	}
}
