/*
 * Data contract for a user: Guid, login and full names, email, language pairs, origin, package
 * workflow type and status, all fixed at construction.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Common {
	using System;

	using System.Runtime.Serialization;
	using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
	using RentaZo.Networking.Common.MiroNex.Common;

	[DataContract]
	public class User {
		[DataMember]
		public Guid Id { get; private set; }
		[DataMember]
		public String UserName { get; private set; }
		[DataMember]
		public String FullName { get; private set; }
		[DataMember]
		public String EmailAddress { get; private set; }
		[DataMember]
		public LanguagePair[] LanguagePairs { get; private set; }
		[DataMember]
		public OriginType Origin { get; private set; }
		[DataMember]
		public UserPackageWorkflowType PackageWorkflowType { get; private set; }
		[DataMember]
		public UserStatusWebNext Status { get; private set; }

		/// <summary>
		/// The workflowType argument fills PackageWorkflowType. LanguagePairs keeps the caller's
		/// array by reference, so later edits to that array show in the user.
		/// </summary>
		public User(Guid id, String userName, String fullName, String emailAddress, LanguagePair[] languagePairs, OriginType origin, UserPackageWorkflowType workflowType, UserStatusWebNext status) {
			Id = id;
			UserName = userName;
			FullName = fullName;
			EmailAddress = emailAddress;
			LanguagePairs = languagePairs;
			Origin = origin;
			PackageWorkflowType = workflowType;
			Status = status;
		}
	}
}
