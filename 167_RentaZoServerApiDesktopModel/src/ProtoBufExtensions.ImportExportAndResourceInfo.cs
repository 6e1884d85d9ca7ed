/*
 * Registers protobuf-net contracts on a RuntimeTypeModel for the import, export, bidding,
 * machine-translation work-unit, resource-info and resource-filter types. Each private extension
 * method adds one type with default behaviour turned off, so nothing is inferred from attributes
 * and only the members named here are serialized, each under the fixed tag number given. Base
 * types such as ResourceInfo, ResourceFilterInfo and PersistentWorkUnitInfo list their derived
 * types with AddSubType, so a value typed as the base still carries its concrete type on the wire.
 * The methods share no state beyond the model passed in, and both ends of a connection need
 * identical tags for the same type.
 */
using System;
using ProtoBuf.Meta;

using ServerProjectModel = RentaZo.Networking.Common.ServerProject;
using AsiaOnlineModel = RentaZo.Networking.Common.AsiaOnlineMT;
using ProjectTemplateModel = RentaZo.TranslationEnvironment.ProjectTemplate;
using AsyncWorkUnitModel = RentaZo.Common.AsyncWorkUnit;
using ResFxModel = RentaZo.Common.ResFx;
using FilterConfigModel = RentaZo.DocConverterFramework.Sdk.ResFx;
using ExportPathModel = RentaZo.Project.ExportPath;
using KeyboardShortcutsModel = RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		/// <summary>
		/// Tag numbers are the wire identity of each member. Renumbering a tag or reusing one here
		/// makes data written with the old numbers land in the wrong member or be skipped. The
		/// string is the member name looked up on the type, so renaming that member must be
		/// mirrored here.
		/// </summary>
		private static void RegisterExportDocumentReportRequest(this RuntimeTypeModel model)
		{
			// Passing false skips protobuf-net's attribute and convention scanning, so this type
			// is serialized only through the AddField calls that follow.
			var meta = model.Add(typeof(ServerProjectModel.ExportDocumentReportRequest), false);
			meta.AddField(1, "DocumentGuid");
			meta.AddField(2, "ReportGuid");
		}

		private static void RegisterDocumentReportExport(this RuntimeTypeModel model)
		{
			// AddField returns the new member rather than the type, so this single-call chained
			// form only suits types with exactly one mapped member.
			model.Add(typeof(ServerProjectModel.DocumentReportExport), false).AddField(1, "FileContent");
		}

		private static void RegisterServerProjectListReportOptions(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.ServerProjectListReportOptions), false);
			meta.AddField(1, "ServerProjectID");
			meta.AddField(2, "GetReportsOfDocuments");
		}

		private static void RegisterDistributeProjectOptions(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.DistributeProjectOptions), false);
			meta.AddField(1, "ServerProjectGuid");
			meta.AddField(2, "AttachDistributionFile");
		}

		private static void RegisterReturnToContentSourceParams(this RuntimeTypeModel model)
		{
			// The three repair flags use tags 2 to 4 here but 1 to 3 in
			// UnfinishedDocumentExportOptions. Each type numbers its own members independently, so
			// the two sets must not be aligned by editing either one.
			var meta = model.Add(typeof(ServerProjectModel.ContentProvider.ReturnToContentSourceParams), false);
			meta.AddField(1, "DocumentGuids");
			meta.AddField(2, "CopySourceToEmptyTarget");
			meta.AddField(3, "FixFaultyTargetsByAddingMissingTags");
			meta.AddField(4, "RevertFaultyTargetsToSource");
		}

		private static void RegisterDocumentImportRequest(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.DocumentImportRequest), false);
			meta.AddField(1, "ProjectGuid");
			meta.AddField(2, "DataFileId");
			meta.AddField(3, "ImportParams");
			meta.AddField(4, "RecordVersionHistory");
			meta.AddField(5, "FixMqxliffLangMismatchErrors");
			meta.AddField(6, "ImportSource");
		}

		private static void RegisterDocumentImportParams(this RuntimeTypeModel model)
		{
			// Tags run from 1 to 12 without gaps. A new member should take the next unused number,
			// 13, rather than reuse an existing slot, which would misread data written earlier.
			var meta = model.Add(typeof(ServerProjectModel.DocumentImportParams), false);
			meta.AddField(1, "FileId");
			meta.AddField(2, "ImportAction");
			meta.AddField(3, "SourceFilePathToStore");
			meta.AddField(4, "ExportPathToStore");
			meta.AddField(5, "AddLanguageCodeToExportPath");
			meta.AddField(6, "DocumentsToReimport");
			meta.AddField(7, "BilingualUpdateOptions");
			meta.AddField(8, "CreatePreview");
			meta.AddField(9, "ImportEmbeddedImages");
			meta.AddField(10, "ImportEmbeddedObjects");
			meta.AddField(11, "TargetLanguages");
			meta.AddField(12, "TelemetryData");
		}

		private static void RegisterDocumentImportTelemetryData(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.DocumentImportTelemetryData), false);
			meta.AddField(1, "DefaultFilterName");
			meta.AddField(2, "FileExtensionOverride");
		}

		private static void RegisterTmxIntoTMImportRequest(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.TmxIntoTMImportRequest), false);
			meta.AddField(1, "ProjectGuid");
			meta.AddField(2, "DataFileId");
			meta.AddField(3, "TmxFiles");
		}

		private static void RegisterTmxFileItem(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.TmxFileItem), false);
			meta.AddField(1, "FileId");
			meta.AddField(2, "TmxFileName");
			meta.AddField(3, "TMName");
		}

		private static void RegisterDocumentExportOptions(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.DocumentExportOptions), false);
			meta.AddField(1, "UnfinishedDocumentExportOptions");
			meta.AddField(2, "XmlLeverageExportOptions");
			meta.AddField(3, "IncludeTranslatedEmbeddedObjects");
		}

		private static void RegisterUnfinishedDocumentExportOptions(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.UnfinishedDocumentExportOptions), false);
			meta.AddField(1, "CopySourceToEmptyTarget");
			meta.AddField(2, "FixFaultyTargetsByAddingMissingTags");
			meta.AddField(3, "RevertFaultyTargetsToSource");
		}

		private static void RegisterXmlLeverageExportOptions(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.XmlLeverageExportOptions), false);
			meta.AddField(1, "ExportSourceText");
			meta.AddField(2, "RemoveExistingPIs");
		}

		private static void RegisterAsiaOnlineMTRequest(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(AsiaOnlineModel.AsiaOnlineMTRequest), false);
			meta.AddField(1, "ServerProjectGuid");
			meta.AddField(2, "DocumentGuids");
			meta.AddField(3, "ProcessingOptions");
		}

		private static void RegisterAOProcessingOptions(this RuntimeTypeModel model)
		{
			// JobTimeout, Deadline-like and other value members are written in protobuf-net's own
			// representation for their declared types, so changing a member's type here also
			// changes its wire format.
			var meta = model.Add(typeof(AsiaOnlineModel.AOProcessingOptions), false);
			meta.AddField(1, "TranslatableContentOptions");
			meta.AddField(2, "DomainCombination");
			meta.AddField(3, "JobTimeout");
			meta.AddField(4, "CreateBeforeSnapshot");
			meta.AddField(5, "BeforeSnapshotComment");
			meta.AddField(6, "CreateAfterSnapshot");
			meta.AddField(7, "AfterSnapshotComment");
			meta.AddField(8, "ProjectId");
		}

		private static void RegisterAOTranslatableContentOptions(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(AsiaOnlineModel.AOTranslatableContentOptions), false);
			meta.AddField(1, "SendEditedSegments");
			meta.AddField(2, "SendNotStartedOrFragAssSegments");
			meta.AddField(3, "SendPreTranslatedSegments");
			meta.AddField(4, "PreTransMatchRate");
		}

		private static void RegisterAOPersistentWorkUnitInfo(this RuntimeTypeModel model)
		{
			// Registered below as a derived type of PersistentWorkUnitInfo under tag 4. Its tags 1
			// to 6 therefore live in its own nested message and do not clash with the base type's
			// tags 1 to 3.
			var meta = model.Add(typeof(AsiaOnlineModel.AOPersistentWorkUnitInfo), false);
			meta.AddField(1, "SourceLangCode");
			meta.AddField(2, "TargetLangCode");
			meta.AddField(3, "UserName");
			meta.AddField(4, "Deadline");
			meta.AddField(5, "Documents");
			meta.AddField(6, "ProcessingOptions");
		}

		private static void RegisterAutomatedActionPersistentWorkUnitInfo(this RuntimeTypeModel model)
		{
			// Nested under PersistentWorkUnitInfo tag 5, so its tags 1 to 5 are numbered
			// independently of the base type's tags.
			var meta = model.Add(typeof(ProjectTemplateModel.AutomatedActionPersistentWorkUnitInfo), false);
			meta.AddField(1, "InitiatorUserGuid");
			meta.AddField(2, "DocumentGuids");
			meta.AddField(3, "ExecutionAttempts");
			meta.AddField(4, "ActionTrigger");
			meta.AddField(5, "ActionId");
		}

		private static void RegisterPersistentWorkUnitInfo(this RuntimeTypeModel model)
		{
			// The lowercase names map fields rather than properties. Tags 1 to 3 are data members
			// and 4 and 5 are subtype markers. Subtype tags share the number space with this
			// type's member tags, so a new field here must take 6 or higher.
			var meta = model.Add(typeof(AsyncWorkUnitModel.PersistentWorkUnitInfo), false);
			meta.AddField(1, "properties");
			meta.AddField(2, "ownerUser");
			meta.AddField(3, "projectName");
			// AddSubType returns the same MetaType, which is why the second subtype can be chained
			// onto the first.
			meta.AddSubType(4, typeof(AsiaOnlineModel.AOPersistentWorkUnitInfo))
				.AddSubType(5, typeof(ProjectTemplateModel.AutomatedActionPersistentWorkUnitInfo));
		}

		private static void RegisterAODocumentInfo(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(AsiaOnlineModel.AODocumentInfo), false);
			meta.AddField(1, "ID");
			meta.AddField(2, "DocumentName");
			meta.AddField(3, "UniqueFileSystemID");
			meta.AddField(4, "RentaZoStatus");
			meta.AddField(5, "Exception");
			meta.AddField(6, "AOLStatus");
			meta.AddField(7, "AOJOBGuid");
		}

		private static void RegisterPersistentWorkUnitMeta(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(AsyncWorkUnitModel.PersistentWorkUnitMeta), false);
			meta.AddField(1, "workUnitId");
			meta.AddField(2, "status");
			meta.AddField(3, "submitted");
			meta.AddField(4, "finished");
			meta.AddField(5, "connectedObjectId");
		}

		private static void RegisterXMLSerializableException(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(AsyncWorkUnitModel.XMLSerializableException), false);
			// Names of the form <Name>k__BackingField are the backing fields of auto-properties,
			// mapped directly because default behaviour is off. Renaming the property, or giving
			// it an explicit field, changes that member name and breaks this lookup.
			meta.AddField(1, "<TimeStamp>k__BackingField");
			meta.AddField(2, "<Message>k__BackingField");
			meta.AddField(3, "<StackTrace>k__BackingField");
			meta.AddField(4, "<InnerException>k__BackingField");
		}

		private static void RegisterServerConfirmTranslationSettings(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.ServerConfirmTranslationSettings), false);
			meta.AddField(1, "Status");
			meta.AddField(2, "StatusIncludesReviewer1Confirmed");
			meta.AddField(3, "UserNameBehavior");
			meta.AddField(4, "DocumentRoleToUse");
			meta.AddField(5, "DefaultUserName");
			meta.AddField(6, "TMCustomProperties");
			meta.AddField(7, "UpdateTMRepository");
			meta.AddField(8, "UpdateTMBehavior");
			meta.AddField(9, "MakeRowsProofread");
			meta.AddField(10, "RoleForConfirmation");
			meta.AddField(11, "UseRoleForConfirmation");
		}

		private static void RegisterBiddingRequest(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.BiddingRequest), false);
			// Same backing-field mapping as above, so the ProjectGuid, BidForDocuments and
			// Documents properties must stay auto-properties with these names.
			meta.AddField(1, "<ProjectGuid>k__BackingField");
			meta.AddField(2, "<BidForDocuments>k__BackingField");
			meta.AddField(3, "<Documents>k__BackingField");
		}

		private static void RegisterBiddingDocumentRequest(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.BiddingDocumentRequest), false);
			meta.AddField(1, "<DocumentGuid>k__BackingField");
			meta.AddField(2, "<Role>k__BackingField");
		}

		private static void RegisterBiddingInfo(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.BiddingInfo), false);
			// Lowercase names again refer to fields, not public properties.
			meta.AddField(1, "status");
			meta.AddField(2, "deadline");
			meta.AddField(3, "docTaken");
			meta.AddField(4, "decisions");
		}

		private static void RegisterUserBiddingDecisionInfo(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.UserBiddingDecisionInfo), false);
			meta.AddField(1, "user");
			meta.AddField(2, "decision");
		}

		private static void RegisterChaotsourcingInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(ServerProjectModel.ChaotsourcingInfo), false).AddField(1, "userStatuses");
		}

		private static void RegisterChaotsourcingUserStatusInfo(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ServerProjectModel.ChaotsourcingUserStatusInfo), false);
			meta.AddField(1, "user");
			meta.AddField(2, "documentTaken");
		}

		private static void RegisterResourceInfoWithLang(this RuntimeTypeModel model)
		{
			// ResourceInfoWithLang and ResourceInfoWithLangPair are derived types of ResourceInfo
			// (tags 15 and 16 there), so their own tags start again at 1 inside the nested
			// message.
			model.Add(typeof(ResFxModel.ResourceInfoWithLang), false).AddField(1, "languageCode");
		}

		private static void RegisterResourceInfoWithLangPair(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(ResFxModel.ResourceInfoWithLangPair), false);
			meta.AddField(1, "sourceLanguageCode");
			meta.AddField(2, "targetLanguageCode");
		}

		private static void RegisterFilterConfigResourceInfo(this RuntimeTypeModel model)
		{
			// Nested under ResourceInfo tag 17. FilterConfigResourceFilterInfo below uses the same
			// two member names, but it is a separate contract with its own numbering.
			var meta = model.Add(typeof(FilterConfigModel.FilterConfigResourceInfo), false);
			meta.AddField(1, "FilterName");
			meta.AddField(2, "AdditionalProperty");
			meta.AddField(3, "FirstFilterConfigurationConverterName");
		}

		private static void RegisterProjectTemplateResourceInfo(this RuntimeTypeModel model)
		{
			// Nested under ResourceInfo tag 18; ExportPathResourceInfo below takes tag 19.
			var meta = model.Add(typeof(ProjectTemplateModel.ProjectTemplateResourceInfo), false);
			meta.AddField(1, "SourceLanguage");
			meta.AddField(2, "TargetLanguages");
		}

		private static void RegisterExportPathResourceInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof(ExportPathModel.ExportPathResourceInfo), false).AddField(1, "RuleType");
		}

		private static void RegisterResourceInfo(this RuntimeTypeModel model)
		{
			// Maps the fourteen fields declared in ResourceInfo, in their declaration order.
			// ResourceInfo.CloneTo copies the same fourteen fields, so a new field there needs
			// both a CloneTo line and a tag here. Because 15 to 19 are taken by subtypes, a new
			// tag must be 20 or above.
			var meta = model.Add(typeof(ResFxModel.ResourceInfo), false);
			meta.AddField(1, "guid");
			meta.AddField(2, "name");
			meta.AddField(3, "description");
			meta.AddField(4, "directory");
			meta.AddField(5, "fileName");
			meta.AddField(6, "isDefault");
			meta.AddField(7, "remoteInfo");
			meta.AddField(8, "isReadonly");
			meta.AddField(9, "isPublished");
			meta.AddField(10, "timeStamp");
			meta.AddField(11, "restrictedProjectId");
			meta.AddField(12, "masterResourceGuid");
			meta.AddField(13, "operationState");
			meta.AddField(14, "lastOperationResult");
			// A value typed as ResourceInfo is written with its concrete type under one of these
			// tags. A derived class not listed here is not known as a subtype to this model.
			meta.AddSubType(15, typeof(ResFxModel.ResourceInfoWithLang))
				.AddSubType(16, typeof(ResFxModel.ResourceInfoWithLangPair))
				.AddSubType(17, typeof(FilterConfigModel.FilterConfigResourceInfo))
				.AddSubType(18, typeof(ProjectTemplateModel.ProjectTemplateResourceInfo))
				.AddSubType(19, typeof(ExportPathModel.ExportPathResourceInfo));
		}

		private static void RegisterRemoteResourceInfo(this RuntimeTypeModel model)
		{
			// Carries the value of ResourceInfo.remoteInfo (tag 7). Only url is mapped, and
			// ResourceInfo.GetDescriptionString reads it through the Url property.
			model.Add(typeof(ResFxModel.RemoteResourceInfo), false).AddField(1, "url");
		}

		private static void RegisterResultInfo(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(RentaZo.Common.ResultInfo), false);
			meta.AddField(1, "ResultStatus");
			meta.AddField(2, "MainMessage");
			meta.AddField(3, "DetailedMessage");
		}

		private static void RegisterIObjectPermissionDetailsCollection(this RuntimeTypeModel model)
		{
			// Adds the type without mapping any members here. The class implements IList of
			// IObjectPermissionDetails.
			model.Add(typeof(RentaZo.Common.Security.IObjectPermissionDetailsCollection), false);
		}

		private static void RegisterBasicResourceFilterInfo(this RuntimeTypeModel model)
		{
			// Nested under ResourceFilterInfo tag 2, and numbered independently from it. Members
			// left at their defaults are still part of the contract, so their tags must stay
			// reserved.
			var meta = model.Add(typeof(ResFxModel.BasicResourceFilterInfo), false);
			meta.AddField(1, "Name");
			meta.AddField(2, "LangCode");
			meta.AddField(3, "SourceLangCode");
			meta.AddField(4, "TargetLangCode");
			meta.AddField(5, "ListLanguageIndependentResources");
			meta.AddField(6, "CurrentProjectGuid");
			meta.AddField(7, "StrictLanguageCheck");
		}

		private static void RegisterResourceFilterInfoByGuid(this RuntimeTypeModel model)
		{
			model.Add(typeof(ResFxModel.ResourceFilterInfoByGuid), false).AddField(1, "ResourceGuid");
		}

		private static void RegisterResourceFilterInfoByExactName(this RuntimeTypeModel model)
		{
			model.Add(typeof(ResFxModel.ResourceFilterInfoByExactName), false).AddField(1, "Name");
		}

		private static void RegisterResourceFilterInfoByRestrictedProjectId(this RuntimeTypeModel model)
		{
			model.Add(typeof(ResFxModel.ResourceFilterInfoByRestrictedProjectId), false).AddField(1, "RestrictedProjectGuid");
		}

		private static void RegisterFilterConfigResourceFilterInfo(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(FilterConfigModel.FilterConfigResourceFilterInfo), false);
			meta.AddField(1, "FilterName");
			meta.AddField(2, "AdditionalProperty");
		}

		private static void RegisterResourceFilterInfo(this RuntimeTypeModel model)
		{
			// No members are mapped on the base itself and subtype tags start at 2. The concrete
			// filter type decides which fields travel.
			model.Add(typeof(ResFxModel.ResourceFilterInfo), false)
				.AddSubType(2, typeof(ResFxModel.BasicResourceFilterInfo))
				.AddSubType(3, typeof(ResFxModel.ResourceFilterInfoByGuid))
				.AddSubType(4, typeof(ResFxModel.ResourceFilterInfoByExactName))
				.AddSubType(5, typeof(ResFxModel.ResourceFilterInfoByRestrictedProjectId))
				.AddSubType(6, typeof(FilterConfigModel.FilterConfigResourceFilterInfo));
		}

		private static void RegisterGuidWithTimestamp(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(RentaZo.Common.GuidWithTimestamp), false);
			meta.AddField(1, "Guid");
			meta.AddField(2, "TimeStamp");
		}

		private static void RegisterDataWithTimestamp(this RuntimeTypeModel model)
		{
			// Only the Timestamp backing field is mapped, so any other member of this type is not
			// serialized through this model.
			model.Add(typeof(RentaZo.Common.DataWithTimestamp), false).AddField(1, "<Timestamp>k__BackingField");
		}

		private static void RegisterStopwordsData(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(RentaZo.Common.LightResources.Stopwords.StopwordsData), false);
			// StopwordsData, CommandShortcutList, KeyboardShortcutData and KeyboardShortcutDataEx
			// each map their own Timestamp backing field directly as their last tag, next to their
			// lowercase data fields.
			meta.AddField(1, "dataIsOnServerSide");
			meta.AddField(2, "changeSet");
			meta.AddField(3, "<Timestamp>k__BackingField");
		}

		private static void RegisterCommandShortcutList(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(KeyboardShortcutsModel.CommandShortcutList), false);
			meta.AddField(1, "items");
			meta.AddField(2, "<Timestamp>k__BackingField");
		}

		private static void RegisterKeyboardShortcutData(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(KeyboardShortcutsModel.KeyboardShortcutData), false);
			meta.AddField(1, "items");
			meta.AddField(2, "<Timestamp>k__BackingField");
		}

		private static void RegisterKeyboardShortcutDataEx(this RuntimeTypeModel model)
		{
			var meta = model.Add(typeof(KeyboardShortcutsModel.KeyboardShortcutDataEx), false);
			// Tag 1 maps persistedShortcuts here, while KeyboardShortcutData maps items under the
			// same number. The two types are separate contracts, so data of one is not readable as
			// the other.
			meta.AddField(1, "persistedShortcuts");
			meta.AddField(2, "<Timestamp>k__BackingField");
		}
	}
}
