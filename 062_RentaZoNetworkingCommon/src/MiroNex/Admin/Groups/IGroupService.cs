namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Bridarix.Utils.WCF;

    

    /// <summary>
    /// Group administration operations. Every operation here requires an authenticated caller,
    /// since none carries AnonymMethod.
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface IGroupService
    {
        /// <summary>
        /// Lists all groups
        /// </summary>
        [OperationContract]
        Task<GroupInfo[]> ListGroups();

        /// <summary>
        /// Gets a group by its id
        /// </summary>
        /// <param name="groupId">The id of the group to return</param>
        [OperationContract]
        Task<EditedGroup> GetEditedGroup(Guid groupId);

        /// <summary>
        /// Deletes groups
        /// </summary>
        /// <param name="groupIds">Ids of the groups to delete.</param>
        [OperationContract]
        Task DeleteGroups(Guid[] groupIds);

        /// <summary>
        /// Enables the groups with the given ids
        /// </summary>
        /// <param name="groupIds">Ids of the groups to enable.</param>
        [OperationContract]
        Task EnableGroups(Guid[] groupIds);

        /// <summary>
        /// Disables the groups with the given ids
        /// </summary>
        /// <param name="groupIds">Ids of the groups to disable.</param>
        [OperationContract]
        Task DisableGroups(Guid[] groupIds);

        /// <summary>
        /// Gets group creation data
        /// </summary>
        [OperationContract]
        Task<GroupCreationData> GetGroupCreationData();
        
        /// <summary>
        /// Adds a group
        /// </summary>
        /// <param name="newGroup">The group being created.</param>
        [OperationContract]
        Task AddGroup(NewGroupInfo newGroup);

        /// <summary>
        /// Updates the properties of a group
        /// </summary>
        /// <param name="id">The id of the group to update.</param>
        /// <param name="properties">New properties.</param>
        [OperationContract]
        Task UpdateGroupProperties(Guid id, GroupProperties properties);

        /// <summary>
        /// Updates the settings of a group
        /// </summary>
        /// <param name="id">The id of the group to update.</param>
        /// <param name="settings">New settings.</param>
        [OperationContract]
        Task UpdateGroupSettings(Guid id, GroupSettings settings);

        /// <summary>
        /// Updates the languages of a group
        /// </summary>
        /// <param name="id">The id of the group to update.</param>
        /// <param name="languages">New languages.</param>
        [OperationContract]
        Task UpdateGroupLanguages(Guid id, GroupLanguages languages);

        /// <summary>
        /// Updates the members of a group
        /// </summary>
        /// <param name="id">The id of the group to update.</param>
        /// <param name="members">New members.</param>
        [OperationContract]
        Task UpdateGroupMembers(Guid id, GroupMemberships members);

        /// <summary>
        /// Updates the worker groups of a group
        /// </summary>
        /// <param name="id">The id of the group to update.</param>
        /// <param name="assignedGroups">New worker groups.</param>
        [OperationContract]
        Task UpdateWorkerGroups(Guid id, GroupAssignedGroups assignedGroups);
    }
}
