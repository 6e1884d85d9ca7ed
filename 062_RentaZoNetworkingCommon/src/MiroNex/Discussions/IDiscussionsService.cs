using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	/// <summary>
	/// Manage discussions.
	/// </summary>
	[ServiceContract( Namespace = "http://bridarix.com/rentazo/v1" )]
	public interface IDiscussionsService
	{
		/// <summary>
		/// Get the data to display on the Topics page.
		/// </summary>
		[ OperationContract ]
		Task< ManageTopicsClientData > GetManageTopicsClientData();

		/// <summary>
		/// Get all topics.
		/// </summary>
		[ OperationContract ]
		Task< TopicEntry[] > ListTopics();

		/// <summary>
		/// Get topics of a project.
		/// </summary>
		[ OperationContract ]
		Task< TopicEntry[] > ListProjectTopics( Guid projectGuid );

		/// <summary>
		/// Get data to display the statistics for a topic.
		/// </summary>
		[ OperationContract ]
		Task< TopicDetailsClientData > GetTopicDetailsClientData( string uniqueId );

		/// <summary>
		/// Mark or not a topic starred.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicStarred( Guid topicGuid, bool isStarred );

		/// <summary>
		/// Mark or not a topic pinned.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicPinned( Guid topicGuid, bool isPinned );

		/// <summary>
		/// Mark or not a topic monitored.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicMonitored( Guid topicGuid, bool isMonitored );

		/// <summary>
		/// Update the topic status.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicStatus( Guid[] topicGuids, TopicStatus status );

		/// <summary>
		/// Delete topics.
		/// </summary>
		[ OperationContract ]
		Task DeleteTopics( Guid[] topicGuids );

		/// <summary>
		/// Get the data to display on the New Topic page.
		/// </summary>
		[ OperationContract ]
		Task< NewTopicClientData > GetNewTopicClientData();

		/// <summary>
		/// Get users that can be assigned for a project or a dataset.
		/// </summary>
		[ OperationContract ]
		Task< UserInfo[] > GetAssignableUsers( GetAssignableUsersParam param );

		/// <summary>
		/// Create a new topic.
		/// </summary>
		[ OperationContract ]
		Task CreateTopic( CreateTopicParam param );

		/// <summary>
		/// Update or remove the assignee of a topic.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicAssignee( Guid[] topicGuids, Guid assignedUserSid );

		/// <summary>
		/// Get history entries of the specified topic.
		/// </summary>
		[ OperationContract ]
		Task< HistoryEntry[] > GetTopicHistory( Guid topicGuid );

		/// <summary>
		/// Get notes of the specified topic.
		/// </summary>
		[ OperationContract ]
		Task< NoteEntry[] > GetTopicNotes( Guid topicGuid );

		/// <summary>
		/// Add a note to the specified topic.
		/// </summary>
		[ OperationContract ]
		Task< NoteEntry > AddTopicNote( Guid topicGuid, NewTopicNote newNote );

		/// <summary>
		/// Delete the specified note.
		/// </summary>
		[ OperationContract ]
		Task DeleteTopicNote( Guid noteGuid );

		/// <summary>
		/// Add a note to the specified topic and update the topic.
		/// </summary>
		[ OperationContract ]
		Task< NoteEntry > AddTopicNoteAndUpdate( Guid topicGuid, AddTopicNoteAndUpdateParam param );

		/// <summary>
		/// Move or clone a topic under another one.
		/// </summary>
		[ OperationContract ]
		Task< TopicDetails > MoveTopic( Guid topicGuid, MoveTopicParam param );

		/// <summary>
		/// Get the data to display on the Relations page.
		/// </summary>
		[ OperationContract ]
		Task< TopicRelationsClientData > GetTopicRelationsClientData( Guid topicGuid );

		/// <summary>
		/// Get all primary and secondary relations of the specified topic.
		/// </summary>
		[ OperationContract ]
		Task< RelationEntry[] > ListTopicRelations( Guid topicGuid );

		/// <summary>
		/// Add a relation to the specified topic.
		/// </summary>
		[ OperationContract ]
		Task< RelationEntry > AddTopicRelation( Guid topicGuid, string relatedTopicUniqueId );

		/// <summary>
		/// Delete the relation between the two specified topics.
		/// </summary>
		[ OperationContract ]
		Task DeleteTopicRelation( Guid topicGuid, Guid relatedTopicGuid );

		/// <summary>
		/// Get the data to display on the Permissions page.
		/// </summary>
		[ OperationContract ]
		Task< TopicPermissionsClientData > GetTopicPermissionsClientData( Guid topicGuid );

		/// <summary>
		/// Change the permission type of the specified topic.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicPermissionType( Guid topicGuid, TopicPermissionType permissionType );

		/// <summary>
		/// Delete the specified permission from the topic.
		/// </summary>
		[ OperationContract ]
		Task DeleteTopicExplicitPermission( Guid topicGuid, int permissionId );

		/// <summary>
		/// Add an explicit permission to the specified topic.
		/// </summary>
		[ OperationContract ]
		Task<TopicPermissionDetails> AddTopicExplicitPermission( Guid topicGuid, AddTopicExplicitPermissionParam param );

		/// <summary>
		/// Change an existing explicit permission of the specified topic.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicExplicitPermission( Guid topicGuid, UpdateTopicExplicitPermissionParam param );

		/// <summary>
		/// Update the properties of a topic.
		/// </summary>
		[ OperationContract ]
		Task UpdateTopicProperties( Guid topicGuid, UpdateTopicPropertiesParam param );

		/// <summary>
		/// Get info about all generic forums.
		/// </summary>
		[ OperationContract ]
		Task<ForumEntry[]> ListGenericForums();

		/// <summary>
		/// Rename the specified forum.
		/// </summary>
		[ OperationContract ]
		Task RenameForum( Guid forumGuid, string name );

		/// <summary>
		/// Delete the specified forums and all their topics.
		/// </summary>
		[ OperationContract ]
		Task DeleteForums( Guid[] forumGuids );

		/// <summary>
		/// Create a generic forum.
		/// </summary>
		[ OperationContract ]
		Task<ForumEntry> CreateForum( string name );

		/// <summary>
		/// List names and IDs of filters.
		/// </summary>
		[ OperationContract ]
		Task<TopicFilterNameAndID[]> ListFilters();

		/// <summary>
		/// Get a filter.
		/// </summary>
		[ OperationContract ]
		Task<TopicFilter> GetFilter( Guid filterGuid );

		/// <summary>
		/// Save a new filter if no Guid is set on <see cref="TopicFilter.Guid"/>, update an existing one if Guid is set.
		/// </summary>
		/// <returns>
		/// The ID of the updated or newly created topic filter.
		/// </returns>
		[ OperationContract ]
		Task<Guid> SaveFilter( TopicFilter filter );

		/// <summary>
		/// Delete a topic filter.
		/// </summary>
		[ OperationContract ]
		Task DeleteFilter( Guid filterGuid );
	}
}
