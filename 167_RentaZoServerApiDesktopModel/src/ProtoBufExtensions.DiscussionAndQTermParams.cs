/*
 * Builds protobuf-net serialization contracts by hand for discussion, termbase-query and delivery
 * types, so those types need no serialization attributes. Each private extension method handles
 * one type. It calls Add on the RuntimeTypeModel with default behaviour turned off, then calls
 * AddField to bind a fixed wire number to a named field or property. Add returns the MetaType
 * already registered when it is called again for a known type, so the repeated calls build up one
 * contract per type. Two base types also declare subtypes with AddSubType, which carries
 * inheritance over the wire.
 */
using ProtoBuf.Meta;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Termbase.Common.Server.TBEntryRelationship;
using RentaZo.Networking.Common.ServerProject;
namespace RentaZo.Server.Api.Desktop.Model {
    public static partial class ProtoBufExtensions {
        
        /// <summary>
        /// The angle-bracket member names point at the backing fields of auto-properties, so the
        /// field is read and written directly rather than through the accessors. Renaming the
        /// property changes that field name, and this AddField lookup then fails.
        /// </summary>
        private static void RegisterHasTbEntryTopicResult(this RuntimeTypeModel model)
        {
            // Passing false to Add skips attribute and convention inference. Only the members
            // named in this method are serialized, and any member left out is silently absent from
            // the wire form.
            model.Add(typeof(HasTbEntryTopicResult), false).AddField(1, "<EntryHasTopic>k__BackingField");
            model.Add(typeof(HasTbEntryTopicResult), false).AddField(2, "<TermsWithTopic>k__BackingField");
        }
        private static void RegisterTopicUpdateInfo(this RuntimeTypeModel model)
        {
            // Tags 1 to 7 are each member's identity on the wire, and readers decode by number,
            // not by name. Renumbering or reusing a tag changes how messages already written are
            // read. Giving a new member the next free tag, 8, keeps both sides compatible.
            model.Add(typeof(TopicUpdateInfo), false).AddField(1, "<Summary>k__BackingField");
            model.Add(typeof(TopicUpdateInfo), false).AddField(2, "<Problem>k__BackingField");
            model.Add(typeof(TopicUpdateInfo), false).AddField(3, "<Status>k__BackingField");
            model.Add(typeof(TopicUpdateInfo), false).AddField(4, "<AssignedToUserSID>k__BackingField");
            model.Add(typeof(TopicUpdateInfo), false).AddField(5, "<Answer>k__BackingField");
            model.Add(typeof(TopicUpdateInfo), false).AddField(6, "<SourceLang>k__BackingField");
            model.Add(typeof(TopicUpdateInfo), false).AddField(7, "<TargetLang>k__BackingField");
        }
        private static void RegisterGetTopicParam(this RuntimeTypeModel model)
        {
            // The topic GUID travels as tag 1 and the selection settings as tag 2. The member
            // named for tag 2 has to be of a type this model can serialize for the message to be
            // written.
            model.Add(typeof(GetTopicParam), false).AddField(1, "<TopicGuid>k__BackingField");
            model.Add(typeof(GetTopicParam), false).AddField(2, "<SelectTopicParam>k__BackingField");
        }
        private static void RegisterNewTopicNote(this RuntimeTypeModel model)
        {
            // These member names are plain lower-case fields, not backing fields. AddField matches
            // them exactly, case included, so they must stay in step with the declarations on
            // NewTopicNote.
            model.Add(typeof(NewTopicNote), false).AddField(1, "topicGuid");
            model.Add(typeof(NewTopicNote), false).AddField(2, "content");
            model.Add(typeof(NewTopicNote), false).AddField(3, "isBroadcast");
        }
        private static void RegisterTopicPermissionSettings(this RuntimeTypeModel model)
        {
            // A list member such as PermissionList is written as repeated items under its one tag.
            // An empty list writes nothing, so the reader sees only what the type's constructor
            // left in that member.
            model.Add(typeof(TopicPermissionSettings), false).AddField(1, "<PermissionType>k__BackingField");
            model.Add(typeof(TopicPermissionSettings), false).AddField(2, "<PermissionList>k__BackingField");
        }
        private static void RegisterPopulateTestDbParam(this RuntimeTypeModel model)
        {
            // Five numeric settings take tags 1 to 5 in declaration order here. Only these names
            // are serialized, so adding a setting to the type also needs a line here with tag 6.
            model.Add(typeof(PopulateTestDbParam), false).AddField(1, "ForumNum");
            model.Add(typeof(PopulateTestDbParam), false).AddField(2, "TopicNum");
            model.Add(typeof(PopulateTestDbParam), false).AddField(3, "MinNoteNum");
            model.Add(typeof(PopulateTestDbParam), false).AddField(4, "MaxNoteNum");
            model.Add(typeof(PopulateTestDbParam), false).AddField(5, "GroupItemsNum");
        }
        private static void RegisterDiscussionHomeParam(this RuntimeTypeModel model)
        {
            // This type is also registered below as subtype 6 of ProfileSearchSettingsData. On the
            // wire its own two fields sit in a nested message under tag 6, beside the base fields
            // 1 to 4.
            model.Add(typeof(DiscussionHomeParam), false).AddField(1, "ExcludeProfileDiscussionSearchSettings");
            model.Add(typeof(DiscussionHomeParam), false).AddField(2, "ExcludeUsers");
        }
        private static void RegisterDiscussionHomeClientData(this RuntimeTypeModel model)
        {
            // Registered below as subtype 5 of ProfileSearchSettingsData. Its tags 1 to 3 are
            // numbered within its own nested message, so they do not clash with the base type's
            // fields 1 to 4.
            model.Add(typeof(DiscussionHomeClientData), false).AddField(1, "Filters");
            model.Add(typeof(DiscussionHomeClientData), false).AddField(2, "ProfileDiscussionSearchSettingsXml");
            model.Add(typeof(DiscussionHomeClientData), false).AddField(3, "Users");
        }
        
        private static void RegisterQTermBrowseTermsParam(this RuntimeTypeModel model)
        {
            // Subtype 7 of ProfileSearchSettingsData. Tag 1 here is scoped to this type's nested
            // message, so it is a different slot from the base type's DocumentGuid, which is also
            // 1.
            model.Add(typeof(QTermBrowseTermsParam), false).AddField(1, "TermBaseGuid");
            model.Add(typeof(QTermBrowseTermsParam), false).AddField(2, "RequestedGlobalPermission");
            model.Add(typeof(QTermBrowseTermsParam), false).AddField(3, "IsInAdministratorRole");
        }

        private static void RegisterQTermFiltersParam(this RuntimeTypeModel model)
        {
            // Subtype 8 of ProfileSearchSettingsData. This type and QTermBrowseTermsParam carry a
            // termbase GUID and a role flag under different tag numbers, so the two layouts cannot
            // be swapped.
            model.Add(typeof(QTermFiltersParam), false).AddField(1, "IsInAdminRole");
            model.Add(typeof(QTermFiltersParam), false).AddField(2, "TermBaseGuid");
            model.Add(typeof(QTermFiltersParam), false).AddField(3, "RequiredPermission");
            model.Add(typeof(QTermFiltersParam), false).AddField(4, "FiltersParams");
            model.Add(typeof(QTermFiltersParam), false).AddField(5, "ExcludeFilters");
        }

        private static void RegisterQTermHomeParam(this RuntimeTypeModel model)
        {
            // Subtype 9 of ProfileSearchSettingsData. For example, a QTermHomeParam is written as
            // the base fields 1 to 4, then tag 9 holding a nested message whose field 1 is
            // LanguagesParam.
            model.Add(typeof(QTermHomeParam), false).AddField(1, "LanguagesParam");
            model.Add(typeof(QTermHomeParam), false).AddField(2, "SearchTBInfosParam");
            model.Add(typeof(QTermHomeParam), false).AddField(3, "ExcludeLanguages");
            model.Add(typeof(QTermHomeParam), false).AddField(4, "ExcludeTermbases");
        }

        private static void RegisterQTermPrintTermsParam(this RuntimeTypeModel model)
        {
            // Subtype 10 of ProfileSearchSettingsData, with five members bound in tag order. Each
            // name must match the member on QTermPrintTermsParam exactly as spelled, or
            // registration fails.
            model.Add(typeof(QTermPrintTermsParam), false).AddField(1, "ForBorwse");
            model.Add(typeof(QTermPrintTermsParam), false).AddField(2, "TermBaseGuid");
            model.Add(typeof(QTermPrintTermsParam), false).AddField(3, "FilterParam");
            model.Add(typeof(QTermPrintTermsParam), false).AddField(4, "TBParam");
            model.Add(typeof(QTermPrintTermsParam), false).AddField(5, "LanguageParam");
        }

        private static void RegisterQTermSearchTermsParam(this RuntimeTypeModel model)
        {
            // Subtype 11 of ProfileSearchSettingsData. Its tags 1 and 2 use the same member names
            // as QTermHomeParam's first two tags, but the two are separate contracts that only
            // look alike.
            model.Add(typeof(QTermSearchTermsParam), false).AddField(1, "LanguagesParam");
            model.Add(typeof(QTermSearchTermsParam), false).AddField(2, "SearchTBInfosParam");
        }

        private static void RegisterQTermGeneralParam(this RuntimeTypeModel model)
        {
            // Subtype 12 of ProfileSearchSettingsData and the largest of the query contracts. Tags
            // 1 to 8 are Include flags, 9 and 10 are identifiers, and 11 to 13 are nested
            // parameter objects whose types have contracts registered elsewhere in this class.
            model.Add(typeof(QTermGeneralParam), false).AddField(1, "IncludeEntry");
            model.Add(typeof(QTermGeneralParam), false).AddField(2, "IncludeEntries");
            model.Add(typeof(QTermGeneralParam), false).AddField(3, "IncludeGlobalInfo");
            model.Add(typeof(QTermGeneralParam), false).AddField(4, "IncludeMetaDefinitions");
            model.Add(typeof(QTermGeneralParam), false).AddField(5, "IncludeEntryRelationShips");
            model.Add(typeof(QTermGeneralParam), false).AddField(6, "IncludeTermbasePermission");
            model.Add(typeof(QTermGeneralParam), false).AddField(7, "IncludeFilters");
            model.Add(typeof(QTermGeneralParam), false).AddField(8, "IncludeProfileBrowseTermbaseSettings");
            model.Add(typeof(QTermGeneralParam), false).AddField(9, "TermbaseGuid");
            model.Add(typeof(QTermGeneralParam), false).AddField(10, "ProjectGuid");
            model.Add(typeof(QTermGeneralParam), false).AddField(11, "GetEntryParams");
            model.Add(typeof(QTermGeneralParam), false).AddField(12, "ListTBEntryRelationshipsParam");
            model.Add(typeof(QTermGeneralParam), false).AddField(13, "FiltersParam");
        }

        private static void RegisterProfileSearchSettingsData(this RuntimeTypeModel model)
        {
            // Fields 1 to 4 belong to the base type, so every subtype chained below also carries
            // the document, profile key, project and user on the wire.
            model.Add(typeof(ProfileSearchSettingsData), false).AddField(1, "DocumentGuid");
            model.Add(typeof(ProfileSearchSettingsData), false).AddField(2, "ProfileDBKey");
            model.Add(typeof(ProfileSearchSettingsData), false).AddField(3, "ServerProjectGuid");
            model.Add(typeof(ProfileSearchSettingsData), false).AddField(4, "UserSid");
            // Lists the eight derived types that may stand in for ProfileSearchSettingsData, with
            // tags 5 to 12 following the base fields 1 to 4. Base fields and subtype tags share
            // one number space on this type, so any new base field or subtype must take 13 or
            // above. A reader uses the subtype tag to choose which concrete class to build, so
            // changing a number here makes existing data come back as a different class.
            model.Add(typeof(ProfileSearchSettingsData), false).AddSubType(5, typeof(DiscussionHomeClientData)).AddSubType(6, typeof(DiscussionHomeParam)).AddSubType(7, typeof(QTermBrowseTermsParam)).AddSubType(8, typeof(QTermFiltersParam)).AddSubType(9, typeof(QTermHomeParam)).AddSubType(10, typeof(QTermPrintTermsParam)).AddSubType(11, typeof(QTermSearchTermsParam)).AddSubType(12, typeof(QTermGeneralParam));
        }

        private static void RegisterGetTBFiltersParams(this RuntimeTypeModel model)
        {
            // Tag 1 binds an auto-property's backing field, while tags 2 and 3 bind members by
            // their plain names. The two styles can be mixed freely, but each name must match the
            // actual member.
            model.Add(typeof(GetTBFiltersParams), false).AddField(1, "<IncludeTBName>k__BackingField");
            model.Add(typeof(GetTBFiltersParams), false).AddField(2, "IncludeIsDefault");
            model.Add(typeof(GetTBFiltersParams), false).AddField(3, "LoadCriterion");
        }

        private static void RegisterGetLangsOfAllTBsParams(this RuntimeTypeModel model)
        {
            // Two flags are bound to backing fields as tags 1 and 2.
            model.Add(typeof(GetLangsOfAllTBsParams), false).AddField(1, "<IncludeQTerm>k__BackingField");
            model.Add(typeof(GetLangsOfAllTBsParams), false).AddField(2, "<IncludeNonQTerm>k__BackingField");
        }

        private static void RegisterGetQTermTBInfosParams(this RuntimeTypeModel model)
        {
            // Filter is bound through its backing field as tag 1. The remaining six members use
            // plain names for tags 2 to 7.
            model.Add(typeof(GetQTermTBInfosParams), false).AddField(1, "<Filter>k__BackingField");
            model.Add(typeof(GetQTermTBInfosParams), false).AddField(2, "IsQTerm");
            model.Add(typeof(GetQTermTBInfosParams), false).AddField(3, "IsIntact");
            model.Add(typeof(GetQTermTBInfosParams), false).AddField(4, "IsModerated");
            model.Add(typeof(GetQTermTBInfosParams), false).AddField(5, "Name");
            model.Add(typeof(GetQTermTBInfosParams), false).AddField(6, "TBGuid");
            model.Add(typeof(GetQTermTBInfosParams), false).AddField(7, "Languages");
        }

        private static void RegisterGetEntryParams(this RuntimeTypeModel model)
        {
            // Key as tag 1 and Keys as tag 2 are separate members with separate slots. Setting one
            // does not fill the other on the receiving side.
            model.Add(typeof(GetEntryParams), false).AddField(1, "<Key>k__BackingField");
            model.Add(typeof(GetEntryParams), false).AddField(2, "Keys");
            model.Add(typeof(GetEntryParams), false).AddField(3, "<ResourcesToLoad>k__BackingField");
            model.Add(typeof(GetEntryParams), false).AddField(4, "<ProjectGuid>k__BackingField");
            model.Add(typeof(GetEntryParams), false).AddField(5, "EntryNeedsModeration");
            model.Add(typeof(GetEntryParams), false).AddField(6, "IncludeEntryHistory");
        }

        private static void RegisterListTBEntryRelationshipsParam(this RuntimeTypeModel model)
        {
            // Binds four lower-case members by exact name. The relationship listing reaches the
            // wire through QTermGeneralParam tag 12, whose member shares this type's name.
            model.Add(typeof(ListTBEntryRelationshipsParam), false).AddField(1, "tbGuid");
            model.Add(typeof(ListTBEntryRelationshipsParam), false).AddField(2, "sourceEntryID");
            model.Add(typeof(ListTBEntryRelationshipsParam), false).AddField(3, "projectGuid");
            model.Add(typeof(ListTBEntryRelationshipsParam), false).AddField(4, "resourcesToLoad");
        }

        private static void RegisterTBTermbaseFilterInfo(this RuntimeTypeModel model)
        {
            // Two members in a small contract at tags 1 and 2.
            model.Add(typeof(TBTermbaseFilterInfo), false).AddField(1, "MinPermission");
            model.Add(typeof(TBTermbaseFilterInfo), false).AddField(2, "OnlyPublished");
        }
        
        private static void RegisterDiscussionEditTopicParam(this RuntimeTypeModel model)
        {
            // The topic is identified by TopicUniqueID at tag 1, and tags 3 to 5 are Exclude
            // switches.
            model.Add(typeof(DiscussionEditTopicParam), false).AddField(1, "TopicUniqueID");
            model.Add(typeof(DiscussionEditTopicParam), false).AddField(2, "GlobalProfileSettingsKey");
            model.Add(typeof(DiscussionEditTopicParam), false).AddField(3, "ExcludeUsers");
            model.Add(typeof(DiscussionEditTopicParam), false).AddField(4, "ExcludeRelations");
            model.Add(typeof(DiscussionEditTopicParam), false).AddField(5, "ExcludeNotes");
        }

        private static void RegisterDiscussionEditTopicClientData(this RuntimeTypeModel model)
        {
            // The response contract for the edit-topic request above, with twelve members. Tags 3
            // to 6 are flags, and the rest are collections, an XML string and the topic itself.
            // Nested members need contracts of their own in this model to serialize.
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(1, "ProfileGlobalSettingsXml");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(2, "Users");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(3, "IsAdmin");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(4, "IsUpdater");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(5, "IsGuest");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(6, "HasTopic");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(7, "TBLanguages");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(8, "Notes");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(9, "Relations");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(10, "Topic");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(11, "TBUsers");
            model.Add(typeof(DiscussionEditTopicClientData), false).AddField(12, "ProjectUsers");
        }
        
        private static void RegisterNoteEntry(this RuntimeTypeModel model)
        {
            // Each of the seven members is bound through an auto-property backing field, so
            // NoteEntry's properties can stay read-only to callers and still be filled during
            // deserialization.
            model.Add(typeof(NoteEntry), false).AddField(1, "<Guid>k__BackingField");
            model.Add(typeof(NoteEntry), false).AddField(2, "<TopicGuid>k__BackingField");
            model.Add(typeof(NoteEntry), false).AddField(3, "<CreatedByUserName>k__BackingField");
            model.Add(typeof(NoteEntry), false).AddField(4, "<CreatedByUserSID>k__BackingField");
            model.Add(typeof(NoteEntry), false).AddField(5, "<CreatedDateUtc>k__BackingField");
            model.Add(typeof(NoteEntry), false).AddField(6, "<Content>k__BackingField");
            model.Add(typeof(NoteEntry), false).AddField(7, "<IsBroadcast>k__BackingField");
        }
        private static void RegisterRelationEntry(this RuntimeTypeModel model)
        {
            // A relation names the linked topic by GUID, by unique ID and by display name, plus
            // the forum name, at tags 1 to 4.
            model.Add(typeof(RelationEntry), false).AddField(1, "<RelatedTopicGuid>k__BackingField");
            model.Add(typeof(RelationEntry), false).AddField(2, "<RelatedTopicUniqueID>k__BackingField");
            model.Add(typeof(RelationEntry), false).AddField(3, "<RelatedTopicName>k__BackingField");
            model.Add(typeof(RelationEntry), false).AddField(4, "<RelatedForumName>k__BackingField");
        }
        private static void RegisterUser(this RuntimeTypeModel model)
        {
            // Tags 1 to 4 use backing fields, while tags 5 and 6 use plain names, one of them
            // lower case. AddField resolves each by the exact member name.
            model.Add(typeof(User), false).AddField(1, "<SID>k__BackingField");
            model.Add(typeof(User), false).AddField(2, "<UserName>k__BackingField");
            model.Add(typeof(User), false).AddField(3, "<Email>k__BackingField");
            model.Add(typeof(User), false).AddField(4, "<FullName>k__BackingField");
            model.Add(typeof(User), false).AddField(5, "domain");
            model.Add(typeof(User), false).AddField(6, "Status");
        }
        
        private static void RegisterDiscussionViewHistoryParam(this RuntimeTypeModel model)
        {
            // A one-field request that carries only the topic's unique ID.
            model.Add(typeof(DiscussionViewHistoryParam), false).AddField(1, "TopicUniqueID");
        }

        private static void RegisterDiscussionViewHistoryClientData(this RuntimeTypeModel model)
        {
            // Two role flags and the History collection. Its items are declared as HistoryEntry,
            // so the subtypes registered under HistoryEntry decide which concrete class each item
            // becomes.
            model.Add(typeof(DiscussionViewHistoryClientData), false).AddField(1, "IsAdmin");
            model.Add(typeof(DiscussionViewHistoryClientData), false).AddField(2, "IsUpdater");
            model.Add(typeof(DiscussionViewHistoryClientData), false).AddField(3, "History");
        }

        private static void RegisterTopicCreatedHistoryEntry(this RuntimeTypeModel model)
        {
            // Registers TopicCreatedHistoryEntry with no fields of its own. It still needs a
            // contract so that, as subtype 6 of HistoryEntry, it round-trips with the base fields
            // and keeps its concrete type.
            model.Add(typeof(TopicCreatedHistoryEntry), false);
        }

        private static void RegisterTopicFieldChangedHistoryEntry(this RuntimeTypeModel model)
        {
            // Subtype 7 of HistoryEntry. Its FromValue and ToValue tags are numbered within its
            // nested message, so they do not collide with the base tags 1 and 2.
            model.Add(typeof(TopicFieldChangedHistoryEntry), false).AddField(1, "<FromValue>k__BackingField");
            model.Add(typeof(TopicFieldChangedHistoryEntry), false).AddField(2, "<ToValue>k__BackingField");
        }

        private static void RegisterTopicNoteHistoryEntry(this RuntimeTypeModel model)
        {
            // Subtype 8 of HistoryEntry, adding only the affected note's GUID.
            model.Add(typeof(TopicNoteHistoryEntry), false).AddField(1, "<NoteGuid>k__BackingField");
        }

        private static void RegisterSecondaryRelationHistoryEntry(this RuntimeTypeModel model)
        {
            // Subtype 9 of HistoryEntry, which records forum and topic names.
            model.Add(typeof(SecondaryRelationHistoryEntry), false).AddField(1, "<ForumName>k__BackingField");
            model.Add(typeof(SecondaryRelationHistoryEntry), false).AddField(2, "<TopicName>k__BackingField");
        }

        private static void RegisterPermissionTypeChangedHistoryEntry(this RuntimeTypeModel model)
        {
            // Subtype 10 of HistoryEntry. It uses the same member names as
            // TopicFieldChangedHistoryEntry but is a separate contract under a different subtype
            // tag.
            model.Add(typeof(PermissionTypeChangedHistoryEntry), false).AddField(1, "<FromValue>k__BackingField");
            model.Add(typeof(PermissionTypeChangedHistoryEntry), false).AddField(2, "<ToValue>k__BackingField");
        }

        private static void RegisterPermissionChangedHistoryEntry(this RuntimeTypeModel model)
        {
            // Subtype 11 of HistoryEntry. The user or group appears as both a name at tag 1 and a
            // value at tag 2.
            model.Add(typeof(PermissionChangedHistoryEntry), false).AddField(1, "<UserOrGroupName>k__BackingField");
            model.Add(typeof(PermissionChangedHistoryEntry), false).AddField(2, "<UserOrGroup>k__BackingField");
        }

        private static void RegisterPermissionFieldChangedHistoryEntry(this RuntimeTypeModel model)
        {
            // Subtype 12 of HistoryEntry and the widest history contract, with five members at
            // tags 1 to 5.
            model.Add(typeof(PermissionFieldChangedHistoryEntry), false).AddField(1, "<UserName>k__BackingField");
            model.Add(typeof(PermissionFieldChangedHistoryEntry), false).AddField(2, "<UserOrGroup>k__BackingField");
            model.Add(typeof(PermissionFieldChangedHistoryEntry), false).AddField(3, "<PermissionField>k__BackingField");
            model.Add(typeof(PermissionFieldChangedHistoryEntry), false).AddField(4, "<FromValue>k__BackingField");
            model.Add(typeof(PermissionFieldChangedHistoryEntry), false).AddField(5, "<ToValue>k__BackingField");
        }

        private static void RegisterHistoryEntry(this RuntimeTypeModel model)
        {
            // Base fields 1 to 5 are shared by every history subtype, so each entry carries its
            // topic, event, creation time and creator.
            model.Add(typeof(HistoryEntry), false).AddField(1, "<TopicGuid>k__BackingField");
            model.Add(typeof(HistoryEntry), false).AddField(2, "<Event>k__BackingField");
            model.Add(typeof(HistoryEntry), false).AddField(3, "<CreatedDateUtc>k__BackingField");
            model.Add(typeof(HistoryEntry), false).AddField(4, "<CreatedByUserSID>k__BackingField");
            model.Add(typeof(HistoryEntry), false).AddField(5, "<CreatedByUserName>k__BackingField");
            // Maps the seven history subtypes to tags 6 to 12, right after the base fields 1 to 5.
            // For example, a TopicNoteHistoryEntry is written as the base fields plus tag 8
            // wrapping its NoteGuid as field 1. A new base field or subtype must take 13 or above.
            model.Add(typeof(HistoryEntry), false).AddSubType(6, typeof(TopicCreatedHistoryEntry)).AddSubType(7, typeof(TopicFieldChangedHistoryEntry)).AddSubType(8, typeof(TopicNoteHistoryEntry)).AddSubType(9, typeof(SecondaryRelationHistoryEntry)).AddSubType(10, typeof(PermissionTypeChangedHistoryEntry)).AddSubType(11, typeof(PermissionChangedHistoryEntry)).AddSubType(12, typeof(PermissionFieldChangedHistoryEntry));
        }

        private static void RegisterDiscussionEditPermissionsParam(this RuntimeTypeModel model)
        {
            // Same shape as the view-history request: only a topic unique ID.
            model.Add(typeof(DiscussionEditPermissionsParam), false).AddField(1, "TopicUniqueID");
        }

        private static void RegisterDiscussionEditPermissionsClientData(this RuntimeTypeModel model)
        {
            // Two role flags plus the topic's permissions and the users they can refer to.
            model.Add(typeof(DiscussionEditPermissionsClientData), false).AddField(1, "IsAdmin");
            model.Add(typeof(DiscussionEditPermissionsClientData), false).AddField(2, "IsUpdater");
            model.Add(typeof(DiscussionEditPermissionsClientData), false).AddField(3, "TopicPermissions");
            model.Add(typeof(DiscussionEditPermissionsClientData), false).AddField(4, "Users");
        }

        private static void RegisterDiscussionMoveTopicsParam(this RuntimeTypeModel model)
        {
            // TopicGuids is a collection, written as repeated items under tag 1.
            model.Add(typeof(DiscussionMoveTopicsParam), false).AddField(1, "TopicGuids");
        }

        private static void RegisterDiscussionMoveTopicsClientData(this RuntimeTypeModel model)
        {
            // Returns the selected topics at tag 1 and the forums at tag 2.
            model.Add(typeof(DiscussionMoveTopicsClientData), false).AddField(1, "Topics");
            model.Add(typeof(DiscussionMoveTopicsClientData), false).AddField(2, "Forums");
        }

        private static void RegisterDiscussionNewTopicParam(this RuntimeTypeModel model)
        {
            // Binds tag 1 to the member exactly as it is spelled on DiscussionNewTopicParam.
            // Correcting the spelling in one place only would break this lookup.
            model.Add(typeof(DiscussionNewTopicParam), false).AddField(1, "ExlcudeUsers");
            model.Add(typeof(DiscussionNewTopicParam), false).AddField(2, "Keyword");
        }

        private static void RegisterDiscussionNewTopicClientData(this RuntimeTypeModel model)
        {
            // Returns the relation list at tag 1 and the users at tag 2.
            model.Add(typeof(DiscussionNewTopicClientData), false).AddField(1, "GenericForumOrPrimaryRelations");
            model.Add(typeof(DiscussionNewTopicClientData), false).AddField(2, "Users");
        }

        private static void RegisterGenericForumOrPrimaryRelation(this RuntimeTypeModel model)
        {
            // Four backing-field members bound at tags 1 to 4.
            model.Add(typeof(GenericForumOrPrimaryRelation), false).AddField(1, "<Type>k__BackingField");
            model.Add(typeof(GenericForumOrPrimaryRelation), false).AddField(2, "<Name>k__BackingField");
            model.Add(typeof(GenericForumOrPrimaryRelation), false).AddField(3, "<Guid>k__BackingField");
            model.Add(typeof(GenericForumOrPrimaryRelation), false).AddField(4, "<DateTime>k__BackingField");
        }

        private static void RegisterDiscussionAssignTopicsParam(this RuntimeTypeModel model)
        {
            // Like the move request, this carries just a collection of topic GUIDs at tag 1.
            model.Add(typeof(DiscussionAssignTopicsParam), false).AddField(1, "TopicGuids");
        }

        private static void RegisterDiscussionAssignTopicsClientData(this RuntimeTypeModel model)
        {
            // Returns the topics at tag 1 and the assignable users at tag 2.
            model.Add(typeof(DiscussionAssignTopicsClientData), false).AddField(1, "Topics");
            model.Add(typeof(DiscussionAssignTopicsClientData), false).AddField(2, "Users");
        }
        
        /// <summary>
        /// The method name carries a namespace prefix, but the type it registers is DeliveryRequest
        /// from the server-project namespace imported above. Its four members are bound by exact
        /// name.
        /// </summary>
        private static void Register_RentaZoNetworkingCommonServerProject_DeliveryRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(DeliveryRequest), false).AddField(1, "ServerProjectGuid");
            model.Add(typeof(DeliveryRequest), false).AddField(2, "DocumentGuid");
            model.Add(typeof(DeliveryRequest), false).AddField(3, "DivisionGuid");
            model.Add(typeof(DeliveryRequest), false).AddField(4, "ReturnDocsToPreviousActor");
        }
    }
}
