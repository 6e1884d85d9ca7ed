/*
 * Registers a set of data types with a protobuf-net RuntimeTypeModel so that they can be
 * serialized without attributes on the types themselves. Each private extension method adds one
 * type with default behaviour turned off. It then maps chosen members, by name, to fixed protobuf
 * field numbers, or declares subtypes under their own numbers. Those numbers define the wire
 * layout, so every side that exchanges these objects must use the same map. The methods share no
 * state beyond the model passed in, and because they are private, only members of this partial
 * class can call them.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using System;
    using System.Collections;

    using Bridarix.Utils;

    using RentaZo.Common.Data;
    using RentaZo.Muse.Common;
    using RentaZo.Muse.Common.ResourceConsole;
    using RentaZo.Networking.Common;
    using RentaZo.Networking.Common.EMailNotification;
    using RentaZo.Networking.Common.PackageHub;
    using RentaZo.Networking.Common.ServerProject;
    using RentaZo.Networking.Common.ServerProject.ModifyProject;
    using RentaZo.Networking.Common.ServerProject.Package;
    using RentaZo.Networking.Common.ServerProject.UserAssignment;
    using RentaZo.Termbase.Common;
    using RentaZo.TranslationMemory.Common;
    using RentaZo.TranslationMemory.Common.TMRepository;

    public static partial class ProtoBufExtensions
    {
        private static void RegisterLanguageSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Passing false turns off protobuf-net's attribute and convention inference, so only
            // the members listed after it are serialized; a member left off the list is silently
            // dropped from the wire.
            model.Add(typeof(LanguageSettings), false)
                .Add(1, "languageID")
                .Add(2, "caseSensitivity")
                .Add(3, "prefixMatching");
        }
        
        private static void RegisterTMGlobalInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Each number is the protobuf field tag for the named member; tags must stay unique
            // within the type and must not be reused or renumbered, or data written with the old
            // map will be read into the wrong members.
            model.Add(typeof(TMGlobalInfo), false)
                .Add(1, "TMType")
                .Add(2, "LangCodePair")
                .Add(3, "EntryNumber")
                .Add(4, "UseContext")
                .Add(5, "IceSpice")
                .Add(6, "AllowReverseLookup")
                .Add(7, "AllowMultipleTranslations")
                .Add(8, "StoreDocumentName")
                .Add(9, "StoreFullPath")
                .Add(10, "RepositoryInfo")
                .Add(11, "LastModified")
                .Add(12, "LastUsed")
                .Add(13, "TMEngineType")
                .Add(14, "DBSchemaState");
        }

        private static void RegisterMuseGlobalInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Field 1 names the auto-property's backing field rather than the property, so the
            // field is read and written directly; renaming the property changes that field name
            // and breaks this lookup.
            model.Add(typeof(MuseGlobalInfo), false)
                .Add(1, "<Type>k__BackingField")
                .Add(2, "LangCodePair")
                .Add(3, "TrainingSources")
                .Add(4, "SensitivityValue")
                .Add(5, "PrecisionValue");
        }

        private static void RegisterArrayList(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Unlike the other registrations, this one passes true, so the library's default
            // handling of ArrayList is used and no members are mapped by hand.
            model.Add(typeof(ArrayList), true);
        }
        
        private static void RegisterTMRepoInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The member names are matched against the type's own fields or properties by exact
            // spelling, so a rename on the type must be mirrored here.
            model.Add(typeof(TMRepoInfo), false)
                .Add(1, "QueryId")
                .Add(2, "QueryInProgress")
                .Add(3, "QueryError")
                .Add(4, "Created");
        }

        private static void RegisterTrainingSource(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The nested TrainingSource type is registered on its own because the MuseGlobalInfo
            // map above has a TrainingSources member, and each type that is serialized needs its
            // own entry.
            model.Add(typeof(MuseInfo.TrainingSource), false)
                .Add(1, "ResourceType")
                .Add(2, "ResourceId")
                .Add(3, "ResourceName")
                .Add(4, "Url");
        }

        private static void RegisterDocumentRoleId(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(DocumentRoleId), false)
                .Add(1, "DocumentId")
                .Add(2, "RoleId");
        }

        private static void RegisterRunQARequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only the project id and the document guids travel for this request, as tags 1 and 2.
            model.Add(typeof(RunQARequest), false)
                .Add(1, "ServerProjectId")
                .Add(2, "DocumentGuids");
        }

        private static void RegisterServerProjectHandoffPackageDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Almost every tag here points at an auto-property backing field; tag 19 is the
            // exception and names a plain field. These members sit in the subtype's own message,
            // so numbering starts again at 1 and cannot clash with the tags of
            // ServerProjectPackageDetails.
            model.Add(typeof(ServerProjectHandoffPackageDetails), false)
                .Add(1, "<OriginalPackageGuid>k__BackingField")
                .Add(2, "<DueDate>k__BackingField")
                .Add(3, "<AssignedTo>k__BackingField")
                .Add(4, "<MasterProjectGuid>k__BackingField")
                .Add(5, "<MasterProjectName>k__BackingField")
                .Add(6, "<Description>k__BackingField")
                .Add(7, "<Subject>k__BackingField")
                .Add(8, "<Domain>k__BackingField")
                .Add(9, "<Client>k__BackingField")
                .Add(10, "<Project>k__BackingField")
                .Add(11, "<NumberOfDocuments>k__BackingField")
                .Add(12, "<HandoffVersion>k__BackingField")
                .Add(13, "<HandoffRole>k__BackingField")
                .Add(14, "<TargetLangCodes>k__BackingField")
                .Add(15, "<ServerUrl>k__BackingField")
                .Add(16, "<HandoffStoryId>k__BackingField")
                .Add(17, "<HandoffUserId>k__BackingField")
                .Add(18, "<DeliverySequence>k__BackingField")
                .Add(19, "DocGuidMappings");
        }

        private static void RegisterServerProjectSDLPackageDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Second subtype of ServerProjectPackageDetails; its tags 1 to 9 also live in their
            // own nested message.
            model.Add(typeof(ServerProjectSDLPackageDetails), false)
                .Add(1, "<OriginalPackageGuid>k__BackingField")
                .Add(2, "<ProjectName>k__BackingField")
                .Add(3, "<Task>k__BackingField")
                .Add(4, "<Deadline>k__BackingField")
                .Add(5, "<AssignedBy>k__BackingField")
                .Add(6, "<AssignedTo>k__BackingField")
                .Add(7, "<Customer>k__BackingField")
                .Add(8, "<Comment>k__BackingField")
                .Add(9, "<FileCount>k__BackingField");
        }

        private static void RegisterServerProjectPackageDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Tags 1 to 3 hold the shared base members, and 4 and 5 mark which derived type is
            // present. For example, a ServerProjectSDLPackageDetails is written as base fields 1
            // to 3 plus a field 5 carrying its own members. Subtype numbers share the tag space
            // with the base fields, so a new base member must not take 4 or 5.
            model.Add(typeof(ServerProjectPackageDetails), false)
                .Add(1, "<PackageId>k__BackingField")
                .Add(2, "<PackageName>k__BackingField")
                .Add(3, "<ImportDate>k__BackingField")
                .AddSubType(4, typeof(ServerProjectHandoffPackageDetails))
                .AddSubType(5, typeof(ServerProjectSDLPackageDetails));
        }

        private static void Register_BridarixUtils_SerializableDictionary_RegisterGuid_RegisterGuid(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registered with no member list and default behaviour off, so this line only makes
            // the closed generic type known to the model.
            model.Add(typeof(SerializableDictionary<Guid, Guid>), false);
        }

        private static void RegisterServerProjectInfoCollecion(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Like the dictionary above, this adds the collection type with no mapped members.
            model.Add(typeof(ServerProjectInfoCollecion), false);
        }

        private static void Register_RenraTormonData_SortableBindingList_RegisterServerProjectInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only the closed generic list of ServerProjectInfo is registered; other element types
            // would need their own entries.
            model.Add(typeof(SortableBindingList<ServerProjectInfo>), false);
        }

        private static void RegisterServerProjectInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Tags 1 to 28 mix property-style and field-style names; each name has to match the
            // member exactly as declared on ServerProjectInfo, including its case. This map covers
            // only the type's own members, since the inherited infoState is carried by InfoBase.
            model.Add(typeof(ServerProjectInfo), false)
                .Add(1, "Guid")
                .Add(2, "Name")
                .Add(3, "CreationTime")
                .Add(4, "SourceLangCode")
                .Add(5, "TargetLangCodes")
                .Add(6, "CreatorUser")
                .Add(7, "LocalProjectGuid")
                .Add(8, "ParentTemplateName")
                .Add(9, "ProjectState")
                .Add(10, "ViewMode")
                .Add(11, "description")
                .Add(12, "subject")
                .Add(13, "domain")
                .Add(14, "client")
                .Add(15, "project")
                .Add(16, "deadline")
                .Add(17, "timeClosed")
                .Add(18, "forumGuid")
                .Add(19, "enableComm")
                .Add(20, "flags")
                .Add(21, "flags2")
                .Add(22, "ProgressInfo")
                .Add(23, "isDistributed")
                .Add(24, "version")
                .Add(25, "WeightedCounts")
                .Add(26, "LastChanged")
                .Add(27, "customerPortalQuoteID")
                .Add(28, "SourceConnectorSynchErrors");
        }

        private static void RegisterServerProjectUserInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The user info is mapped almost entirely through lower-case names, such as userSid
            // and emailAddress, which the model resolves as given.
            model.Add(typeof(ServerProjectUserInfo), false)
                .Add(1, "userSid")
                .Add(2, "projectRoles")
                .Add(3, "userName")
                .Add(4, "userFullName")
                .Add(5, "permForLicense")
                .Add(6, "userLanguagePairs")
                .Add(7, "groupLanguagePairs")
                .Add(8, "assignmentType")
                .Add(9, "packageWorkflowType")
                .Add(10, "originType")
                .Add(11, "autoAssignmentRole")
                .Add(12, "isServer2ServerConnectionUser")
                .Add(13, "emailAddress")
                .Add(14, "status")
                .Add(15, "disabled");
        }

        private static void RegisterInfoBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // InfoBase keeps infoState at tag 1 and places its two subtypes at tags 2 and 3. An
            // instance of either subtype is therefore written with infoState plus the nested
            // subtype message. Adding another subtype needs a new unused number.
            model.Add(typeof(InfoBase), false)
                .Add(1, "infoState")
                .AddSubType(2, typeof(ServerProjectInfo))
                .AddSubType(3, typeof(ServerProjectUserInfo));
        }

        private static void RegisterListServerProjectOfCallingUserForCheckoutResult(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // This checkout result maps capitalized names at tags 1 and 2, while the similarly
            // named type below maps lower-case ones. Each map must follow its own type's member
            // names.
            model.Add(typeof(ListServerProjectOfCallingUserForCheckoutResult), false)
                .Add(1, "CurrentUsersPackageWorklfowType")
                .Add(2, "Projects");
        }

        private static void RegisterListServerProjectsOfCallingUserForCheckoutResult(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ListServerProjectsOfCallingUserForCheckoutResult), false)
                .Add(1, "currentUsersPackageWorkflowType")
                .Add(2, "projects");
        }

        private static void RegisterServerProjectInfoForCheckout(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Seven members are mapped, and the two booleans take tags 6 and 7.
            model.Add(typeof(ServerProjectInfoForCheckout), false)
                .Add(1, "guid")
                .Add(2, "name")
                .Add(3, "description")
                .Add(4, "creationTime")
                .Add(5, "deadline")
                .Add(6, "packageCreationIsEnabled")
                .Add(7, "checkoutIsDisabled");
        }

        private static void RegisterServerProjectModificationRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Most of the 25 tags hold change sets for one area of the project; tag 3 carries the
            // project info itself and tag 25 the package ids to remove. The order of the tags is
            // only a numbering and says nothing about the order in which changes are applied.
            model.Add(typeof(ServerProjectModificationRequest), false)
                .Add(1, "DocumentsDataFileId")
                .Add(2, "ChangedLightResources")
                .Add(3, "ProjectInfo")
                .Add(4, "ContentSourceConnectionChanges")
                .Add(5, "TMChanges")
                .Add(6, "TBChanges")
                .Add(7, "LiveDocsChanges")
                .Add(8, "MuseChanges")
                .Add(9, "UserChanges")
                .Add(10, "LightResChanges")
                .Add(11, "TMMetaChanges")
                .Add(12, "DocumentChanges")
                .Add(13, "DivisionChanges")
                .Add(14, "NotificationSettingsChanges")
                .Add(15, "PackageSettingsChanges")
                .Add(16, "AutoAssignChanges")
                .Add(17, "ParentTemplate")
                .Add(18, "ParentTemplateGuid")
                .Add(19, "CustomExecutablesDataFileId")
                .Add(20, "TimeZoneInfo")
                .Add(21, "ClientImportErrorEvents")
                .Add(22, "ClientImportErrorAlerts")
                .Add(23, "DocumentImportOp")
                .Add(24, "ChangeTrackingSettings")
                .Add(25, "PackageIdsToRemove");
        }

        private static void RegisterHeavyResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Filter guid and filter name are mapped separately, at tags 5 and 9.
            model.Add(typeof(HeavyResourceInfo), false)
                .Add(1, "guid")
                .Add(2, "isPrimary")
                .Add(3, "handledLocally")
                .Add(4, "languageCode")
                .Add(5, "filterGuid")
                .Add(6, "rank")
                .Add(7, "isMaster")
                .Add(8, "excludeFromQA")
                .Add(9, "filterName");
        }

        private static void RegisterServerProjectUserUpdateInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Holds the fields for updating one user's assignment: guid, roles, license
            // permission, assignment type and auto-assignment role.
            model.Add(typeof(ServerProjectUserUpdateInfo), false)
                .Add(1, "UserGuid")
                .Add(2, "ProjectRoles")
                .Add(3, "PermForLicense")
                .Add(4, "AssignmentType")
                .Add(5, "AutoAssignmentRole");
        }

        private static void RegisterServerProjectResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Four fields identify a resource: guid, primary flag, object id and type name.
            model.Add(typeof(ServerProjectResourceInfo), false)
                .Add(1, "resourceGuid")
                .Add(2, "primary")
                .Add(3, "objectId")
                .Add(4, "resourceTypeName");
        }

        private static void RegisterDocumentChange(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Tag 6 carries the assignment changes of a single document change.
            model.Add(typeof(DocumentChange), false)
                .Add(1, "Task")
                .Add(2, "DocumentGuid")
                .Add(3, "ImportOptions")
                .Add(4, "WorkflowStatus")
                .Add(5, "ExportPath")
                .Add(6, "AssignmentChanges");
        }

        private static void RegisterDivisionChange(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Same shape as DocumentChange but keyed by division; DocumentGuid sits at tag 2 here,
            // not 2 as in a different role, so the two maps cannot be swapped.
            model.Add(typeof(DivisionChange), false)
                .Add(1, "DivisionGuid")
                .Add(2, "DocumentGuid")
                .Add(3, "WorkflowStatus")
                .Add(4, "AssignmentChanges");
        }

        private static void RegisterNotificationSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(NotificationSettings), false)
                .Add(1, "MessageSettings")
                .Add(2, "AttachDistributionFile")
                .Add(3, "EmailNotificationsDisabled")
                .Add(4, "KeepPMOnCC");
        }

        private static void RegisterServerPackageOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only the content and update-delivery option groups are serialized.
            model.Add(typeof(ServerPackageOptions), false)
                .Add(1, "ContentOptions")
                .Add(2, "UpdateDeliveryOptions");
        }

        private static void RegisterServerProjectAutoAssignInfoCollection(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The items are carried through the field named items at tag 1, not through any list
            // handling by the library, because default behaviour is off.
            model.Add(typeof(ServerProjectAutoAssignInfoCollection), false)
                .Add(1, "items");
        }

        private static void RegisterAlertCollection(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only the MaxCount auto-property's backing field is mapped, so no alert entries held
            // elsewhere in the collection are written by this map.
            model.Add(typeof(AlertCollection), false)
                .Add(1, "<MaxCount>k__BackingField");
        }
    }
}
