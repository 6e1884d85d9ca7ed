/*
 * Exposes the discussion-manager server API to the desktop client through
 * IServerDiscussionManager, turning every interface call into a post to a fixed route and
 * returning plain values rather than tasks. Each method uses the base-class helper that fits its
 * shape: PostSync when nothing is sent, one-type-argument PostSyncWith when nothing comes back,
 * and two-type-argument PostSyncWith when a value goes out and one returns. Methods with several
 * parameters pack them into one _REQUEST object so each post carries a single body. The class
 * keeps no state of its own, so its calls need no set order.
 */
using RentaZo.Common.Job;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Security.AuthContract;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// Implements the interface on itself, and the generic compatibility interface hands that same
    /// instance back through Service, so one object is both the wrapper and the service.
    /// </summary>
    public class ServerDiscussionManagerService :
      CompatibilityServiceBase,
      IServerDiscussionManager,
      ICompatibilityService<IServerDiscussionManager>,
      ICompatibilityService
    {
        private const string apiUrl = "server-discussion-manager";

        /// <summary>
        /// Takes its collaborators by injection and forwards them to the base constructor; the
        /// fourth base argument is always null from this class.
        /// </summary>
        public ServerDiscussionManagerService(
          ILogger<ServerDiscussionManagerService> logger,
          IApiClient client,
          ICompatibilityServiceAwaiter awaiter)
          : base(logger, client, awaiter, null)
        {
        }

        /// <summary>
        /// Always null: this client supplies no contract-and-address pair, so any code reading the
        /// property has to cope with a null value.
        /// </summary>
        public override Bridarix.Utils.WCF.Server.ContractWithAddress ContractWithAddress
        {
            get
            {
                return (Bridarix.Utils.WCF.Server.ContractWithAddress)null;
            }
        }

        /// <summary>
        /// Returns this instance cast to the interface; no separate object is created or looked up.
        /// </summary>
        public IServerDiscussionManager Service
        {
            get
            {
                return (IServerDiscussionManager)this;
            }
        }

        /// <summary>
        /// Reports IServerDiscussionManager, the same interface this class implements and the type
        /// Service returns.
        /// </summary>
        public override Type GetServiceContractType()
        {
            return typeof(IServerDiscussionManager);
        }

        public DiscussionConfig GetDiscussionConfig()
        {
            // Every route is the literal prefix plus the method name split into lower-case words
            // joined by hyphens; for example ListTbEntryTopics becomes
            // server-discussion-manager/list-tb-entry-topics. The last argument is the method
            // name, given to the base alongside the route.
            return this.PostSync<DiscussionConfig>("server-discussion-manager/get-discussion-config", "GetDiscussionConfig");
        }

        public void SetDiscussionConfig(DiscussionConfig settings)
        {
            // Nothing comes back, so the one-type-argument PostSyncWith is used and only the
            // settings object travels as the body.
            this.PostSyncWith<DiscussionConfig>("server-discussion-manager/set-discussion-config", settings, "SetDiscussionConfig");
        }

        public bool QTermDiscussionsAreDisabled()
        {
            return this.PostSync<bool>("server-discussion-manager/q-term-discussions-are-disabled", "QTermDiscussionsAreDisabled");
        }

        public UserDiscussionVisibility GetDiscussionVisibiltyOfCurrentfUser()
        {
            // The route copies the method name letter for letter, spelling included, so renaming
            // the method must leave this route string as it is unless the server route changes
            // with it.
            return this.PostSync<UserDiscussionVisibility>("server-discussion-manager/get-discussion-visibilty-of-currentf-user", "GetDiscussionVisibiltyOfCurrentfUser");
        }

        public List<GenericForumOrPrimaryRelation> SearchGenericForumsAndPrimaryRelations(
          string keyword)
        {
            // The keyword string is posted as the whole body, not wrapped in a request object.
            return this.PostSyncWith<string, List<GenericForumOrPrimaryRelation>>("server-discussion-manager/search-generic-forums-and-primary-relations", keyword, "SearchGenericForumsAndPrimaryRelations");
        }

        public ForumEntry GetForum(Guid forumGuid)
        {
            return this.PostSyncWith<Guid, ForumEntry>("server-discussion-manager/get-forum", forumGuid, "GetForum");
        }

        public Guid CreateForum(string name)
        {
            // The returned Guid is the same key type that GetForum, RenameForum and DeleteForum
            // take.
            return this.PostSyncWith<string, Guid>("server-discussion-manager/create-forum", name, "CreateForum");
        }

        public void RenameForum(Guid forumGuid, string name)
        {
            // Two parameters cannot both be the body, so forumGuid and name are packed into one
            // RenameForum_REQUEST; its namespace is not among the using directives, so every
            // request type is written out in full.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.RenameForum_REQUEST>("server-discussion-manager/rename-forum", new Server.Api.Desktop.Model.Networking.Common.Discussion.RenameForum_REQUEST(forumGuid, name), "RenameForum");
        }

        public void DeleteForum(Guid forumGuid)
        {
            this.PostSyncWith<Guid>("server-discussion-manager/delete-forum", forumGuid, "DeleteForum");
        }

        public bool ForumWithNameExists(string name, Guid excludedForumGuid)
        {
            // The name and the excluded forum Guid travel together in one request object, and the
            // answer comes back as a bare bool.
            return this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.ForumWithNameExists_REQUEST, bool>("server-discussion-manager/forum-with-name-exists", new Server.Api.Desktop.Model.Networking.Common.Discussion.ForumWithNameExists_REQUEST(name, excludedForumGuid), "ForumWithNameExists");
        }

        public List<ForumEntry> ListGenericForums()
        {
            return this.PostSync<List<ForumEntry>>("server-discussion-manager/list-generic-forums", "ListGenericForums");
        }

        public NewTopicResult AddTopic(NewTopic topic)
        {
            // A NewTopicResult comes back here, whereas AddTopicNote and SaveFilter return a bare
            // Guid.
            return this.PostSyncWith<NewTopic, NewTopicResult>("server-discussion-manager/add-topic", topic, "AddTopic");
        }

        public TopicsResult ListFilteredTopics(FilterTopicsParam param)
        {
            // The parameter object is the entire body, so every filter setting must be on it
            // before the call.
            return this.PostSyncWith<FilterTopicsParam, TopicsResult>("server-discussion-manager/list-filtered-topics", param, "ListFilteredTopics");
        }

        public TopicsResult ListFilteredTopicsAndSaveSettingsToProfile(
          FilterTopicsAndSaveSettingsParam param)
        {
            // Shares its TopicsResult return type with ListFilteredTopics; in this class only the
            // parameter type and the route differ.
            return this.PostSyncWith<FilterTopicsAndSaveSettingsParam, TopicsResult>("server-discussion-manager/list-filtered-topics-and-save-settings-to-profile", param, "ListFilteredTopicsAndSaveSettingsToProfile");
        }

        public List<TopicEntryShort> ListTopics(List<Guid> topicGuids)
        {
            // The whole Guid list is one body, so any number of topics costs a single post.
            return this.PostSyncWith<List<Guid>, List<TopicEntryShort>>("server-discussion-manager/list-topics", topicGuids, "ListTopics");
        }

        public List<TopicEntryWithNotes> ListDocRowTopicsWithNotes(
          ListDocRowTopicsWithNotesParam param)
        {
            return this.PostSyncWith<ListDocRowTopicsWithNotesParam, List<TopicEntryWithNotes>>("server-discussion-manager/list-doc-row-topics-with-notes", param, "ListDocRowTopicsWithNotes");
        }

        public ListTbEntryTopicsResult ListTbEntryTopics(ListTbEntryTopicsParam param)
        {
            // Unlike the list methods around it, this returns a dedicated result type rather than
            // a List.
            return this.PostSyncWith<ListTbEntryTopicsParam, ListTbEntryTopicsResult>("server-discussion-manager/list-tb-entry-topics", param, "ListTbEntryTopics");
        }

        public List<TopicEntryShort> ListTopicsOfPrimaryRelation(
          ListTopicsOfPrimaryRelationParam param)
        {
            // Sends the param object as is and gets short topic entries, the same element type
            // ListTopics returns.
            return this.PostSyncWith<ListTopicsOfPrimaryRelationParam, List<TopicEntryShort>>("server-discussion-manager/list-topics-of-primary-relation", param, "ListTopicsOfPrimaryRelation");
        }

        public List<TopicEntryWithNotes> ListDocumentTopicsWithNotes(
          ListDocumentTopicsWithNotesParam param)
        {
            // Returns the same element type as ListDocRowTopicsWithNotes; only the parameter type
            // and the route differ.
            return this.PostSyncWith<ListDocumentTopicsWithNotesParam, List<TopicEntryWithNotes>>("server-discussion-manager/list-document-topics-with-notes", param, "ListDocumentTopicsWithNotes");
        }

        public bool HasTopic(PrimaryRelationReferenceWrapper relationRefWrapper)
        {
            // The wrapper object itself is the body and the reply is a bare bool, while
            // HasTbEntryTopic below returns a result object instead.
            return this.PostSyncWith<PrimaryRelationReferenceWrapper, bool>("server-discussion-manager/has-topic", relationRefWrapper, "HasTopic");
        }

        public HasTbEntryTopicResult HasTbEntryTopic(HasTbEntryTopicParam param)
        {
            return this.PostSyncWith<HasTbEntryTopicParam, HasTbEntryTopicResult>("server-discussion-manager/has-tb-entry-topic", param, "HasTbEntryTopic");
        }

        public List<User> ListAssignableUsersForTermbase(Guid tbGuid)
        {
            // The termbase and project variants differ only in route; each sends one Guid and gets
            // a User list back.
            return this.PostSyncWith<Guid, List<User>>("server-discussion-manager/list-assignable-users-for-termbase", tbGuid, "ListAssignableUsersForTermbase");
        }

        public List<User> ListAssignableUsersForProject(Guid projGuid)
        {
            return this.PostSyncWith<Guid, List<User>>("server-discussion-manager/list-assignable-users-for-project", projGuid, "ListAssignableUsersForProject");
        }

        public void UpdateTopicStarred(Guid topicGuid, bool isStarred)
        {
            // Flag updates pair the topic Guid with the new bool in one request object; the
            // starred, sticky and monitored variants differ only in request type and route.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicStarred_REQUEST>("server-discussion-manager/update-topic-starred", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicStarred_REQUEST(topicGuid, isStarred), "UpdateTopicStarred");
        }

        public void UpdateTopicSticky(Guid topicGuid, bool isSticky)
        {
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicSticky_REQUEST>("server-discussion-manager/update-topic-sticky", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicSticky_REQUEST(topicGuid, isSticky), "UpdateTopicSticky");
        }

        public void UpdateTopicMonitored(Guid topicGuid, bool isMonitored)
        {
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicMonitored_REQUEST>("server-discussion-manager/update-topic-monitored", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicMonitored_REQUEST(topicGuid, isMonitored), "UpdateTopicMonitored");
        }

        public void UpdateTopicsStatus(List<Guid> topicGuids, TopicStatus status)
        {
            // Batch call: one status value is sent together with the whole list of topic Guids in
            // a single request.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicsStatus_REQUEST>("server-discussion-manager/update-topics-status", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicsStatus_REQUEST(topicGuids, status), "UpdateTopicsStatus");
        }

        public void UpdateTopicsAssignedTo(List<Guid> topicGuids, Guid assignedToUserSID)
        {
            // As with the status update, a single user SID is sent once for the whole list of
            // topic Guids.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicsAssignedTo_REQUEST>("server-discussion-manager/update-topics-assigned-to", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicsAssignedTo_REQUEST(topicGuids, assignedToUserSID), "UpdateTopicsAssignedTo");
        }

        public void UpdateTopic(Guid topicGuid, TopicUpdateInfo updateInfo)
        {
            // The update info rides in the same request object as the topic Guid, so the server
            // sees both in one body.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopic_REQUEST>("server-discussion-manager/update-topic", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopic_REQUEST(topicGuid, updateInfo), "UpdateTopic");
        }

        public void DeleteTopics(List<Guid> topicGuids)
        {
            this.PostSyncWith<List<Guid>>("server-discussion-manager/delete-topics", topicGuids, "DeleteTopics");
        }

        public void MoveTopics(List<Guid> topicGuids, Guid forumGuid)
        {
            // The destination forum Guid is sent once alongside the list of topics to move.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.MoveTopics_REQUEST>("server-discussion-manager/move-topics", new Server.Api.Desktop.Model.Networking.Common.Discussion.MoveTopics_REQUEST(topicGuids, forumGuid), "MoveTopics");
        }

        public TopicEntryDetailed GetTopicDetailed(Guid topicGuid)
        {
            // Topics are addressed either by Guid or by string unique ID; the string forms carry a
            // 2 in the method name and a -2 suffix in the route.
            return this.PostSyncWith<Guid, TopicEntryDetailed>("server-discussion-manager/get-topic-detailed", topicGuid, "GetTopicDetailed");
        }

        public TopicEntryDetailed GetTopicDetailed2(string topicUniqueID)
        {
            // Same result type as GetTopicDetailed, but keyed by the string unique ID instead of a
            // Guid.
            return this.PostSyncWith<string, TopicEntryDetailed>("server-discussion-manager/get-topic-detailed-2", topicUniqueID, "GetTopicDetailed2");
        }

        public TopicEntry GetTopic(GetTopicParam param)
        {
            // The GetTopicParam object is the whole body, and the same parameter type feeds
            // GetTopicWithPermission.
            return this.PostSyncWith<GetTopicParam, TopicEntry>("server-discussion-manager/get-topic", param, "GetTopic");
        }

        public TopicEntryShort GetTopicShort(Guid topicGuid)
        {
            return this.PostSyncWith<Guid, TopicEntryShort>("server-discussion-manager/get-topic-short", topicGuid, "GetTopicShort");
        }

        public TopicEntry GetTopicWithPermission(GetTopicParam param)
        {
            // Same parameter and result types as GetTopic; in this class only the route differs.
            return this.PostSyncWith<GetTopicParam, TopicEntry>("server-discussion-manager/get-topic-with-permission", param, "GetTopicWithPermission");
        }

        public Guid AddTopicRelation2(Guid topicGuid, string relatedTopicUniqueID)
        {
            // Mixes key kinds: the topic is given by Guid, the related topic by string unique ID,
            // and a Guid comes back.
            return this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.AddTopicRelation2_REQUEST, Guid>("server-discussion-manager/add-topic-relation-2", new Server.Api.Desktop.Model.Networking.Common.Discussion.AddTopicRelation2_REQUEST(topicGuid, relatedTopicUniqueID), "AddTopicRelation2");
        }

        public void DeleteTopicRelation(Guid topicGuid, Guid relatedTopicGuid)
        {
            // Both topics are given by Guid here, unlike AddTopicRelation2, which takes the
            // related topic by string ID.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.DeleteTopicRelation_REQUEST>("server-discussion-manager/delete-topic-relation", new Server.Api.Desktop.Model.Networking.Common.Discussion.DeleteTopicRelation_REQUEST(topicGuid, relatedTopicGuid), "DeleteTopicRelation");
        }

        public Guid AddTopicNote(NewTopicNote newNote)
        {
            // Returns a Guid, the key type DeleteTopicNote takes.
            return this.PostSyncWith<NewTopicNote, Guid>("server-discussion-manager/add-topic-note", newNote, "AddTopicNote");
        }

        public void DeleteTopicNote(Guid noteGuid)
        {
            this.PostSyncWith<Guid>("server-discussion-manager/delete-topic-note", noteGuid, "DeleteTopicNote");
        }

        public List<NoteEntry> ListTopicNotes(Guid topicGuid)
        {
            // One topic per call; ListNotesOfTopics below fetches the notes of many topics in one
            // post.
            return this.PostSyncWith<Guid, List<NoteEntry>>("server-discussion-manager/list-topic-notes", topicGuid, "ListTopicNotes");
        }

        public Dictionary<Guid, List<NoteEntry>> ListNotesOfTopics(List<Guid> topicGuids)
        {
            // The reply is a dictionary keyed by topic Guid, each entry holding that topic's note
            // list.
            return this.PostSyncWith<List<Guid>, Dictionary<Guid, List<NoteEntry>>>("server-discussion-manager/list-notes-of-topics", topicGuids, "ListNotesOfTopics");
        }

        public TopicFilter GetFilter(Guid filterGuid)
        {
            return this.PostSyncWith<Guid, TopicFilter>("server-discussion-manager/get-filter", filterGuid, "GetFilter");
        }

        public List<TopicFilterNameAndID> ListFilters()
        {
            // No body is sent, since PostSync only takes the route and the method name.
            return this.PostSync<List<TopicFilterNameAndID>>("server-discussion-manager/list-filters", "ListFilters");
        }

        public void DeleteFilter(Guid filterGuid)
        {
            this.PostSyncWith<Guid>("server-discussion-manager/delete-filter", filterGuid, "DeleteFilter");
        }

        public Guid SaveFilter(TopicFilter filter)
        {
            // Returns a Guid, the same key type GetFilter and DeleteFilter take.
            return this.PostSyncWith<TopicFilter, Guid>("server-discussion-manager/save-filter", filter, "SaveFilter");
        }

        public List<HistoryEntry> GetTopicHistory(Guid topicGuid)
        {
            // Sends only the topic Guid and receives the history entries as a list.
            return this.PostSyncWith<Guid, List<HistoryEntry>>("server-discussion-manager/get-topic-history", topicGuid, "GetTopicHistory");
        }

        public TopicPermissionSettings GetTopicPermissionSettings(Guid topicGuid)
        {
            // Guid-keyed form; GetTopicPermissionSettings2 fetches the same settings type by
            // string unique ID.
            return this.PostSyncWith<Guid, TopicPermissionSettings>("server-discussion-manager/get-topic-permission-settings", topicGuid, "GetTopicPermissionSettings");
        }

        public TopicPermissionSettings GetTopicPermissionSettings2(string topicUniqueID)
        {
            return this.PostSyncWith<string, TopicPermissionSettings>("server-discussion-manager/get-topic-permission-settings-2", topicUniqueID, "GetTopicPermissionSettings2");
        }

        public void UpdateTopicPermissionSettings2(
          string topicUniqueID,
          TopicPermissionSettings permissionSettings)
        {
            // The -2 update forms key the topic by string unique ID, the plain forms by Guid; each
            // packs the key and settings into one request.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicPermissionSettings2_REQUEST>("server-discussion-manager/update-topic-permission-settings-2", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicPermissionSettings2_REQUEST(topicUniqueID, permissionSettings), "UpdateTopicPermissionSettings2");
        }

        public void UpdateTopicPermissionSettings(
          Guid topicGuid,
          TopicPermissionSettings permissionSettings)
        {
            // Guid-keyed twin of UpdateTopicPermissionSettings2, built the same way with its own
            // request type.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicPermissionSettings_REQUEST>("server-discussion-manager/update-topic-permission-settings", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicPermissionSettings_REQUEST(topicGuid, permissionSettings), "UpdateTopicPermissionSettings");
        }

        public void UpdateTopicPermissionType2(
          string topicUniqueID,
          TopicPermissionType permissionType)
        {
            // This class offers the permission-type update only in the string-ID form.
            this.PostSyncWith<Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicPermissionType2_REQUEST>("server-discussion-manager/update-topic-permission-type-2", new Server.Api.Desktop.Model.Networking.Common.Discussion.UpdateTopicPermissionType2_REQUEST(topicUniqueID, permissionType), "UpdateTopicPermissionType2");
        }

        public JobInfo GetPopulateTestDbStatus(Guid jobID)
        {
            // Takes a job Guid, which has the type BeginPopulateTestDb returns, so the two calls
            // pair up.
            return this.PostSyncWith<Guid, JobInfo>("server-discussion-manager/get-populate-test-db-status", jobID, "GetPopulateTestDbStatus");
        }

        public Guid BeginPopulateTestDb(
          PopulateTestDbParam param)
        {
            // Returns a Guid of the type GetPopulateTestDbStatus takes as jobID.
            return this.PostSyncWith<PopulateTestDbParam, Guid>("server-discussion-manager/begin-populate-test-db", param, "BeginPopulateTestDb");
        }

        public DiscussionHomeClientData MQWebGetDiscussionHomeClientData(
          DiscussionHomeParam param)
        {
            // The "MQWeb" members fetch the data one web page needs in a single call; the route
            // writes "GALVOVAN" as "m-q", so follow that pattern when adding similar routes.
            return this.PostSyncWith<DiscussionHomeParam, DiscussionHomeClientData>("server-discussion-manager/m-q-web-get-discussion-home-client-data", param, "MQWebGetDiscussionHomeClientData");
        }

        public DiscussionEditTopicClientData MQWebGetDiscussionEditTopicClientData(
          DiscussionEditTopicParam param)
        {
            // Param and ClientData types pair by page name, here DiscussionEditTopicParam with
            // DiscussionEditTopicClientData, and the route follows the method name like every
            // other route.
            return this.PostSyncWith<DiscussionEditTopicParam, DiscussionEditTopicClientData>("server-discussion-manager/m-q-web-get-discussion-edit-topic-client-data", param, "MQWebGetDiscussionEditTopicClientData");
        }

        public DiscussionViewHistoryClientData MQWebGetDiscussionViewHistoryClientData(
          DiscussionViewHistoryParam param)
        {
            // Same shape as the other page calls: one page-specific param object out, one matching
            // ClientData object back.
            return this.PostSyncWith<DiscussionViewHistoryParam, DiscussionViewHistoryClientData>("server-discussion-manager/m-q-web-get-discussion-view-history-client-data", param, "MQWebGetDiscussionViewHistoryClientData");
        }

        public DiscussionEditPermissionsClientData MQWebGetDiscussionEditPermissionsClientData(
          DiscussionEditPermissionsParam param)
        {
            // Follows the same param-to-ClientData pairing for the edit-permissions page.
            return this.PostSyncWith<DiscussionEditPermissionsParam, DiscussionEditPermissionsClientData>("server-discussion-manager/m-q-web-get-discussion-edit-permissions-client-data", param, "MQWebGetDiscussionEditPermissionsClientData");
        }

        public DiscussionMoveTopicsClientData MQWebGetDiscussionMoveTopicsClientData(
          DiscussionMoveTopicsParam param)
        {
            // Follows the same param-to-ClientData pairing for the move-topics page.
            return this.PostSyncWith<DiscussionMoveTopicsParam, DiscussionMoveTopicsClientData>("server-discussion-manager/m-q-web-get-discussion-move-topics-client-data", param, "MQWebGetDiscussionMoveTopicsClientData");
        }

        public DiscussionNewTopicClientData MQWebGetDiscussionNewTopicClientData(
          DiscussionNewTopicParam param)
        {
            // Follows the same param-to-ClientData pairing for the new-topic page.
            return this.PostSyncWith<DiscussionNewTopicParam, DiscussionNewTopicClientData>("server-discussion-manager/m-q-web-get-discussion-new-topic-client-data", param, "MQWebGetDiscussionNewTopicClientData");
        }

        public DiscussionAssignTopicsClientData MQWebGetDiscussionAssignTopicsClientData(
          DiscussionAssignTopicsParam param)
        {
            // Follows the same param-to-ClientData pairing for the assign-topics page.
            return this.PostSyncWith<DiscussionAssignTopicsParam, DiscussionAssignTopicsClientData>("server-discussion-manager/m-q-web-get-discussion-assign-topics-client-data", param, "MQWebGetDiscussionAssignTopicsClientData");
        }
    }
}
