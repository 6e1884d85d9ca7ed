/*
 * Bundles users, groups, project users and auto-assign entries into one contract so they travel
 * together.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Common {
	using System.Runtime.Serialization;

	using RentaZo.Networking.Common.MiroNex.ManageProject.People;
	using RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix;

	[DataContract]
	public class PeopleAndAssignedRoleData {
		[DataMember]
		public User[] Users { get; private set; }
		[DataMember]
		public Group[] Groups { get; private set; }
		[DataMember]
		public AutoAssignInfoForLangAndRole[] AutoAssignInfos { get; private set; }
		[DataMember]
		public ProjectUser[] ProjectUsers { get; private set; }

		/// <summary>
		/// Parameter order differs from property order: projectUsers comes third, and the
		/// peopleMatrix array fills AutoAssignInfos.
		/// </summary>
		public PeopleAndAssignedRoleData(User[] users, Group[] groups, ProjectUser[] projectUsers, AutoAssignInfoForLangAndRole[] peopleMatrix) {
			Users = users;
			Groups = groups;
			ProjectUsers = projectUsers;
			AutoAssignInfos = peopleMatrix;
		}
	}
}
