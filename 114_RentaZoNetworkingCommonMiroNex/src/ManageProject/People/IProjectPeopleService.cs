using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Most changes here return a Guid rather than applying their result directly.
	/// </summary>
	[ServiceContract]
	public interface IProjectPeopleService
	{
		/// <summary>
		/// Returns all the people for a project: the license pool, the 
		/// users assigned to project roles and the document flags.
		/// </summary>
		[OperationContract]
		Task<ProjectPeopleData> GetProjectPeopleData(Guid projectId);
		
		/// <summary>
		/// Sets the permission for a user to take a license.
		/// </summary>
		[OperationContract]
		Task SetPermissionForLicense(SetPermissionForLicenseParams param);

		/// <summary>
		/// Turns on or off workflows for users.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginChangeWorkflows(ChangeWorkflowsParams param);

		/// <summary>
		/// Sets multiple users for multiple roles in a target language of a project (or reviewer 2).
		/// </summary>
		[OperationContract]
		Task<Guid> BeginSetUsersAndRolesOfLang(SetUsersAndRolesOfLangParams param);

		/// <summary>
		/// Sets multiple users for a project role.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginSetUsersOfProjectRole(SetUsersOfProjectRole param);

		/// <summary>
		/// Removes a user from a linguist project role. For ad-hoc users this also removes their record from the database.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginRemoveUserFromLinguistRole(RemoveUserFromLinguistRoleParams param);

		/// <summary>
		/// Removes a user from a project role. For ad-hoc users this also removes their record from the database.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginRemoveUserFromProjectRole(RemoveUserFromProjectRoleParams param);

		/// <summary>
		/// Removes a user from the unassigned users of a project. For ad-hoc users this also removes their record from the database.
		/// </summary>
		[OperationContract]
		Task<Guid> RemoveUnassignedUser(RemoveUnassignedUserParam param);

		/// <summary>
		/// Assigns an unassigned user to a project role. (Removing the user from the un-assigned user list.)
		/// </summary>
		[OperationContract]
		Task<Guid> BeginAssignUnassignedUser(AssignUnassignedUserParams param);
	}
}
