using System;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
        // NEVER CHANGE THESE NUMBERS, THEY ARE KEYS OF THE WIRE FORMAT
        private static void RegisterServerProjectDetailedInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectDetailedInfo), false).AddField(1, "ServerProjectInfo").AddField(2, "SourceConnectionInfo").AddField(3, "Users").AddField(4, "Documents").AddField(5, "DeletedDocuments").AddField(6, "TMs").AddField(7, "TBs").AddField(8, "RDs").AddField(9, "Resources").AddField(10, "TMMetaDefaultValues").AddField(11, "ResourceLastChangedTimestamp").AddField(12, "ChangeTrackingSettings"); }
        /// <summary>
        /// Carries only DocumentInfo under key 1, the same key that
        /// ServerProjectTranslationDocInfo2 uses for its DocumentInfo.
        /// </summary>
        private static void RegisterOldServerProjectTranslationDocInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfo), false).AddField(1, "DocumentInfo"); }
        /// <summary>
        /// Keys 1-3 line up with the same fields on DocDivisionInfo2; keep them in step when adding
        /// fields to either type.
        /// </summary>
        private static void RegisterDocumentInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentInfo), false).AddField(1, "StaticInfo").AddField(2, "DynamicInfo").AddField(3, "SegmentStatistics").AddField(4, "DocumentComments").AddField(5, "ImageInfo").AddField(6, "AnalyzedSize").AddField(7, "DBDocumentID").AddField(8, "StorageClusterSize"); }
        /// <summary>
        /// Fields named "&lt;Name&gt;k__BackingField" are the compiler-made stores behind
        /// auto-properties. Renaming such a property, or turning it into a property with a
        /// hand-written field, changes that name, and the field then goes unregistered for its key.
        /// </summary>
        private static void RegisterDocumentStaticInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentStaticInfo), false).AddField(1, "TargetLangCode").AddField(2, "DocumentGuid").AddField(3, "BirthId").AddField(4, "StorageDirectoryName").AddField(5, "LangIndependentGroupId").AddField(6, "MultiDocGroupId").AddField(7, "ParentDocumentBirthId").AddField(8, "ParentDocumentImportPath").AddField(9, "<ViewInfo>k__BackingField").AddField(10, "OriginalFile").AddField(11, "FilterName").AddField(12, "FilterConfigName").AddField(13, "DocumentType").AddField(14, "ExternalToolDocumentId").AddField(15, "ImportedAt").AddField(16, "PackageId").AddField(17, "<Dirty>k__BackingField").AddField(18, "_skeletonFilesExistAndAreAvailableInProject").AddField(19, "_skeletonFilesExistButShouldBeDownloadedFromServer"); }
        /// <summary>
        /// Keys follow declaration order. A new field must take the next free number (17) and not
        /// be slotted into the middle, or older peers read values into the wrong members.
        /// </summary>
        private static void RegisterDocumentDynamicInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentDynamicInfo), false).AddField(1, "<Dirty>k__BackingField").AddField(2, "documentName").AddField(3, "noSplitJoin").AddField(4, "sourceEditingDisabled").AddField(5, "currentSegmentIndex").AddField(6, "synchronizationInProgress").AddField(7, "majorVersion").AddField(8, "minorVersion").AddField(9, "lastSaved").AddField(10, "lastSplitJoin").AddField(11, "serverLastSplitJoinTimeStamp").AddField(12, "lqaModelLastChangedTimeStamp").AddField(13, "localCopyHasPendingChanges").AddField(14, "isQuickSynchPossible").AddField(15, "exportPath").AddField(16, "changeTrackingEnabledStates"); }
        /// <summary>
        /// Member names here are matched as strings, so a rename in the class breaks this
        /// registration with no compile error.
        /// </summary>
        private static void RegisterDocumentComments(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentComments), false).AddField(1, "<Dirty>k__BackingField").AddField(2, "localCopyChanged").AddField(3, "serverTimeStamp").AddField(4, "comments"); }
        private static void RegisterImageDocumentInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.ImageDocumentInfo), false).AddField(1, "<DirtyImageProperties>k__BackingField").AddField(2, "<DirtyLocalizedImage>k__BackingField").AddField(3, "locked").AddField(4, "instructions").AddField(5, "transcript").AddField(6, "sourceFileHash").AddField(7, "localizedImageFileName").AddField(8, "status").AddField(9, "localCopyChangedImageProperties").AddField(10, "localCopyChangedLocalizedImageFile").AddField(11, "imagePropertiesServerTimestamp").AddField(12, "localizedImageFileServerTimestamp"); }
        private static void RegisterDocumentAnalyzedSize(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentAnalyzedSize), false).AddField(1, "WeightedCounts").AddField(2, "AnalysisVectors").AddField(3, "PTAVectors"); }
        /// <summary>
        /// The capitalized third name is matched by exact case like the lowercase ones before it.
        /// </summary>
        private static void RegisterViewSource(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.ViewSource), false).AddField(1, "memberDocuments").AddField(2, "rowInfos").AddField(3, "ContainsAllRowsOfMemberDocuments"); }
        private static void RegisterComment(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.Comment), false).AddField(1, "CommentID").AddField(2, "AppliesTo").AddField(3, "Text").AddField(4, "CreatorUser").AddField(5, "CreationTime").AddField(6, "IsDeleted").AddField(7, "Category").AddField(8, "Origin"); }
        private static void RegisterWeightedCounts(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.WeightedCounts), false).AddField(1, "Words").AddField(2, "Chars").AddField(3, "ReportID").AddField(4, "CountsAvailable"); }
        /// <summary>
        /// Key 1 belongs to the derived type and sits inside the subtype message, so it does not
        /// clash with key 1 ("Words") on AnalysisVectorsBase.
        /// </summary>
        private static void RegisterAnalysisVectors(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.AnalysisVectors), false).AddField(1, "IsPinned"); }
        /// <summary>
        /// No fields of its own: its counts travel through AnalysisVectorsBase under subtype key 6,
        /// so this registration only makes the type known to the model.
        /// </summary>
        private static void RegisterPostTranslationAnalysisVectors(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.PostTranslationAnalysisVectors), false); }
        private static void RegisterRowOrigin(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.RowOrigin), false).AddField(1, "DocumentIndex").AddField(2, "RowIndex"); }
        /// <summary>
        /// Keys 1-4 hold the shared base fields; keys 5 and 6 pick the derived type, so
        /// AnalysisVectors and PostTranslationAnalysisVectors arrive as the right class. Base keys
        /// and subtype keys share one number space here and must never collide.
        /// </summary>
        private static void RegisterAnalysisVectorsBase(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.AnalysisVectorsBase), false).AddField(1, "Words").AddField(2, "Chars").AddField(3, "ReportID").AddField(4, "VectorsAvailable").AddSubType(5, typeof(RentaZo.CoreStructures.AnalysisVectors)).AddSubType(6, typeof(RentaZo.CoreStructures.PostTranslationAnalysisVectors)); }
        /// <summary>
        /// Key 10 stores the private total alongside the per-band counts, so a reader gets the
        /// stored total and does not rebuild it from keys 1-9.
        /// </summary>
        private static void RegisterDocumentAnalysisVector(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.CoreStructures.DocumentAnalysisVector), false).AddField(1, "XTranslated").AddField(2, "Match101").AddField(3, "Repetition").AddField(4, "Match100").AddField(5, "Match9599").AddField(6, "Match8594").AddField(7, "Match7584").AddField(8, "Match5074").AddField(9, "NoMatch").AddField(10, "_totalCount"); }
        /// <summary>
        /// Registered with no fields, so only the collection type itself is made known to the model
        /// here.
        /// </summary>
        private static void RegisterOldServerProjectTranslationDocInfoCollection(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfoCollection), false); }
        /// <summary>
        /// Shares its key list with ServerProjectDetailedInfo only up to key 8. From key 9 on
        /// ("Muses" here, "Resources" there) the numbers mean different fields, so the two types
        /// can never be read as each other.
        /// </summary>
        private static void RegisterServerProjectDataForManagement(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectDataForManagement), false).AddField(1, "ServerProjectInfo").AddField(2, "ContentSourceConnectionInfo").AddField(3, "Users").AddField(4, "Documents").AddField(5, "DeletedDocuments").AddField(6, "TMs").AddField(7, "TBs").AddField(8, "RDs").AddField(9, "Muses").AddField(10, "Resources").AddField(11, "TMMetaDefaultValues").AddField(12, "NotificationSettings").AddField(13, "PackageHubSettings").AddField(14, "MasterProjectInfo").AddField(15, "AutoAssignInfo").AddField(16, "TimeZoneInfo").AddField(17, "AutomationInfo").AddField(18, "WebServiceCallbackSettings").AddField(19, "ProjectWeightConfig").AddField(20, "ChangeTrackingSettings").AddField(21, "PreTransResourceFilter").AddField(22, "PreTransSelectedMTPlugins").AddField(23, "PreTransSelectedAIQEProviders").AddField(24, "PackageDetails"); }
        /// <summary>
        /// Key 1 matches the layout of OldServerProjectTranslationDocInfo, so a reader of the old
        /// type sees DocumentInfo in both; keys 2-4 are skipped as unknown there.
        /// </summary>
        private static void RegisterServerProjectTranslationDocInfo2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2), false).AddField(1, "DocumentInfo").AddField(2, "WorkflowInfo").AddField(3, "Divisions").AddField(4, "TranslationJobId"); }
        private static void RegisterMasterProjectInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.PackageHub.MasterProjectInfo), false).AddField(1, "MasterProjectGuid").AddField(2, "MasterProjectName").AddField(3, "HandoffStoryId").AddField(4, "HandoffVersion").AddField(5, "HandoffUserId").AddField(6, "HandoffUserName").AddField(7, "DeliverySequence").AddField(8, "DocGuidMappings").AddField(9, "SupportsServerConnections"); }
        private static void RegisterServerProjectAutomationInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ServerProjectAutomationInfo), false).AddField(1, "TurnedOff").AddField(2, "HasExportAction"); }
        private static void RegisterWebServiceCallbackSettings(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.WebServiceCallbackSettings), false).AddField(1, "Enabled").AddField(2, "CallbackUrl"); }
        /// <summary>
        /// Key 2 is a plain field placed between two auto-property fields; its key must stay 2 even
        /// if the declaration order changes.
        /// </summary>
        private static void RegisterPreTransFilter(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.PreTransFilter), false).AddField(1, "<TMs>k__BackingField").AddField(2, "tmFilter").AddField(3, "<Corpora>k__BackingField"); }
        private static void RegisterPreTransSelectedMTPlugins(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.PreTransSelectedMTPlugins), false).AddField(1, "<Plugins>k__BackingField"); }
        private static void RegisterPreTransSelectedAIQEProviders(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.PreTransSelectedAIQEProviders), false).AddField(1, "<Providers>k__BackingField"); }
        private static void RegisterDocumentWorkflowInfo2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentWorkflowInfo2), false).AddField(1, "<WorkflowStatus>k__BackingField").AddField(2, "Assignments").AddField(3, "SubvendorTasks"); }
        /// <summary>
        /// Keys 1-3 and 5 match the fields of the same name on DocumentInfo, which lets division
        /// and document parts be read the same way; key 4 takes the place DocumentInfo gives to
        /// comments.
        /// </summary>
        private static void RegisterDocDivisionInfo2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocDivisionInfo2), false).AddField(1, "StaticInfo").AddField(2, "DynamicInfo").AddField(3, "SegmentStatistics").AddField(4, "WorkflowInfo").AddField(5, "AnalyzedSize"); }
        private static void RegisterTMLanguageFilter(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.TMLanguageFilter), false).AddField(1, "<TMGuid>k__BackingField").AddField(2, "<TargetLangCode>k__BackingField"); }
        private static void RegisterCorpusFilter(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.CorpusFilter), false).AddField(1, "<CorpusGuid>k__BackingField").AddField(2, "<TargetLangCode>k__BackingField"); }
        private static void RegisterMTPluginLanguagePair(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.MTPluginLanguagePair), false).AddField(1, "<PluginId>k__BackingField").AddField(2, "<TargetLangCode>k__BackingField"); }
        private static void RegisterAIQEProviderLanguagePair(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Common.Project.AIQEProviderLanguagePair), false).AddField(1, "<Provider>k__BackingField").AddField(2, "<TargetLangCode>k__BackingField"); }
        private static void RegisterDocumentAssignmentInfoCollection2(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DocumentAssignmentInfoCollection2), false).AddField(1, "documentAssignments"); }
        private static void RegisterSubvendorTaskCollection(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SubvendorTaskCollection), false).AddField(1, "isOpenSubvendorWorkflow").AddField(2, "tasks"); }
        private static void RegisterDivisionStaticInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DivisionStaticInfo), false).AddField(1, "DivisionGuid").AddField(2, "FirstRowGuid").AddField(3, "LastRowGuid"); }
        /// <summary>
        /// Index fields are sent as stored and kept apart from the row GUIDs in DivisionStaticInfo
        /// under their own keys.
        /// </summary>
        private static void RegisterDivisionDynamicInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.DivisionDynamicInfo), false).AddField(1, "<Dirty>k__BackingField").AddField(2, "firstRowIndex").AddField(3, "lastRowIndex"); }
        private static void RegisterSubvendorTask(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SubvendorTask), false).AddField(1, "Role").AddField(2, "Deadline"); }
        /// <summary>
        /// Mixes a single "user" and a list "biddingUsers" under separate keys, so a value under
        /// one key never lands in the other.
        /// </summary>
        private static void RegisterBiddingDocumentAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.BiddingDocumentAssignmentDetailsInfo), false).AddField(1, "biddingGuid").AddField(2, "biddingStatus").AddField(3, "biddingDeadline").AddField(4, "user").AddField(5, "biddingUsers"); }
        /// <summary>
        /// Lowercase "userGuids" and capitalized "Users" are two distinct members with their own
        /// keys; the name matching is case-sensitive.
        /// </summary>
        private static void RegisterChaotsourcingDocumentAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.ChaotsourcingDocumentAssignmentDetailsInfo), false).AddField(1, "userGuids").AddField(2, "Users"); }
        /// <summary>
        /// No fields: an instance carries only its type, so it rebuilds with default member values.
        /// </summary>
        private static void RegisterNoUserAssignmentInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.NoUserAssignmentInfo), false); }
        private static void RegisterSingleUserRoleAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SingleUserRoleAssignmentDetailsInfo), false).AddField(1, "user"); }
        private static void RegisterSubvendorAssignmentDetailsInfo(this RuntimeTypeModel model) { model.Add(typeof(RentaZo.Networking.Common.ServerProject.SubvendorAssignmentDetailsInfo), false).AddField(1, "group"); }
    }
}
