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
        /// <summary>
        /// Field numbers are the wire identity of each member and must stay fixed once clients and
        /// the server exchange data. Reordering or renumbering the lines breaks reading of data
        /// written with the old numbers, while appending new members with unused numbers keeps old
        /// data readable.
        /// </summary>
        private static void RegisterLanguageSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Passing false leaves out protobuf-net's default member discovery, so only the
            // members added by number are serialized. A new member added to the class is not sent
            // until it is registered here.
            model.Add(typeof(LanguageSettings), false)
                .AddField(1, "languageID")
                .AddField(2, "caseSensitivity")
                .AddField(3, "prefixMatching");
        }
        
        private static void RegisterTMGlobalInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TMGlobalInfo), false)
                .AddField(1, "TMType")
                .AddField(2, "LangCodePair")
                .AddField(3, "EntryNumber")
                .AddField(4, "UseContext")
                .AddField(5, "IceSpice")
                .AddField(6, "AllowReverseLookup")
                .AddField(7, "AllowMultipleTranslations")
                .AddField(8, "StoreDocumentName")
                .AddField(9, "StoreFullPath")
                .AddField(10, "RepositoryInfo")
                .AddField(11, "LastModified")
                .AddField(12, "LastUsed")
                .AddField(13, "TMEngineType")
                .AddField(14, "DBSchemaState");
        }

        private static void RegisterMuseGlobalInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Field 1 names the compiler-generated backing field of the auto-property Type, so
            // renaming that property, or giving it an explicit field, changes the member name.
            // Registration by that string then no longer finds the member.
            model.Add(typeof(MuseGlobalInfo), false)
                .AddField(1, "<Type>k__BackingField")
                .AddField(2, "LangCodePair")
                .AddField(3, "TrainingSources")
                .AddField(4, "SensitivityValue")
                .AddField(5, "PrecisionValue");
        }

        private static void RegisterArrayList(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The second argument is true here, unlike every other registration in the file, so
            // protobuf-net applies its default member handling to ArrayList instead of waiting for
            // fields to be added by number.
            model.Add(typeof(ArrayList), true);
        }
        
        private static void RegisterTMRepoInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(TMRepoInfo), false)
                .AddField(1, "QueryId")
                .AddField(2, "QueryInProgress")
                .AddField(3, "QueryError")
                .AddField(4, "Created");
        }

        private static void RegisterTrainingSource(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(MuseInfo.TrainingSource), false)
                .AddField(1, "ResourceType")
                .AddField(2, "ResourceId")
                .AddField(3, "ResourceName")
                .AddField(4, "Url");
        }

        private static void RegisterDocumentRoleId(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(DocumentRoleId), false)
                .AddField(1, "DocumentId")
                .AddField(2, "RoleId");
        }

        private static void RegisterRunQARequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RunQARequest), false)
                .AddField(1, "ServerProjectId")
                .AddField(2, "DocumentGuids");
        }

        private static void RegisterServerProjectHandoffPackageDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Fields 1 to 18 are named by their auto-property backing fields, while 19 names an
            // ordinary field. Turning any of these properties into one with an explicit field, or
            // renaming it, changes the string this registration has to match.
            model.Add(typeof(ServerProjectHandoffPackageDetails), false)
                .AddField(1, "<OriginalPackageGuid>k__BackingField")
                .AddField(2, "<DueDate>k__BackingField")
                .AddField(3, "<AssignedTo>k__BackingField")
                .AddField(4, "<MasterProjectGuid>k__BackingField")
                .AddField(5, "<MasterProjectName>k__BackingField")
                .AddField(6, "<Description>k__BackingField")
                .AddField(7, "<Subject>k__BackingField")
                .AddField(8, "<Domain>k__BackingField")
                .AddField(9, "<Client>k__BackingField")
                .AddField(10, "<Project>k__BackingField")
                .AddField(11, "<NumberOfDocuments>k__BackingField")
                .AddField(12, "<HandoffVersion>k__BackingField")
                .AddField(13, "<HandoffRole>k__BackingField")
                .AddField(14, "<TargetLangCodes>k__BackingField")
                .AddField(15, "<ServerUrl>k__BackingField")
                .AddField(16, "<HandoffStoryId>k__BackingField")
                .AddField(17, "<HandoffUserId>k__BackingField")
                .AddField(18, "<DeliverySequence>k__BackingField")
                .AddField(19, "DocGuidMappings");
        }

        private static void RegisterServerProjectSDLPackageDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Every member here is an auto-property backing field, so the strings follow the
            // property names exactly. A renamed property leaves its string pointing at a member
            // that no longer exists.
            model.Add(typeof(ServerProjectSDLPackageDetails), false)
                .AddField(1, "<OriginalPackageGuid>k__BackingField")
                .AddField(2, "<ProjectName>k__BackingField")
                .AddField(3, "<Task>k__BackingField")
                .AddField(4, "<Deadline>k__BackingField")
                .AddField(5, "<AssignedBy>k__BackingField")
                .AddField(6, "<AssignedTo>k__BackingField")
                .AddField(7, "<Customer>k__BackingField")
                .AddField(8, "<Comment>k__BackingField")
                .AddField(9, "<FileCount>k__BackingField");
        }

        /// <summary>
        /// Subtype numbers 4 and 5 share the field-number space with PackageId, PackageName and
        /// ImportDate, so the two new subtypes could not reuse 1 to 3. Adding another subtype or
        /// field here needs a number above 5 that no existing member uses.
        /// </summary>
        private static void RegisterServerProjectPackageDetails(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectPackageDetails), false)
                .AddField(1, "<PackageId>k__BackingField")
                .AddField(2, "<PackageName>k__BackingField")
                .AddField(3, "<ImportDate>k__BackingField")
                .AddSubType(4, typeof(ServerProjectHandoffPackageDetails))
                .AddSubType(5, typeof(ServerProjectSDLPackageDetails));
        }

        private static void Register_BridarixUtils_SerializableDictionary_RegisterGuid_RegisterGuid(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The type is added with no fields. Its content therefore comes from how protobuf-net
            // treats the type itself, not from numbered members, and the same holds for the two
            // collection registrations that follow.
            model.Add(typeof(SerializableDictionary<Guid, Guid>), false);
        }

        /// <summary>
        /// The class name is spelled Collecion here, and the string must match that spelling.
        /// </summary>
        private static void RegisterServerProjectInfoCollecion(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectInfoCollecion), false);
        }

        /// <summary>
        /// A generic list type has to be registered as one particular closed form, so only
        /// SortableBindingList of ServerProjectInfo is covered, not other element types.
        /// </summary>
        private static void Register_RenraTormonData_SortableBindingList_RegisterServerProjectInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(SortableBindingList<ServerProjectInfo>), false);
        }

        private static void RegisterServerProjectInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Some members are matched by capitalized names and some by lower-case field names.
            // Each string has to be the exact member name inside ServerProjectInfo.
            model.Add(typeof(ServerProjectInfo), false)
                .AddField(1, "Guid")
                .AddField(2, "Name")
                .AddField(3, "CreationTime")
                .AddField(4, "SourceLangCode")
                .AddField(5, "TargetLangCodes")
                .AddField(6, "CreatorUser")
                .AddField(7, "LocalProjectGuid")
                .AddField(8, "ParentTemplateName")
                .AddField(9, "ProjectState")
                .AddField(10, "ViewMode")
                .AddField(11, "description")
                .AddField(12, "subject")
                .AddField(13, "domain")
                .AddField(14, "client")
                .AddField(15, "project")
                .AddField(16, "deadline")
                .AddField(17, "timeClosed")
                .AddField(18, "forumGuid")
                .AddField(19, "enableComm")
                .AddField(20, "flags")
                .AddField(21, "flags2")
                .AddField(22, "ProgressInfo")
                .AddField(23, "isDistributed")
                .AddField(24, "version")
                .AddField(25, "WeightedCounts")
                .AddField(26, "LastChanged")
                .AddField(27, "customerPortalQuoteID")
                .AddField(28, "SourceConnectorSynchErrors");
        }

        private static void RegisterServerProjectUserInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectUserInfo), false)
                .AddField(1, "userSid")
                .AddField(2, "projectRoles")
                .AddField(3, "userName")
                .AddField(4, "userFullName")
                .AddField(5, "permForLicense")
                .AddField(6, "userLanguagePairs")
                .AddField(7, "groupLanguagePairs")
                .AddField(8, "assignmentType")
                .AddField(9, "packageWorkflowType")
                .AddField(10, "originType")
                .AddField(11, "autoAssignmentRole")
                .AddField(12, "isServer2ServerConnectionUser")
                .AddField(13, "emailAddress")
                .AddField(14, "status")
                .AddField(15, "disabled");
        }

        /// <summary>
        /// InfoBase keeps field 1 for infoState and uses 2 and 3 as subtype tags for
        /// ServerProjectInfo and ServerProjectUserInfo. Those derived types number their own fields
        /// from 1 in their own message, so the numbers do not clash with these.
        /// </summary>
        private static void RegisterInfoBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(InfoBase), false)
                .AddField(1, "infoState")
                .AddSubType(2, typeof(ServerProjectInfo))
                .AddSubType(3, typeof(ServerProjectUserInfo));
        }

        private static void RegisterListServerProjectOfCallingUserForCheckoutResult(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ListServerProjectOfCallingUserForCheckoutResult), false)
                .AddField(1, "CurrentUsersPackageWorklfowType")
                .AddField(2, "Projects");
        }

        /// <summary>
        /// This type and ListServerProjectOfCallingUserForCheckoutResult above are registered
        /// separately and differ in member casing: this one uses lower-case field names, the other
        /// capitalized names. Each string has to match the casing of its own type.
        /// </summary>
        private static void RegisterListServerProjectsOfCallingUserForCheckoutResult(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ListServerProjectsOfCallingUserForCheckoutResult), false)
                .AddField(1, "currentUsersPackageWorkflowType")
                .AddField(2, "projects");
        }

        private static void RegisterServerProjectInfoForCheckout(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectInfoForCheckout), false)
                .AddField(1, "guid")
                .AddField(2, "name")
                .AddField(3, "description")
                .AddField(4, "creationTime")
                .AddField(5, "deadline")
                .AddField(6, "packageCreationIsEnabled")
                .AddField(7, "checkoutIsDisabled");
        }

        private static void RegisterServerProjectModificationRequest(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Each change set in a modification request is its own field, so a request can carry
            // any combination of them. Members a request does not set are left out of what gets
            // written.
            model.Add(typeof(ServerProjectModificationRequest), false)
                .AddField(1, "DocumentsDataFileId")
                .AddField(2, "ChangedLightResources")
                .AddField(3, "ProjectInfo")
                .AddField(4, "ContentSourceConnectionChanges")
                .AddField(5, "TMChanges")
                .AddField(6, "TBChanges")
                .AddField(7, "LiveDocsChanges")
                .AddField(8, "MuseChanges")
                .AddField(9, "UserChanges")
                .AddField(10, "LightResChanges")
                .AddField(11, "TMMetaChanges")
                .AddField(12, "DocumentChanges")
                .AddField(13, "DivisionChanges")
                .AddField(14, "NotificationSettingsChanges")
                .AddField(15, "PackageSettingsChanges")
                .AddField(16, "AutoAssignChanges")
                .AddField(17, "ParentTemplate")
                .AddField(18, "ParentTemplateGuid")
                .AddField(19, "CustomExecutablesDataFileId")
                .AddField(20, "TimeZoneInfo")
                .AddField(21, "ClientImportErrorEvents")
                .AddField(22, "ClientImportErrorAlerts")
                .AddField(23, "DocumentImportOp")
                .AddField(24, "ChangeTrackingSettings")
                .AddField(25, "PackageIdsToRemove");
        }

        private static void RegisterHeavyResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(HeavyResourceInfo), false)
                .AddField(1, "guid")
                .AddField(2, "isPrimary")
                .AddField(3, "handledLocally")
                .AddField(4, "languageCode")
                .AddField(5, "filterGuid")
                .AddField(6, "rank")
                .AddField(7, "isMaster")
                .AddField(8, "excludeFromQA")
                .AddField(9, "filterName");
        }

        private static void RegisterServerProjectUserUpdateInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectUserUpdateInfo), false)
                .AddField(1, "UserGuid")
                .AddField(2, "ProjectRoles")
                .AddField(3, "PermForLicense")
                .AddField(4, "AssignmentType")
                .AddField(5, "AutoAssignmentRole");
        }

        private static void RegisterServerProjectResourceInfo(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerProjectResourceInfo), false)
                .AddField(1, "resourceGuid")
                .AddField(2, "primary")
                .AddField(3, "objectId")
                .AddField(4, "resourceTypeName");
        }

        private static void RegisterDocumentChange(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(DocumentChange), false)
                .AddField(1, "Task")
                .AddField(2, "DocumentGuid")
                .AddField(3, "ImportOptions")
                .AddField(4, "WorkflowStatus")
                .AddField(5, "ExportPath")
                .AddField(6, "AssignmentChanges");
        }

        private static void RegisterDivisionChange(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(DivisionChange), false)
                .AddField(1, "DivisionGuid")
                .AddField(2, "DocumentGuid")
                .AddField(3, "WorkflowStatus")
                .AddField(4, "AssignmentChanges");
        }

        private static void RegisterNotificationSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(NotificationSettings), false)
                .AddField(1, "MessageSettings")
                .AddField(2, "AttachDistributionFile")
                .AddField(3, "EmailNotificationsDisabled")
                .AddField(4, "KeepPMOnCC");
        }

        private static void RegisterServerPackageOptions(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(ServerPackageOptions), false)
                .AddField(1, "ContentOptions")
                .AddField(2, "UpdateDeliveryOptions");
        }

        private static void RegisterServerProjectAutoAssignInfoCollection(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only the items field is carried, so state that the collection keeps outside items
            // does not cross the wire.
            model.Add(typeof(ServerProjectAutoAssignInfoCollection), false)
                .AddField(1, "items");
        }

        private static void RegisterAlertCollection(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Only MaxCount is given a number, so it is the only member of AlertCollection carried
            // by this registration.
            model.Add(typeof(AlertCollection), false)
                .AddField(1, "<MaxCount>k__BackingField");
        }
    }
}
