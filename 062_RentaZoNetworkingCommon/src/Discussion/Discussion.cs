/*
 * Defines the enums shared by the discussion feature (forums, topic history, relations,
 * permissions, status and sorting) and the WCF contract behind it. Clients use the contract to
 * manage forums, topics, notes, filters and permissions, and to fetch the data for each MQWeb
 * discussion page. Many calls come in two forms: one keyed by a topic Guid and one with a 2 suffix
 * that takes a string unique id. Every enum value here is explicit, so moving a member keeps its
 * number.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.WCFCommunication;
using RentaZo.Networking;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.TranslationMemory;
using RentaZo.Security.AuthContract;
using System;
using System.Collections.Generic;
using System.ServiceModel;     

namespace RentaZo.Networking.Common.Discussion
{
    #region Public compound types

    public enum ForumType
    {
        Generic = 0,
        Projects = 1,
        TermBases = 2
    }

    /// <summary>
    /// Values 0 to 17 are fixed, so a new history event takes 18.
    /// </summary>
    public enum HistoryEvent
    {
        TopicCreated = 0,
        StatusChanged = 1,
        AssignedToChanged = 2,
        SourceLanguageChanged = 3,
        TargetLanguageChanged = 4,
        SummaryChanged = 5,
        ProblemChanged = 6,
        AnswerChanged = 7,
        NoteAdded = 8,
        NoteDeleted = 9,
        BroadcastAdded = 10,
        BroadcastDeleted = 11,
        SecondaryRelationAdded = 12,
        SecondaryRelationDeleted = 13,
        PermissionTypeChanged = 14,
        PermissionAdded = 15,
        PermissionChanged = 16,
        PermissionDeleted = 17
    }

    public enum PermissionSortColumn
    {
        Type = 0,
        PrincipalName = 1,
        PrincipalDescription = 2,
        Level = 3,
        ExpirationDateUtc = 4
    }

    /// <summary>
    /// Aliases share numbers with the older members. DocumentRow and Segment are both 2 like Row,
    /// TBEntry is 4 and LQARelation is 6, so they compare equal, and which name ToString gives for
    /// a shared value is not defined.
    /// </summary>
    public enum RelationType
    {
        Project = 0,
        Document = 1,
        Row = 2,
        TermBase = 3,
        Entry = 4,
        Term = 5,
        LQA = 6,
        // The names the newer callers use (022, 120, 147): the same kinds under their newer names, and three new ones.
        DocumentRow = Row,
        Segment = Row,
        LQARelation = LQA,
        TBEntry = Entry,
        /// <summary>
        /// New kinds continue from 7. None holds 10, so the next free number is 11.
        /// </summary>
        TBEntryTermPostponed = 7,
        PrimaryThreadOfDiscussion = 8,
        All = 9,
        // 120's CommunicationControl: the project's topic view, related to no item.
        None = 10
    }

    /// <summary>
    /// Uses the same values as ExportUsageSortingOrder, but the two are separate types.
    /// </summary>
    public enum SortDirection
    {
        Ascending = 0,
        Descending = 1
    }

    /// <summary>
    /// UpdateTopicPermissionType2 sets one of these through a string topic id. The contract has no
    /// Guid-keyed form of that call.
    /// </summary>
    public enum TopicPermissionType
    {
        GrantOnly = 0,
        Inherited = 1,
        Public = 2
    }

    public enum TopicSortColumn
    {
        ForumName = 0,
        Summary = 1,
        AssignedToUserSID = 2,
        Status = 3,
        LastModifiedDateUtc = 4
    }

    public enum TopicStatus
    {
        Open = 0,
        Resolved = 1,
        Closed = 2
    }

    #endregion

    /// <summary>
    /// WCF calls the static GetKnownTypes method of
    /// KnownTypeProvider&lt;IServerDiscussionManager&gt; to learn further types that may travel in
    /// these messages beyond those named in the signatures.
    /// </summary>
    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace), ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerDiscussionManager>))]
    public interface IServerDiscussionManager
    {
        [OperationContract]
        DiscussionConfig GetDiscussionConfig();

        [OperationContract]
        void SetDiscussionConfig(DiscussionConfig settings);

        [OperationContract]
        bool QTermDiscussionsAreDisabled();

        [OperationContract]
        UserDiscussionVisibility GetDiscussionVisibiltyOfCurrentfUser();

        [OperationContract]
        List<GenericForumOrPrimaryRelation> SearchGenericForumsAndPrimaryRelations(string keyword);

        [OperationContract]
        ForumEntry GetForum(Guid forumGuid);

        [OperationContract]
        Guid CreateForum(string name);

        [OperationContract]
        void RenameForum(Guid forumGuid, string name);

        [OperationContract]
        void DeleteForum(Guid forumGuid);

        [OperationContract]
        bool ForumWithNameExists(string name, Guid excludedForumGuid = default(Guid));

        [OperationContract]
        List<ForumEntry> ListGenericForums();

        [OperationContract]
        NewTopicResult AddTopic(NewTopic topic);

        [OperationContract]
        TopicsResult ListFilteredTopics(FilterTopicsParam param);

        [OperationContract]
        TopicsResult ListFilteredTopicsAndSaveSettingsToProfile(FilterTopicsAndSaveSettingsParam param);

        [OperationContract]
        List<TopicEntryShort> ListTopics(List<Guid> topicGuids);

        [OperationContract]
        List<TopicEntryWithNotes> ListDocRowTopicsWithNotes(ListDocRowTopicsWithNotesParam param);

        [OperationContract]
        ListTbEntryTopicsResult ListTbEntryTopics(ListTbEntryTopicsParam param);

        [OperationContract]
        List<TopicEntryShort> ListTopicsOfPrimaryRelation(ListTopicsOfPrimaryRelationParam param);

        [OperationContract]
        List<TopicEntryWithNotes> ListDocumentTopicsWithNotes(ListDocumentTopicsWithNotesParam param);

        [OperationContract]
        bool HasTopic(PrimaryRelationReferenceWrapper relationRefWrapper);

        [OperationContract]
        HasTbEntryTopicResult HasTbEntryTopic(HasTbEntryTopicParam param);

        [OperationContract]
        List<User> ListAssignableUsersForTermbase(Guid tbGuid);

        [OperationContract]
        List<User> ListAssignableUsersForProject(Guid projGuid);

        [OperationContract]
        void UpdateTopicStarred(Guid topicGuid, bool isStarred);

        [OperationContract]
        void UpdateTopicSticky(Guid topicGuid, bool isSticky);

        [OperationContract]
        void UpdateTopicMonitored(Guid topicGuid, bool isMonitored);

        /// <summary>
        /// Applies one status to every topic in the list; UpdateTopicsAssignedTo does the same for
        /// one assignee.
        /// </summary>
        [OperationContract]
        void UpdateTopicsStatus(List<Guid> topicGuids, TopicStatus status);

        [OperationContract]
        void UpdateTopicsAssignedTo(List<Guid> topicGuids, Guid assignedToUserSID);

        [OperationContract]
        void UpdateTopic(Guid topicGuid, TopicUpdateInfo updateInfo);

        [OperationContract]
        void DeleteTopics(List<Guid> topicGuids);

        [OperationContract]
        void MoveTopics(List<Guid> topicGuids, Guid forumGuid);

        [OperationContract]
        TopicEntryDetailed GetTopicDetailed(Guid topicGuid);

        /// <summary>
        /// The 2 suffix marks the string-id forms. WCF needs distinct operation names within a
        /// contract, so overloading by parameter type alone would fail when the contract loads.
        /// </summary>
        [OperationContract]
        TopicEntryDetailed GetTopicDetailed2(string topicUniqueID);

        [OperationContract]
        TopicEntry GetTopic(GetTopicParam param);

        [OperationContract]
        TopicEntryShort GetTopicShort(Guid topicGuid);

        [OperationContract]
        TopicEntry GetTopicWithPermission(GetTopicParam param);

        /// <summary>
        /// Adding a relation takes the related topic's string id, while DeleteTopicRelation takes
        /// Guids for both topics.
        /// </summary>
        [OperationContract]
        Guid AddTopicRelation2(Guid topicGuid, string relatedTopicUniqueID);

        [OperationContract]
        void DeleteTopicRelation(Guid topicGuid, Guid relatedTopicGuid);

        [OperationContract]
        Guid AddTopicNote(NewTopicNote newNote);

        [OperationContract]
        void DeleteTopicNote(Guid noteGuid);

        [OperationContract]
        List<NoteEntry> ListTopicNotes(Guid topicGuid);

        /// <summary>
        /// Returns the notes of many topics in one call, keyed by topic Guid, where ListTopicNotes
        /// serves a single topic.
        /// </summary>
        [OperationContract]
        Dictionary<Guid, List<NoteEntry>> ListNotesOfTopics(List<Guid> topicGuids);

        [OperationContract]
        TopicFilter GetFilter(Guid filterGuid);

        [OperationContract]
        List<TopicFilterNameAndID> ListFilters();

        [OperationContract]
        void DeleteFilter(Guid filterGuid);

        /// <summary>
        /// Returns a Guid, the same kind of key that GetFilter and DeleteFilter take.
        /// </summary>
        [OperationContract]
        Guid SaveFilter(TopicFilter filter);

        [OperationContract]
        List<HistoryEntry> GetTopicHistory(Guid topicGuid);

        [OperationContract]
        TopicPermissionSettings GetTopicPermissionSettings(Guid topicGuid);

        [OperationContract]
        TopicPermissionSettings GetTopicPermissionSettings2(string topicUniqueID);

        [OperationContract]
        void UpdateTopicPermissionSettings2(string topicUniqueID, TopicPermissionSettings permissionSettings);

        [OperationContract]
        void UpdateTopicPermissionSettings(Guid topicGuid, TopicPermissionSettings permissionSettings);

        [OperationContract]
        void UpdateTopicPermissionType2(string topicUniqueID, TopicPermissionType permissionType);

        /// <summary>
        /// BeginPopulateTestDb returns a Guid. This call takes a job Guid and returns a JobInfo.
        /// </summary>
        [OperationContract]
        JobInfo GetPopulateTestDbStatus(Guid jobID);

        [OperationContract]
        Guid BeginPopulateTestDb(PopulateTestDbParam param);

        /// <summary>
        /// Each MQWebGet call takes its own param type and returns one ClientData object for one
        /// discussion page.
        /// </summary>
        [OperationContract]
        DiscussionHomeClientData MQWebGetDiscussionHomeClientData(DiscussionHomeParam param);

        [OperationContract]
        DiscussionEditTopicClientData MQWebGetDiscussionEditTopicClientData(DiscussionEditTopicParam param);

        [OperationContract]
        DiscussionViewHistoryClientData MQWebGetDiscussionViewHistoryClientData(DiscussionViewHistoryParam param);

        [OperationContract]
        DiscussionEditPermissionsClientData MQWebGetDiscussionEditPermissionsClientData(DiscussionEditPermissionsParam param);

        [OperationContract]
        DiscussionMoveTopicsClientData MQWebGetDiscussionMoveTopicsClientData(DiscussionMoveTopicsParam param);

        [OperationContract]
        DiscussionNewTopicClientData MQWebGetDiscussionNewTopicClientData(DiscussionNewTopicParam param);

        [OperationContract]
        DiscussionAssignTopicsClientData MQWebGetDiscussionAssignTopicsClientData(DiscussionAssignTopicsParam param);
    }
}
