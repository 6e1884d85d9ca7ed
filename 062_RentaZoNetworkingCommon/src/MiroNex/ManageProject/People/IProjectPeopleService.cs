using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// WCF interface for the people editor dialog of a managed project.
	/// </summary>
	[ ServiceContract ]
	public interface IProjectPeopleService
	{
		/// <summary>
		/// Get all the data to display in the Project People dialog for a project.
		/// </summary>
		[ OperationContract ]
		Task<ProjectPeopleData> GetProjectPeopleData( Guid projectId );

		/// <summary>
		/// Set permissions in license tree.
		/// </summary>
		[ OperationContract ]
		Task SetPermissionForLicense( SetPermissionForLicenseParams param );

		/// <summary>
		/// Update a project's automation rules in the client.
		/// </summary>
		[ OperationContract ]
		Task<Guid> BeginChangeWorkflows( ChangeWorkflowsParams param );

		/// <summary>
		/// The simple way to set a users and LW roles of the target language of a project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> BeginSetUsersAndRolesOfLang( SetUsersAndRolesOfLangParams param );

		/// <summary>
		/// The simple way to change the users who should have various roles in the project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> BeginSetUsersOfProjectRole( SetUsersOfProjectRole param );

		/// <summary>
		/// Remove a user from a role of the selected language.
		/// </summary>
		[ OperationContract ]
		Task<Guid> BeginRemoveUserFromLinguistRole( RemoveUserFromLinguistRoleParams param );

		/// <summary>
		/// Remove a user from the PM/Terminologist role.
		/// </summary>
		[ OperationContract ]
		Task<Guid> BeginRemoveUserFromProjectRole( RemoveUserFromProjectRoleParams param );

		/// <summary>
		/// Remove an unassigned user from the project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> RemoveUnassignedUser( RemoveUnassignedUserParam param );

		/// <summary>
		/// Assign an unassigned user to a language.
		/// </summary>
		[ OperationContract ]
		Task<Guid> BeginAssignUnassignedUser( AssignUnassignedUserParams param );
	}
}
