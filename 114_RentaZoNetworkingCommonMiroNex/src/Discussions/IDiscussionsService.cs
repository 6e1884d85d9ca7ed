/*
 * Declares the asynchronous WCF contract for discussion forums and topics: listing and filtering
 * topics, creating, moving and deleting them, and managing their notes, history, relations,
 * explicit permissions and forums. Every operation returns a Task. Most operations identify a
 * topic by Guid, but GetTopicDetailsClientData and AddTopicRelation take a string unique ID
 * instead. Several updates and deletes take Guid arrays so that one call acts on many topics or
 * forums. Saved filters follow a list, get, save and delete cycle, with SaveFilter returning the
 * filter's Guid.
 */
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	/// <summary>
	/// The Namespace set here qualifies the contract's messages, so changing it stops existing
	/// clients from matching the service.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IDiscussionsService
	{
		[OperationContract]
		Task<ManageTopicsClientData> GetManageTopicsClientData();

		[OperationContract]
		Task<TopicEntry[]> ListTopics();

		[OperationContract]
		Task<TopicEntry[]> ListProjectTopics(Guid projectGuid);

		[OperationContract]
		Task<TopicDetailsClientData> GetTopicDetailsClientData(string uniqueId);

		[OperationContract]
		Task UpdateTopicStarred(Guid topicGuid, bool isStarred);

		[OperationContract]
		Task UpdateTopicPinned(Guid topicGuid, bool isPinned);

		[OperationContract]
		Task UpdateTopicMonitored(Guid topicGuid, bool isMonitored);

		/// <summary>
		/// Takes one status for the whole array of topics, as UpdateTopicAssignee takes one
		/// assignee for many topics.
		/// </summary>
		[OperationContract]
		Task UpdateTopicStatus(Guid[] topicGuids, TopicStatus status);

		[OperationContract]
		Task DeleteTopics(Guid[] topicGuids);

		[OperationContract]
		Task<NewTopicClientData> GetNewTopicClientData();

		[OperationContract]
		Task<UserInfo[]> GetAssignableUsers(GetAssignableUsersParam param);

		[OperationContract]
		Task CreateTopic(CreateTopicParam param);

		[OperationContract]
		Task UpdateTopicAssignee(Guid[] topicGuids, Guid assignedUserSid);

		[OperationContract]
		Task<HistoryEntry[]> GetTopicHistory(Guid topicGuid);

		[OperationContract]
		Task<NoteEntry[]> GetTopicNotes(Guid topicGuid);

		[OperationContract]
		Task<NoteEntry> AddTopicNote(Guid topicGuid, NewTopicNote newNote);

		[OperationContract]
		Task DeleteTopicNote(Guid noteGuid);

		[OperationContract]
		Task<NoteEntry> AddTopicNoteAndUpdate(Guid topicGuid, AddTopicNoteAndUpdateParam param);

		[OperationContract]
		Task<TopicDetails> MoveTopic(Guid topicGuid, MoveTopicParam param);

		[OperationContract]
		Task<TopicRelationsClientData> GetTopicRelationsClientData(Guid topicGuid);

		[OperationContract]
		Task<RelationEntry[]> ListTopicRelations(Guid topicGuid);

		/// <summary>
		/// Identifies the related topic by its string unique ID and returns a RelationEntry, while
		/// DeleteTopicRelation takes the related topic's Guid.
		/// </summary>
		[OperationContract]
		Task<RelationEntry> AddTopicRelation(Guid topicGuid, string relatedTopicUniqueId);

		[OperationContract]
		Task DeleteTopicRelation(Guid topicGuid, Guid relatedTopicGuid);

		[OperationContract]
		Task<TopicPermissionsClientData> GetTopicPermissionsClientData(Guid topicGuid);

		[OperationContract]
		Task UpdateTopicPermissionType(Guid topicGuid, TopicPermissionType permissionType);

		/// <summary>
		/// Unlike topics and notes, explicit permissions are identified here by an int ID.
		/// </summary>
		[OperationContract]
		Task DeleteTopicExplicitPermission(Guid topicGuid, int permissionId);

		[OperationContract]
		Task<TopicPermissionDetails> AddTopicExplicitPermission(Guid topicGuid, AddTopicExplicitPermissionParam param);

		[OperationContract]
		Task UpdateTopicExplicitPermission(Guid topicGuid, UpdateTopicExplicitPermissionParam param);

		[OperationContract]
		Task UpdateTopicProperties(Guid topicGuid, UpdateTopicPropertiesParam param);

		[OperationContract]
		Task<ForumEntry[]> ListGenericForums();

		[OperationContract]
		Task RenameForum(Guid forumGuid, string name);

		[OperationContract]
		Task DeleteForums(Guid[] forumGuids);

		[OperationContract]
		Task<ForumEntry> CreateForum(string name);

		[OperationContract]
		Task<TopicFilterNameAndID[]> ListFilters();

		[OperationContract]
		Task<TopicFilter> GetFilter(Guid filterGuid);

		[OperationContract]
		Task<Guid> SaveFilter(TopicFilter filter);

		[OperationContract]
		Task DeleteFilter(Guid filterGuid);
	}
}
