/*
 * Service contract for administering groups: listing, creating, deleting, enabling and disabling
 * them, and editing a single group. Creation data and the edited group are fetched by their own
 * calls before AddGroup or an update call sends changes back; delete, enable and disable take
 * arrays of group ids.
 */
using Bridarix.Utils.WCF;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IGroupService
	{
		[OperationContract]
		Task<GroupInfo[]> ListGroups();

		[OperationContract]
		Task<EditedGroup> GetEditedGroup(Guid groupId);

		[OperationContract]
		Task DeleteGroups(Guid[] groupIds);

		[OperationContract]
		Task EnableGroups(Guid[] groupIds);

		[OperationContract]
		Task DisableGroups(Guid[] groupIds);

		[OperationContract]
		Task<GroupCreationData> GetGroupCreationData();

		[OperationContract]
		Task AddGroup(NewGroupInfo newGroup);

		/// <summary>
		/// Each update call targets one group by id and carries one section of its data.
		/// </summary>
		[OperationContract]
        Task UpdateGroupProperties(Guid id, GroupProperties properties);

		[OperationContract]
        Task UpdateGroupSettings(Guid id, GroupSettings settings);

		[OperationContract]
        Task UpdateGroupLanguages(Guid id, GroupLanguages languages);
		
		[OperationContract]
        Task UpdateGroupMembers(Guid id, GroupMemberships members);

		[OperationContract]
        Task UpdateWorkerGroups(Guid id, GroupAssignedGroups assignedGroups);
	}
}
