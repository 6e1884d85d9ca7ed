/*
 * Builds a protobuf-net RuntimeTypeModel by hand for document, analysis and server-project types,
 * with each method registering one type and binding explicit field numbers to member names.
 * Passing false to Add turns off the model's default behaviour, so members are not found from
 * attributes and only the names listed here are mapped. Container types point at one another
 * through members such as StaticInfo, WorkflowInfo or AnalyzedSize, and many of those member types
 * get their own registration here. The methods share only the model they extend. The
 * analysis-vector base type declares its two subtypes, whose own members are registered
 * separately.
 */
using System;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
        // NEVER CHANGE THESE NUMBERS, THEY ARE KEYS OF THE WIRE FORMAT
        private static void RegisterServerProjectDetailedInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectDetailedInfo), false).Add(1, "ServerProjectInfo").Add(2, "SourceConnectionInfo").Add(3, "Users").Add(4, "Documents").Add(5, "DeletedDocuments").Add(6, "TMs").Add(7, "TBs").Add(8, "RDs").Add(9, "Resources").Add(10, "TMMetaDefaultValues").Add(11, "ResourceLastChangedTimestamp").Add(12, "ChangeTrackingSettings"); }
        /// <summary>
        /// AddField returns the single field's ValueMember rather than the MetaType, so nothing can
        /// be chained after it; every method here that maps just one member uses it. DocumentInfo
        /// sits at number 1, the same number ServerProjectTranslationDocInfo2 gives it.
        /// </summary>
        private static void RegisterOldServerProjectTranslationDocInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfo), false).AddField(1, "DocumentInfo"); }
        /// <summary>
        /// Field numbers are scoped to each type, so one member name can carry different numbers in
        /// different types: AnalyzedSize is 6 here but 5 in DocDivisionInfo2.
        /// </summary>
        private static void RegisterDocumentInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentInfo), false).Add(1, "StaticInfo").Add(2, "DynamicInfo").Add(3, "SegmentStatistics").Add(4, "DocumentComments").Add(5, "ImageInfo").Add(6, "AnalyzedSize").Add(7, "DBDocumentID").Add(8, "StorageClusterSize"); }
        /// <summary>
        /// Numbers 9 and 17 bind the backing fields of the ViewInfo and Dirty auto-properties by
        /// their exact runtime names, so renaming either property changes the name this string must
        /// match. Numbers 18 and 19 bind private underscore fields directly.
        /// </summary>
        private static void RegisterDocumentStaticInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentStaticInfo), false).Add(1, "TargetLangCode").Add(2, "DocumentGuid").Add(3, "BirthId").Add(4, "StorageDirectoryName").Add(5, "LangIndependentGroupId").Add(6, "MultiDocGroupId").Add(7, "ParentDocumentBirthId").Add(8, "ParentDocumentImportPath").Add(9, "<ViewInfo>k__BackingField").Add(10, "OriginalFile").Add(11, "FilterName").Add(12, "FilterConfigName").Add(13, "DocumentType").Add(14, "ExternalToolDocumentId").Add(15, "ImportedAt").Add(16, "PackageId").Add(17, "<Dirty>k__BackingField").Add(18, "_skeletonFilesExistAndAreAvailableInProject").Add(19, "_skeletonFilesExistButShouldBeDownloadedFromServer"); }
        /// <summary>
        /// Private lowercase fields are bound by name just like public members, so renaming any of
        /// them without updating its string here breaks the mapping for that number.
        /// </summary>
        private static void RegisterDocumentDynamicInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentDynamicInfo), false).Add(1, "<Dirty>k__BackingField").Add(2, "documentName").Add(3, "noSplitJoin").Add(4, "sourceEditingDisabled").Add(5, "currentSegmentIndex").Add(6, "synchronizationInProgress").Add(7, "majorVersion").Add(8, "minorVersion").Add(9, "lastSaved").Add(10, "lastSplitJoin").Add(11, "serverLastSplitJoinTimeStamp").Add(12, "lqaModelLastChangedTimeStamp").Add(13, "localCopyHasPendingChanges").Add(14, "isQuickSynchPossible").Add(15, "exportPath").Add(16, "changeTrackingEnabledStates"); }
        /// <summary>
        /// The dirty flag, the localCopyChanged flag and the server timestamp are written along
        /// with the comments list, so change state travels with the data.
        /// </summary>
        private static void RegisterDocumentComments(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentComments), false).Add(1, "<Dirty>k__BackingField").Add(2, "localCopyChanged").Add(3, "serverTimeStamp").Add(4, "comments"); }
        /// <summary>
        /// Image properties and the localized image file each get their own dirty flag,
        /// local-change flag and server timestamp, each under a separate number.
        /// </summary>
        private static void RegisterImageDocumentInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.ImageDocumentInfo), false).Add(1, "<DirtyImageProperties>k__BackingField").Add(2, "<DirtyLocalizedImage>k__BackingField").Add(3, "locked").Add(4, "instructions").Add(5, "transcript").Add(6, "sourceFileHash").Add(7, "localizedImageFileName").Add(8, "status").Add(9, "localCopyChangedImageProperties").Add(10, "localCopyChangedLocalizedImageFile").Add(11, "imagePropertiesServerTimestamp").Add(12, "localizedImageFileServerTimestamp"); }
        /// <summary>
        /// The three size blocks are mapped at numbers 1 to 3.
        /// </summary>
        private static void RegisterDocumentAnalyzedSize(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentAnalyzedSize), false).Add(1, "WeightedCounts").Add(2, "AnalysisVectors").Add(3, "PTAVectors"); }
        /// <summary>
        /// Maps the member documents, their row infos and the flag that says whether every row of
        /// those documents is included.
        /// </summary>
        private static void RegisterViewSource(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.ViewSource), false).Add(1, "memberDocuments").Add(2, "rowInfos").Add(3, "ContainsAllRowsOfMemberDocuments"); }
        /// <summary>
        /// Deleted comments are still mapped, with IsDeleted at number 6 carrying the flag.
        /// </summary>
        private static void RegisterComment(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.Comment), false).Add(1, "CommentID").Add(2, "AppliesTo").Add(3, "Text").Add(4, "CreatorUser").Add(5, "CreationTime").Add(6, "IsDeleted").Add(7, "Category").Add(8, "Origin"); }
        /// <summary>
        /// Uses the same four numbers as AnalysisVectorsBase, with CountsAvailable where the base
        /// has VectorsAvailable, but it is registered on its own and not as a subtype.
        /// </summary>
        private static void RegisterWeightedCounts(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.WeightedCounts), false).Add(1, "Words").Add(2, "Chars").Add(3, "ReportID").Add(4, "CountsAvailable"); }
        /// <summary>
        /// IsPinned at 1 does not clash with the base's Words at 1, because protobuf-net writes a
        /// subtype's own members inside the nested message carried under the base's subtype number
        /// 5.
        /// </summary>
        private static void RegisterAnalysisVectors(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.AnalysisVectors), false).AddField(1, "IsPinned"); }
        /// <summary>
        /// Has no members of its own. Its data are the inherited base fields, and the empty nested
        /// message under base number 6 marks an instance as this subtype when it is read.
        /// </summary>
        private static void RegisterPostTranslationAnalysisVectors(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.PostTranslationAnalysisVectors), false); }
        /// <summary>
        /// A row position given as a document index and a row index within that document.
        /// </summary>
        private static void RegisterRowOrigin(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.RowOrigin), false).Add(1, "DocumentIndex").Add(2, "RowIndex"); }
        /// <summary>
        /// Base fields 1 to 4 and the subtype markers 5 and 6 share one number space, so a new base
        /// member must avoid 1 to 6. For example, an AnalysisVectors with IsPinned true is written
        /// as base fields 1 to 4 plus field 5, a nested message holding field 1; finding field 5
        /// when reading makes AnalysisVectors the created type.
        /// </summary>
        private static void RegisterAnalysisVectorsBase(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.AnalysisVectorsBase), false).Add(1, "Words").Add(2, "Chars").Add(3, "ReportID").Add(4, "VectorsAvailable").AddSubType(5, typeof(RentaZo.CoreStructures.AnalysisVectors)).AddSubType(6, typeof(RentaZo.CoreStructures.PostTranslationAnalysisVectors)); }
        /// <summary>
        /// The private _totalCount is written as field 10 beside the nine public bucket counts.
        /// </summary>
        private static void RegisterDocumentAnalysisVector(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentAnalysisVector), false).Add(1, "XTranslated").Add(2, "Match101").Add(3, "Repetition").Add(4, "Match100").Add(5, "Match9599").Add(6, "Match8594").Add(7, "Match7584").Add(8, "Match5074").Add(9, "NoMatch").Add(10, "_totalCount"); }
        /// <summary>
        /// Registered with no members listed, so this call maps nothing of the type's own.
        /// </summary>
        private static void RegisterOldServerProjectTranslationDocInfoCollection(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfoCollection), false); }
        /// <summary>
        /// Shares member names with ServerProjectDetailedInfo but not their numbers: Muses takes 9,
        /// which pushes Resources to 10 here where it is 9 there, and ChangeTrackingSettings is 20
        /// here but 12 there.
        /// </summary>
        private static void RegisterServerProjectDataForManagement(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectDataForManagement), false).Add(1, "ServerProjectInfo").Add(2, "ContentSourceConnectionInfo").Add(3, "Users").Add(4, "Documents").Add(5, "DeletedDocuments").Add(6, "TMs").Add(7, "TBs").Add(8, "RDs").Add(9, "Muses").Add(10, "Resources").Add(11, "TMMetaDefaultValues").Add(12, "NotificationSettings").Add(13, "PackageHubSettings").Add(14, "MasterProjectInfo").Add(15, "AutoAssignInfo").Add(16, "TimeZoneInfo").Add(17, "AutomationInfo").Add(18, "WebServiceCallbackSettings").Add(19, "ProjectWeightConfig").Add(20, "ChangeTrackingSettings").Add(21, "PreTransResourceFilter").Add(22, "PreTransSelectedMTPlugins").Add(23, "PreTransSelectedAIQEProviders").Add(24, "PackageDetails"); }
        /// <summary>
        /// Carries the document info together with its workflow state, its divisions and the
        /// translation job id.
        /// </summary>
        private static void RegisterServerProjectTranslationDocInfo2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2), false).Add(1, "DocumentInfo").Add(2, "WorkflowInfo").Add(3, "Divisions").Add(4, "TranslationJobId"); }
        /// <summary>
        /// Identifies the master project and the handoff it came from, plus the document GUID
        /// mappings and whether server connections are supported.
        /// </summary>
        private static void RegisterMasterProjectInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.PackageHub.MasterProjectInfo), false).Add(1, "MasterProjectGuid").Add(2, "MasterProjectName").Add(3, "HandoffStoryId").Add(4, "HandoffVersion").Add(5, "HandoffUserId").Add(6, "HandoffUserName").Add(7, "DeliverySequence").Add(8, "DocGuidMappings").Add(9, "SupportsServerConnections"); }
        /// <summary>
        /// Two flags: automation turned off and presence of an export action.
        /// </summary>
        private static void RegisterServerProjectAutomationInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectAutomationInfo), false).Add(1, "TurnedOff").Add(2, "HasExportAction"); }
        /// <summary>
        /// The callback URL is mapped next to its enabled flag.
        /// </summary>
        private static void RegisterWebServiceCallbackSettings(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.WebServiceCallbackSettings), false).Add(1, "Enabled").Add(2, "CallbackUrl"); }
        /// <summary>
        /// Mixes the TMs and Corpora auto-property backing fields at 1 and 3 with the plain field
        /// tmFilter at 2.
        /// </summary>
        private static void RegisterPreTransFilter(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.PreTransFilter), false).Add(1, "<TMs>k__BackingField").Add(2, "tmFilter").Add(3, "<Corpora>k__BackingField"); }
        /// <summary>
        /// The Plugins auto-property is mapped through its backing field as the single member.
        /// </summary>
        private static void RegisterPreTransSelectedMTPlugins(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.PreTransSelectedMTPlugins), false).AddField(1, "<Plugins>k__BackingField"); }
        /// <summary>
        /// The Providers auto-property is mapped through its backing field as the single member.
        /// </summary>
        private static void RegisterPreTransSelectedAIQEProviders(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.PreTransSelectedAIQEProviders), false).AddField(1, "<Providers>k__BackingField"); }
        /// <summary>
        /// Workflow status is bound through its backing field, and assignments and subvendor tasks
        /// through plain members.
        /// </summary>
        private static void RegisterDocumentWorkflowInfo2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentWorkflowInfo2), false).Add(1, "<WorkflowStatus>k__BackingField").Add(2, "Assignments").Add(3, "SubvendorTasks"); }
        /// <summary>
        /// Reuses DocumentInfo's numbers 1 to 3 for static info, dynamic info and segment
        /// statistics, then places WorkflowInfo at 4 and AnalyzedSize at 5.
        /// </summary>
        private static void RegisterDocDivisionInfo2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocDivisionInfo2), false).Add(1, "StaticInfo").Add(2, "DynamicInfo").Add(3, "SegmentStatistics").Add(4, "WorkflowInfo").Add(5, "AnalyzedSize"); }
        /// <summary>
        /// Pairs a TM GUID with a target language code, both bound through backing fields.
        /// </summary>
        private static void RegisterTMLanguageFilter(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.TMLanguageFilter), false).Add(1, "<TMGuid>k__BackingField").Add(2, "<TargetLangCode>k__BackingField"); }
        /// <summary>
        /// Same layout as the TM filter, with a corpus GUID at 1.
        /// </summary>
        private static void RegisterCorpusFilter(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.CorpusFilter), false).Add(1, "<CorpusGuid>k__BackingField").Add(2, "<TargetLangCode>k__BackingField"); }
        /// <summary>
        /// Same layout, with a plugin id at 1.
        /// </summary>
        private static void RegisterMTPluginLanguagePair(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.MTPluginLanguagePair), false).Add(1, "<PluginId>k__BackingField").Add(2, "<TargetLangCode>k__BackingField"); }
        /// <summary>
        /// Same layout, with a provider at 1.
        /// </summary>
        private static void RegisterAIQEProviderLanguagePair(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.AIQEProviderLanguagePair), false).Add(1, "<Provider>k__BackingField").Add(2, "<TargetLangCode>k__BackingField"); }
        /// <summary>
        /// Maps only the inner documentAssignments field.
        /// </summary>
        private static void RegisterDocumentAssignmentInfoCollection2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentAssignmentInfoCollection2), false).AddField(1, "documentAssignments"); }
        /// <summary>
        /// The open-workflow flag at 1 is written along with the task list at 2.
        /// </summary>
        private static void RegisterSubvendorTaskCollection(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SubvendorTaskCollection), false).Add(1, "isOpenSubvendorWorkflow").Add(2, "tasks"); }
        /// <summary>
        /// A division is fixed by its own GUID and the GUIDs of its first and last rows.
        /// </summary>
        private static void RegisterDivisionStaticInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DivisionStaticInfo), false).Add(1, "DivisionGuid").Add(2, "FirstRowGuid").Add(3, "LastRowGuid"); }
        /// <summary>
        /// The row-index range is kept beside the GUIDs of the static info, together with a dirty
        /// flag bound through its backing field.
        /// </summary>
        private static void RegisterDivisionDynamicInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DivisionDynamicInfo), false).Add(1, "<Dirty>k__BackingField").Add(2, "firstRowIndex").Add(3, "lastRowIndex"); }
        /// <summary>
        /// Role and deadline of one subvendor task.
        /// </summary>
        private static void RegisterSubvendorTask(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SubvendorTask), false).Add(1, "Role").Add(2, "Deadline"); }
        /// <summary>
        /// Maps the bidding GUID, status and deadline, the single user and the list of bidding
        /// users.
        /// </summary>
        private static void RegisterBiddingDocumentAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.BiddingDocumentAssignmentDetailsInfo), false).Add(1, "biddingGuid").Add(2, "biddingStatus").Add(3, "biddingDeadline").Add(4, "user").Add(5, "biddingUsers"); }
        /// <summary>
        /// userGuids and Users are mapped as two separate members at 1 and 2.
        /// </summary>
        private static void RegisterChaotsourcingDocumentAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ChaotsourcingDocumentAssignmentDetailsInfo), false).Add(1, "userGuids").Add(2, "Users"); }
        /// <summary>
        /// Registered with no members, so only the type itself is known to the model.
        /// </summary>
        private static void RegisterNoUserAssignmentInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.NoUserAssignmentInfo), false); }
        /// <summary>
        /// The single user is the only member mapped.
        /// </summary>
        private static void RegisterSingleUserRoleAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SingleUserRoleAssignmentDetailsInfo), false).AddField(1, "user"); }
        /// <summary>
        /// The group is the only member mapped.
        /// </summary>
        private static void RegisterSubvendorAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SubvendorAssignmentDetailsInfo), false).AddField(1, "group"); }
    }
}
