using System;
using RentaZo.Networking.Common.MiroNex.ManageProject.People.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Summary of a user's participation in a project, e.g. permission to see it, translator, etc.
	/// </summary>
	[DataContract]
	public class ProjectUser
	{
		[DataMember]
		public Guid Id { get; private set; }
		/// <summary>
		/// Project-level roles of the user, held in one value.
		/// </summary>
		[DataMember]
		public ProjectRoles ProjectRoles { get; private set; }
		/// <summary>
		/// Whether the user may use the project's license.
		/// </summary>
		[DataMember]
		public bool PermForLicense { get; private set; }
		public ProjectUser(Guid id, ProjectRoles projectRoles, bool permForLicense)
		{
			this.Id = id;
			this.ProjectRoles = projectRoles;
			this.PermForLicense = permForLicense;
		}
	}
}
