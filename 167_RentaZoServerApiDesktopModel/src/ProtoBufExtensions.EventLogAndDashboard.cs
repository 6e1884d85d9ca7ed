/*
 * Maps a set of project, event log, alert, dashboard, search and user replacement message types
 * onto a protobuf-net RuntimeTypeModel, tying each member, found by its exact name, to a fixed
 * field number. Every method calls model.Add with default behaviour switched off, so attributes
 * and inferred members are ignored and only the listed members are serialized. Repeated Add calls
 * for one type return that type's existing entry, so the field mappings build up on it. The
 * methods share nothing but the model passed in, and each must run before its type is serialized
 * through that model. The numbers are the wire contract: both ends must agree on them, and
 * renumbering or reusing one changes how data already sent or stored is read.
 */
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.EventLog;
using RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
        /// <summary>
        /// Maps nine members to tags 1 to 9. AddField finds each member by the string given, so
        /// renaming a member of FragAssSettings without updating the string makes registration fail
        /// instead of quietly dropping the field.
        /// </summary>
        private static void Register_RentaZoTranslationEnvironmentProjectTemplate_FragAssSettings(this RuntimeTypeModel model)
        {
            // With false as the second argument the model infers nothing, so tag 1 exists only
            // because of this AddField, and a member left out of this method is not serialized at
            // all.
            model.Add(typeof(FragAssSettings), false)
                .AddField(1, "IncludeTB");

            model.Add(typeof(FragAssSettings), false)
                .AddField(2, "IncludeAT");

            model.Add(typeof(FragAssSettings), false)
                .AddField(3, "IncludeNum");

            model.Add(typeof(FragAssSettings), false)
                .AddField(4, "IncludeNT");

            model.Add(typeof(FragAssSettings), false)
                .AddField(5, "IncludeFrag");

            model.Add(typeof(FragAssSettings), false)
                .AddField(6, "CoverageType");

            model.Add(typeof(FragAssSettings), false)
                .AddField(7, "MinCoverage");

            model.Add(typeof(FragAssSettings), false)
                .AddField(8, "ExcludeSource");

            model.Add(typeof(FragAssSettings), false)
                .AddField(9, "ChangeCase");
        }

        /// <summary>
        /// Tags 1 to 7. The order of the calls has no effect on the wire; the number passed to each
        /// AddField decides the tag.
        /// </summary>
        private static void RegisterPutUpForFirstAcceptSettingsForRole(this RuntimeTypeModel model)
        {
            model.Add(typeof(PutUpForFirstAcceptSettingsForRole), false)
                .AddField(1, "RoleId");

            // The string is matched exactly as spelled, so ChangeAssingment has to stay in step
            // with the spelling of the member on the type.
            model.Add(typeof(PutUpForFirstAcceptSettingsForRole), false)
                .AddField(2, "ChangeAssingment");

            model.Add(typeof(PutUpForFirstAcceptSettingsForRole), false)
                .AddField(3, "RespondInType");

            model.Add(typeof(PutUpForFirstAcceptSettingsForRole), false)
                .AddField(4, "RespondIn");

            model.Add(typeof(PutUpForFirstAcceptSettingsForRole), false)
                .AddField(5, "DeadlineType");

            model.Add(typeof(PutUpForFirstAcceptSettingsForRole), false)
                .AddField(6, "Deadline");

            model.Add(typeof(PutUpForFirstAcceptSettingsForRole), false)
                .AddField(7, "Users");
        }

        /// <summary>
        /// This type uses every tag from 1 to 15. These all fit in a one-byte key: tag 15 with wire
        /// type 2 gives 15 × 8 + 2 = 122, below 128. Any member added later takes tag 16 or higher
        /// and costs a two-byte key.
        /// </summary>
        private static void RegisterSendToAOSettingsForLanguagePair(this RuntimeTypeModel model)
        {
            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(1, "SourceLanguage");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(2, "TargetLanguage");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(3, "IsEnabled");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(4, "SendEditedSegments");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(5, "SendNotStartedOrFragAssSegments");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(6, "SendPreTranslatedSegments");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(7, "PreTransMatchRate");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(8, "DomainCombinationCode");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(9, "DomainCombinationName");

            // ProjectId sits at tag 10, between the domain and timeout settings. Wire position
            // follows the number, not the meaning, so moving it would break readers that still
            // expect tag 10.
            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(10, "ProjectId");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(11, "JobTimeout");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(12, "CreateBeforeSnapshot");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(13, "BeforeSnapshotComment");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(14, "CreateAfterSnapshot");

            model.Add(typeof(SendToAOSettingsForLanguagePair), false)
                .AddField(15, "AfterSnapshotComment");
        }

        /// <summary>
        /// Maps eight report settings. UsersToInclude and Users are separate tags, 2 and 3, and
        /// each is read back only into the member with that exact name.
        /// </summary>
        private static void RegisterReviewerChangeReportCreationSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(1, "Grouping");

            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(2, "UsersToInclude");

            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(3, "Users");

            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(4, "CharWeightOfTag");

            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(5, "WordWeightOfTag");

            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(6, "IncludeDocsWithoutChange");

            // CreateSeperateForEachDoc is matched exactly as written here, so the string must keep
            // whatever spelling the member on the type has.
            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(7, "CreateSeperateForEachDoc");

            model.Add(typeof(ReviewerChangeReportCreationSettings), false)
                .AddField(8, "TargetLanguageCode");
        }

        /// <summary>
        /// Only fixes the encoding of the five CSV settings as tags 1 to 5. Nothing here reads or
        /// applies them.
        /// </summary>
        private static void RegisterAutomatedCSVExportConfiguration(this RuntimeTypeModel model)
        {
            model.Add(typeof(AutomatedCSVExportConfiguration), false)
                .AddField(1, "EncodingCodePage");

            model.Add(typeof(AutomatedCSVExportConfiguration), false)
                .AddField(2, "Delimiter");

            model.Add(typeof(AutomatedCSVExportConfiguration), false)
                .AddField(3, "WriteHeader");

            model.Add(typeof(AutomatedCSVExportConfiguration), false)
                .AddField(4, "ExportPrefixWildcards");

            model.Add(typeof(AutomatedCSVExportConfiguration), false)
                .AddField(5, "SkippedFieldNames");
        }

        /// <summary>
        /// Two members. ServerProjectGuid is tag 1, as it also is in TurnOffAutomationParams below.
        /// Tags belong to each type separately, so the shared number does not link the two types.
        /// </summary>
        private static void RegisterTurnOffAutopilotParams(this RuntimeTypeModel model)
        {
            model.Add(typeof(TurnOffAutopilotParams), false)
                .AddField(1, "ServerProjectGuid");

            model.Add(typeof(TurnOffAutopilotParams), false)
                .AddField(2, "TurnOffAutomation");
        }

        /// <summary>
        /// A single member. A message of this type with no ServerProjectGuid set leaves nothing of
        /// that member on the wire.
        /// </summary>
        private static void RegisterTurnOffAutomationParams(this RuntimeTypeModel model)
        {
            model.Add(typeof(TurnOffAutomationParams), false)
                .AddField(1, "ServerProjectGuid");
        }

        /// <summary>
        /// DocumentGuids and TargetLanguageCodes are tags 1 and 2. Each is serialized as its own
        /// member type dictates, so a list member is written as a repeated field under its tag.
        /// </summary>
        private static void RegisterCreateImageLocalizationPackRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(CreateImageLocalizationPackRequest), false)
                .AddField(1, "DocumentGuids");

            model.Add(typeof(CreateImageLocalizationPackRequest), false)
                .AddField(2, "TargetLanguageCodes");
        }

        /// <summary>
        /// One member, PackageFileGuid, at tag 1.
        /// </summary>
        private static void RegisterImportImageLocalizationPackRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(ImportImageLocalizationPackRequest), false)
                .AddField(1, "PackageFileGuid");
        }

        /// <summary>
        /// Maps nine members. DocumentGuids reuses tag 1 here as in
        /// CreateImageLocalizationPackRequest, which is allowed because numbering restarts for each
        /// type.
        /// </summary>
        private static void RegisterLockUnlockSegmentsRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(1, "DocumentGuids");

            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(2, "LockSegments");

            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(3, "ConditionalLock");

            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(4, "LockUnlockConfirmed");

            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(5, "LockUnlockProofread");

            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(6, "LockUnlockReviewer1Confirmed");

            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(7, "LockUnlockPreTranslated");

            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(8, "LockUnlockDifferentLanguage");

            // DifferentLanguageMinSegmentLength takes tag 9, the last number in use for this type.
            // A new member needs an unused number, 10 or above.
            model.Add(typeof(LockUnlockSegmentsRequest), false)
                .AddField(9, "DifferentLanguageMinSegmentLength");
        }

        /// <summary>
        /// Four filter members. The StartDate and EndDate tags carry whatever values the members
        /// hold, with no range check in this registration.
        /// </summary>
        private static void RegisterEventLogEntryFilter(this RuntimeTypeModel model)
        {
            model.Add(typeof(EventLogEntryFilter), false)
                .AddField(1, "ProjectGuid");

            model.Add(typeof(EventLogEntryFilter), false)
                .AddField(2, "ListDismissedEntries");

            model.Add(typeof(EventLogEntryFilter), false)
                .AddField(3, "StartDate");

            model.Add(typeof(EventLogEntryFilter), false)
                .AddField(4, "EndDate");
        }

        /// <summary>
        /// The member at tag 1 is written using whatever mapping its own type has in the model, so
        /// the members it carries depend on that type's registration, not on this method.
        /// </summary>
        private static void RegisterGetProjectEventLogRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetProjectEventLogRequest), false)
                .AddField(1, "Filter");

            model.Add(typeof(GetProjectEventLogRequest), false)
                .AddField(2, "SupportInMemoryResult");
        }

        /// <summary>
        /// Registers a single Filter member at tag 1. As with the event log request, the filter's
        /// own members follow its type's registration.
        /// </summary>
        private static void RegisterGetAlertsRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetAlertsRequest), false)
                .AddField(1, "Filter");
        }

        /// <summary>
        /// Two members: ProjectGuid at tag 1 and ForRecentProjectsOnly at tag 2.
        /// </summary>
        private static void RegisterAlertFilter(this RuntimeTypeModel model)
        {
            model.Add(typeof(AlertFilter), false)
                .AddField(1, "ProjectGuid");

            model.Add(typeof(AlertFilter), false)
                .AddField(2, "ForRecentProjectsOnly");
        }

        /// <summary>
        /// ProjectGuid and EventIds are tags 1 and 2.
        /// </summary>
        private static void RegisterDismissEventLogEntryRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(DismissEventLogEntryRequest), false)
                .AddField(1, "ProjectGuid");

            model.Add(typeof(DismissEventLogEntryRequest), false)
                .AddField(2, "EventIds");
        }

        /// <summary>
        /// One member, AlertGuids, at tag 1.
        /// </summary>
        private static void RegisterDismissAlertRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(DismissAlertRequest), false)
                .AddField(1, "AlertGuids");
        }

        /// <summary>
        /// These strings name the fields that back the FilterConfigName and ConfigType
        /// auto-properties, so values are read into the fields directly, bypassing the setters. If
        /// either property is rewritten with an explicit field, the name changes and this lookup
        /// stops matching.
        /// </summary>
        private static void RegisterDocumentDetails(this RuntimeTypeModel model)
        {
            model.Add(typeof(DocumentDetails), false)
                .AddField(1, "<FilterConfigName>k__BackingField");

            model.Add(typeof(DocumentDetails), false)
                .AddField(2, "<ConfigType>k__BackingField");
        }

        /// <summary>
        /// Configs is the only member mapped on this type itself. Its place under
        /// ResponseWithJobOrData is set up in the next method.
        /// </summary>
        private static void RegisterGetDocumentConfigResponse(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetDocumentConfigResponse), false)
                .AddField(1, "Configs");
        }

        /// <summary>
        /// JobID is tag 1 on the base type. Tag 2 is taken by the subtype below, so the two numbers
        /// must stay distinct.
        /// </summary>
        private static void RegisterResponseWithJobOrData(this RuntimeTypeModel model)
        {
            model.Add(typeof(ResponseWithJobOrData), false)
                .AddField(1, "JobID");

            // AddSubType requires GetDocumentConfigResponse to derive from ResponseWithJobOrData.
            // When data read as ResponseWithJobOrData carries tag 2, the object built is a
            // GetDocumentConfigResponse, and its own members are nested inside that tag.
            model.Add(typeof(ResponseWithJobOrData), false)
                .AddSubType(2, typeof(GetDocumentConfigResponse));
        }

        /// <summary>
        /// Maps seven members for reimport. FilterConfigResouceGuid must match the member's
        /// spelling exactly for the lookup to succeed.
        /// </summary>
        private static void RegisterDocumentConfigForReimport(this RuntimeTypeModel model)
        {
            model.Add(typeof(DocumentConfigForReimport), false)
                .AddField(1, "DocumentGuid");

            model.Add(typeof(DocumentConfigForReimport), false)
                .AddField(2, "HasImportMetadata");

            model.Add(typeof(DocumentConfigForReimport), false)
                .AddField(3, "ConfigName");

            model.Add(typeof(DocumentConfigForReimport), false)
                .AddField(4, "ConfigType");

            model.Add(typeof(DocumentConfigForReimport), false)
                .AddField(5, "FilterConfigResouceGuid");

            model.Add(typeof(DocumentConfigForReimport), false)
                .AddField(6, "FilterName");

            model.Add(typeof(DocumentConfigForReimport), false)
                .AddField(7, "DocConverterConfig");
        }

        /// <summary>
        /// One member, ProjectGuid, at tag 1.
        /// </summary>
        private static void RegisterGetProjectDetailedInfoForDashboardRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(GetProjectDetailedInfoForDashboardRequest), false)
                .AddField(1, "ProjectGuid");
        }

        /// <summary>
        /// Three members at tags 1 to 3. Each nested member is encoded through its own type's
        /// mapping in the model.
        /// </summary>
        private static void RegisterDashboardProjectDetailedInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(DashboardProjectDetailedInfo), false)
                .AddField(1, "GeneralInfo");

            model.Add(typeof(DashboardProjectDetailedInfo), false)
                .AddField(2, "ProgressInfo");

            model.Add(typeof(DashboardProjectDetailedInfo), false)
                .AddField(3, "ProjectUsers");
        }

        /// <summary>
        /// Maps thirteen members. Tags 1 to 13 all fit in a one-byte key, so every member here
        /// keeps the smallest key size.
        /// </summary>
        private static void RegisterDashboardProjectGeneralInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(1, "ProjectGuid");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(2, "ProjectName");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(3, "Created");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(4, "Creator");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(5, "Launched");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(6, "Deadline");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(7, "PackageProject");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(8, "ParentTemplateName");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(9, "WorkflowPhaseDetails");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(10, "ProjectDocumentCount");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(11, "SourceLangCode");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(12, "TargetLangCodes");

            model.Add(typeof(DashboardProjectGeneralInfo), false)
                .AddField(13, "ProjectProgress");
        }

        private static void RegisterDashboardProjectProgressInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(DashboardProjectProgressInfo), false)
                .AddField(1, "LanguageProgresses");
        }

        /// <summary>
        /// Makes the type known to the model without mapping any numbered members for it.
        /// </summary>
        private static void RegisterDashboardProjectUserInfoCollection(this RuntimeTypeModel model)
        {
            model.Add(typeof(DashboardProjectUserInfoCollection), false);
        }

        /// <summary>
        /// userGuid and userName start lowercase and are matched as written, so they target members
        /// spelled that way, while Delivered and WorkStarted use capitalised names.
        /// </summary>
        private static void Register_RentaZoNetworkingCommonServerProject_UserHeaderInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(UserHeaderInfo), false)
                .AddField(1, "userGuid");

            model.Add(typeof(UserHeaderInfo), false)
                .AddField(2, "userName");

            model.Add(typeof(UserHeaderInfo), false)
                .AddField(3, "Delivered");

            model.Add(typeof(UserHeaderInfo), false)
                .AddField(4, "WorkStarted");
        }

        /// <summary>
        /// Registers the type with no member mappings of its own, the same way as the other
        /// collection types here.
        /// </summary>
        private static void RegisterWorkflowPhaseDetailedInfoCollection(this RuntimeTypeModel model)
        {
            model.Add(typeof(WorkflowPhaseDetailedInfoCollection), false);
        }

        /// <summary>
        /// Twenty-two counters. Most come in groups of segments, words and chars for one state,
        /// such as tags 2 to 4 for Confirmed.
        /// </summary>
        private static void RegisterSegmentCounts(this RuntimeTypeModel model)
        {
            // Tag 1 names the field behind the Dirty auto-property, so that flag travels with the
            // counts. Changing the property to one with an explicit field changes the name this
            // string must match.
            model.Add(typeof(SegmentCounts), false)
                .AddField(1, "<Dirty>k__BackingField");

            model.Add(typeof(SegmentCounts), false)
                .AddField(2, "segmentsConfirmed");

            model.Add(typeof(SegmentCounts), false)
                .AddField(3, "wordsConfirmed");

            model.Add(typeof(SegmentCounts), false)
                .AddField(4, "charsConfirmed");

            model.Add(typeof(SegmentCounts), false)
                .AddField(5, "segmentsProofread");

            model.Add(typeof(SegmentCounts), false)
                .AddField(6, "wordsProofread");

            model.Add(typeof(SegmentCounts), false)
                .AddField(7, "charsProofread");

            model.Add(typeof(SegmentCounts), false)
                .AddField(8, "segmentsReviewer1Confirmed");

            model.Add(typeof(SegmentCounts), false)
                .AddField(9, "wordsReviewer1Confirmed");

            model.Add(typeof(SegmentCounts), false)
                .AddField(10, "charsReviewer1Confirmed");

            // Tags 11 to 13 hold the totals over all segments, kept separate from the per-state
            // counts above.
            model.Add(typeof(SegmentCounts), false)
                .AddField(11, "segmentsAll");

            model.Add(typeof(SegmentCounts), false)
                .AddField(12, "wordsAll");

            model.Add(typeof(SegmentCounts), false)
                .AddField(13, "charsAll");

            // Tags 14 to 19 map only a segment count for each state, with no word or char
            // counterpart registered for them.
            model.Add(typeof(SegmentCounts), false)
                .AddField(14, "segmentsEmpty");

            model.Add(typeof(SegmentCounts), false)
                .AddField(15, "segmentsPreTranslated");

            // Tag 16 is the first in this type whose key needs two bytes: 16 × 8 = 128 already
            // needs a second varint byte. This applies through tag 22.
            model.Add(typeof(SegmentCounts), false)
                .AddField(16, "segmentsFragmentAssembled");

            model.Add(typeof(SegmentCounts), false)
                .AddField(17, "segmentsMTTranslated");

            model.Add(typeof(SegmentCounts), false)
                .AddField(18, "segmentsEdited");

            model.Add(typeof(SegmentCounts), false)
                .AddField(19, "segmentsRejected");

            // Tags 20 to 22 repeat the segments, words and chars pattern for locked segments.
            model.Add(typeof(SegmentCounts), false)
                .AddField(20, "segmentsLocked");

            model.Add(typeof(SegmentCounts), false)
                .AddField(21, "wordsLocked");

            model.Add(typeof(SegmentCounts), false)
                .AddField(22, "charsLocked");
        }

        /// <summary>
        /// Registered with no member mappings, so this call only adds the type to the model.
        /// </summary>
        private static void RegisterLanguageProgressInfoCollection(this RuntimeTypeModel model)
        {
            model.Add(typeof(LanguageProgressInfoCollection), false);
        }

        /// <summary>
        /// ProjectGuid, Deadline and Items at tags 1 to 3. Items is encoded through its own type's
        /// mapping in the model.
        /// </summary>
        private static void RegisterBatchChangeDeadlineRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(BatchChangeDeadlineRequest), false)
                .AddField(1, "ProjectGuid");

            model.Add(typeof(BatchChangeDeadlineRequest), false)
                .AddField(2, "Deadline");

            model.Add(typeof(BatchChangeDeadlineRequest), false)
                .AddField(3, "Items");
        }

        /// <summary>
        /// Four members. DocumentOrDivisionGuid at tag 1 holds a single value, whichever kind of
        /// entry it names.
        /// </summary>
        private static void RegisterBatchChangeDeadlineRequestItem(this RuntimeTypeModel model)
        {
            model.Add(typeof(BatchChangeDeadlineRequestItem), false)
                .AddField(1, "DocumentOrDivisionGuid");

            model.Add(typeof(BatchChangeDeadlineRequestItem), false)
                .AddField(2, "DocumentName");

            model.Add(typeof(BatchChangeDeadlineRequestItem), false)
                .AddField(3, "LanguageCode");

            model.Add(typeof(BatchChangeDeadlineRequestItem), false)
                .AddField(4, "RoleId");
        }

        /// <summary>
        /// The full namespace fixes exactly which UserInfo is registered, whatever the using
        /// directives at the top bring into scope.
        /// </summary>
        private static void Register_RentaZoNetworkingCommonServerProjectReplaceUser_UserInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo), false)
                .AddField(1, "Sid");

            model.Add(typeof(RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo), false)
                .AddField(2, "UserName");

            model.Add(typeof(RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo), false)
                .AddField(3, "FullName");

            model.Add(typeof(RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo), false)
                .AddField(4, "LanguagePairs");

            model.Add(typeof(RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo), false)
                .AddField(5, "OriginType");

            // IsServer2ServerConnectionUser is tag 6, the highest number in use for this type.
            model.Add(typeof(RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo), false)
                .AddField(6, "IsServer2ServerConnectionUser");
        }

        /// <summary>
        /// CurrentUser and ReplaceWith are separate tags, 1 and 2, so the two users cannot be
        /// swapped by reordering the calls. Only the numbers decide which member is which.
        /// </summary>
        private static void RegisterReplaceUserParams(this RuntimeTypeModel model)
        {
            model.Add(typeof(ReplaceUserParams), false)
                .AddField(1, "CurrentUser");

            model.Add(typeof(ReplaceUserParams), false)
                .AddField(2, "ReplaceWith");

            model.Add(typeof(ReplaceUserParams), false)
                .AddField(3, "Projects");
        }

        /// <summary>
        /// Two members: ProjectGuid at tag 1 and Role at tag 2.
        /// </summary>
        private static void RegisterProjectAndRole(this RuntimeTypeModel model)
        {
            model.Add(typeof(ProjectAndRole), false)
                .AddField(1, "ProjectGuid");

            model.Add(typeof(ProjectAndRole), false)
                .AddField(2, "Role");
        }

        /// <summary>
        /// Maps nine search options at tags 1 to 9. ShortDatePattern is carried as whatever value
        /// the member holds; nothing here checks or applies it.
        /// </summary>
        private static void RegisterListProjectsWithSearchRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(1, "SearchExpression");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(2, "ProjectFilter");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(3, "Languages");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(4, "OverrideTimeout");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(5, "ProgressBasedOn");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(6, "ListOnlyArchivedProjects");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(7, "ListOnlyInQuotingProjects");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(8, "UseWeightedCounts");

            model.Add(typeof(ListProjectsWithSearchRequest), false)
                .AddField(9, "ShortDatePattern");
        }

        /// <summary>
        /// Five result members at tags 1 to 5. ElapsedTime at tag 5 is the last number in use, so a
        /// new member needs tag 6 or higher.
        /// </summary>
        private static void RegisterProjectSearchResult(this RuntimeTypeModel model)
        {
            model.Add(typeof(ProjectSearchResult), false)
                .AddField(1, "ServerProjectInfos");

            model.Add(typeof(ProjectSearchResult), false)
                .AddField(2, "AbortTimeout");

            model.Add(typeof(ProjectSearchResult), false)
                .AddField(3, "IsAdminUser");

            model.Add(typeof(ProjectSearchResult), false)
                .AddField(4, "ProjectCountInWhichUserIsPM");

            model.Add(typeof(ProjectSearchResult), false)
                .AddField(5, "ElapsedTime");
        }
    }
}
