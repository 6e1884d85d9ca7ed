/*
 * Holds eight boolean flags about a user's features and project standing. The setters are private,
 * so the values come only from the constructor or from deserialization.
 */
namespace RentaZo.Networking.Common.MiroNex.Licensing {
	using System.Runtime.Serialization;

	[DataContract]
	public class LicenseFeaturesInfo {
		[DataMember]
		public bool IsUserNormalPmInAnyProject { get; private set; }
		[DataMember]
		public bool IsQTermActivated { get; private set; }
		[DataMember]
		public bool IsUserAssignedToAnyProject { get; private set; }
		[DataMember]
		public bool IsCpWebActivated { get; private set; }
		[DataMember]
		public bool IsOnlyMemberOfExternalUserGroup { get; private set; }
		[DataMember]
		public bool IsOnlineTasksEnabledForUser { get; private set; }
		[DataMember]
		public bool IsPackageTasksEnabledForUser { get; private set; }
		[DataMember]
		public bool IsExcludedFromDiscussions { get; private set; }

		/// <summary>
		/// Arguments map by position to the properties in declared order. All eight are bool, so
		/// swapping two arguments still compiles and silently stores the wrong flags; callers must
		/// keep this exact order.
		/// </summary>
		public LicenseFeaturesInfo(bool isUserNormalPmInAnyProject, bool isQTermActivated, bool isUserAssignedToAnyProject,
			bool isCpWebActivated, bool isOnlyMemberOfExternalUserGroup, bool isOnlineTasksEnabledForUser, bool isPackageTasksEnabledForUser, bool isExcludedFromDiscussions) {
			IsUserNormalPmInAnyProject = isUserNormalPmInAnyProject;
			IsQTermActivated = isQTermActivated;
			IsUserAssignedToAnyProject = isUserAssignedToAnyProject;
			IsCpWebActivated = isCpWebActivated;
			IsOnlyMemberOfExternalUserGroup = isOnlyMemberOfExternalUserGroup;
			IsOnlineTasksEnabledForUser = isOnlineTasksEnabledForUser;
			IsPackageTasksEnabledForUser = isPackageTasksEnabledForUser;
			IsExcludedFromDiscussions = isExcludedFromDiscussions;
		}
	}
}
