/*
 * Hand-builds part of a protobuf-net RuntimeTypeModel for project data, document assignment,
 * pretranslation, statistics and report types. Each private extension method receives the shared
 * model, fetches or creates the registration for one type with default behaviour switched off, and
 * binds member names to fixed wire tags. Only the members listed here are serialized for these
 * types, and the tag numbers are the contract both ends of a message must agree on. The methods
 * share no state beyond the model passed to them, and the registrations have to be in place before
 * the model first serializes one of these types.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AIQE;
using RentaZo.TranslationEnvironment.Common.MT;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory.Common;
using ProtoBuf.Meta;
using FragAssSettings = RentaZo.TranslationEnvironment.Common.FragAssSettings; // 183 has a ProjectTemplate.FragAssSettings too; PretranslateOptions (062) sends 074's

namespace RentaZo.Server.Api.Desktop.Model
{
  public static partial class ProtoBufExtensions
  {
        #region serialize as DocumentAssignmentInfo
    /// <summary>
    /// Passing false to Add stops protobuf-net from reading attributes or inferring members, so
    /// each serialized member must be named explicitly. When the type is already known, Add returns
    /// the existing registration, which is why every line can call it again and still extend the
    /// same entry.
    /// </summary>
    private static void RegisterDocumentAssignmentInfo(
      this RuntimeTypeModel model)
    {
      // AddField looks the member up by its string name at run time and throws if the name does
      // not match. Renaming roleId or any other listed member therefore still compiles but breaks
      // registration. Tag 1 is what travels on the wire, so it must not change once data has been
      // exchanged.
      model.Add(typeof (DocumentAssignmentInfo), false).AddField(1, "roleId");
      model.Add(typeof (DocumentAssignmentInfo), false).AddField(2, "deadline");
      model.Add(typeof (DocumentAssignmentInfo), false).AddField(3, "icrConfigId");
      // Declares five derived assignment types under tags 4 to 8, in the same number space as
      // fields 1 to 3. A new field or subtype needs an unused number, here 9 or higher. On read,
      // the subtype tag decides which concrete class is created. AddSubType returns the base
      // registration, so the calls can be chained.
      model.Add(typeof (DocumentAssignmentInfo), false).AddSubType(4, typeof (BiddingDocumentAssignmentDetailsInfo)).AddSubType(5, typeof (ChaotsourcingDocumentAssignmentDetailsInfo)).AddSubType(6, typeof (NoUserAssignmentInfo)).AddSubType(7, typeof (SingleUserRoleAssignmentDetailsInfo)).AddSubType(8, typeof (SubvendorAssignmentDetailsInfo));
    }
        #endregion

      #region serialize as BiddingUser
    /// <summary>
    /// Only the two members listed are carried. Any other member of BiddingUser comes back at its
    /// default value after a round trip, because default behaviour is off and nothing else is
    /// registered.
    /// </summary>
    private static void RegisterBiddingUser(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (BiddingUser), false).AddField(1, "userGuid");
      model.Add(typeof (BiddingUser), false).AddField(2, "status");
    }
        #endregion

      #region serialize as GroupHeaderInfo
    private static void RegisterGroupHeaderInfo(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (GroupHeaderInfo), false).AddField(1, "groupGuid");
      model.Add(typeof (GroupHeaderInfo), false).AddField(2, "groupName");
      // Delivered is capitalised unlike the two names above. The string must match the member's
      // exact spelling and casing, or the lookup fails.
      model.Add(typeof (GroupHeaderInfo), false).AddField(3, "Delivered");
    }
        #endregion

      #region serialize as ServerProjectDataForManagement2
    /// <summary>
    /// Tags run from 1 to 24 without gaps. A new member should take 25. When a member is removed,
    /// its number should stay unused so that older payloads do not decode into a different member.
    /// </summary>
    private static void RegisterServerProjectDataForManagement2(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(1, "ServerProjectInfo");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(2, "ContentSourceConnectionInfo");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(3, "Users");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(4, "Documents");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(5, "HasDeletedDocuments");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(6, "TMs");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(7, "TBs");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(8, "RDs");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(9, "Muses");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(10, "Resources");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(11, "TMMetaDefaultValues");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(12, "NotificationSettings");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(13, "PackageHubSettings");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(14, "MasterProjectInfo");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(15, "AutoAssignInfo");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(16, "TimeZoneInfo");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(17, "AutomationInfo");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(18, "WebServiceCallbackSettings");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(19, "ProjectWeightConfig");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(20, "ChangeTrackingSettings");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(21, "PreTransResourceFilter");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(22, "PreTransSelectedMTPlugins");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(23, "PreTransSelectedAIQEProviders");
      model.Add(typeof (ServerProjectDataForManagement2), false).AddField(24, "PackageDetails");
    }
        #endregion

      #region serialize as ServerProjectTranslationDocInfoCollection2
    private static void RegisterServerProjectTranslationDocInfoCollection2(
      this RuntimeTypeModel model)
    {
      // Only the type itself is made known to the model here; no member of it is given a tag in
      // this method.
      model.Add(typeof (ServerProjectTranslationDocInfoCollection2), false);
    }
        #endregion

      #region serialize as ListDeletedTranslationDocumentsRequest
    private static void RegisterListDeletedTranslationDocumentsRequest(
      this RuntimeTypeModel model)
    {
      // A single member is serialized, under tag 1.
      model.Add(typeof (ListDeletedTranslationDocumentsRequest), false).AddField(1, "ServerProjectGuid");
    }
        #endregion

      #region serialize as LQAServerStatisticsOptions
    private static void RegisterLQAServerStatisticsOptions(
      this RuntimeTypeModel model)
    {
      // These lower-case names are looked up exactly as written, the same way as the properties
      // elsewhere. A field and a property are both valid targets for AddField.
      model.Add(typeof (LQAServerStatisticsOptions), false).AddField(1, "comma");
      model.Add(typeof (LQAServerStatisticsOptions), false).AddField(2, "format");
      model.Add(typeof (LQAServerStatisticsOptions), false).AddField(3, "resultsPerDocument");
      model.Add(typeof (LQAServerStatisticsOptions), false).AddField(4, "workOnView");
      model.Add(typeof (LQAServerStatisticsOptions), false).AddField(5, "actualGroupingSelection");
    }
        #endregion

      #region serialize as LQAServerExportRejectedSegmentsOptions
    private static void RegisterLQAServerExportRejectedSegmentsOptions(
      this RuntimeTypeModel model)
    {
      // Names the hidden field behind the auto-property ActualExportMode, so the value is written
      // and restored directly without running the property's accessors. Giving that property an
      // explicit body or its own field changes the hidden name and breaks this lookup.
      model.Add(typeof (LQAServerExportRejectedSegmentsOptions), false).AddField(1, "<ActualExportMode>k__BackingField");
      model.Add(typeof (LQAServerExportRejectedSegmentsOptions), false).AddField(2, "<ActualExportFormat>k__BackingField");
      // SerializeResult is bound by its plain name, alongside the two hidden-field names above.
      model.Add(typeof (LQAServerExportRejectedSegmentsOptions), false).AddField(3, "SerializeResult");
    }
        #endregion

      #region serialize as StatisticsOptions
    /// <summary>
    /// StatisticsOptions uses tags 1 to 18 in order. Appending a member means taking 19, while
    /// existing numbers stay fixed so payloads from either side keep decoding into the same
    /// members.
    /// </summary>
    private static void RegisterStatisticsOptions(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (StatisticsOptions), false).AddField(1, "ShowResultsPerFile");
      model.Add(typeof (StatisticsOptions), false).AddField(2, "Analysis_ProjectTMs");
      model.Add(typeof (StatisticsOptions), false).AddField(3, "Analysis_DetailsByTM");
      model.Add(typeof (StatisticsOptions), false).AddField(4, "Analysis_Homogenity");
      model.Add(typeof (StatisticsOptions), false).AddField(5, "Analysis_ShowWeightedCounts");
      model.Add(typeof (StatisticsOptions), false).AddField(6, "IncludeLockedRows");
      model.Add(typeof (StatisticsOptions), false).AddField(7, "ShowCounts");
      model.Add(typeof (StatisticsOptions), false).AddField(8, "ShowCounts_IncludeTargetCount");
      model.Add(typeof (StatisticsOptions), false).AddField(9, "ShowCounts_StatusReport");
      model.Add(typeof (StatisticsOptions), false).AddField(10, "ShowCounts_IncludeWhitespacesInCharCount");
      model.Add(typeof (StatisticsOptions), false).AddField(11, "Algorithm");
      model.Add(typeof (StatisticsOptions), false).AddField(12, "TagWordWeight");
      model.Add(typeof (StatisticsOptions), false).AddField(13, "TagCharWeight");
      model.Add(typeof (StatisticsOptions), false).AddField(14, "CalculatePerUserProgress");
      model.Add(typeof (StatisticsOptions), false).AddField(15, "CalculatePostTranslation");
      model.Add(typeof (StatisticsOptions), false).AddField(16, "CreateDiagnostics");
      model.Add(typeof (StatisticsOptions), false).AddField(17, "DisableCrossFileRepetition");
      model.Add(typeof (StatisticsOptions), false).AddField(18, "RepetitionPreferenceOver100");
    }
        #endregion

      #region serialize as ProjectDocumentScope
    private static void RegisterProjectDocumentScope(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (ProjectDocumentScope), false).AddField(1, "ProjectGuid");
      model.Add(typeof (ProjectDocumentScope), false).AddField(2, "DocumentGuids");
      model.Add(typeof (ProjectDocumentScope), false).AddField(3, "TargetLangs");
    }
        #endregion

      #region serialize as PretranslateOptions
    /// <summary>
    /// PretranslateOptions has 31 tagged members. Members whose values are objects are written as
    /// embedded messages using their own registrations in the model, not flattened into this
    /// message.
    /// </summary>
    private static void RegisterPretranslateOptions(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (PretranslateOptions), false).AddField(1, "Acceptance");
      model.Add(typeof (PretranslateOptions), false).AddField(2, "OnlyUnambiguousMatches");
      // FragmentAssemblySettings is an object-valued member. Its contents are encoded through the
      // FragAssSettings registration below only if the member's declared type is the class the
      // alias resolves to.
      model.Add(typeof (PretranslateOptions), false).AddField(3, "FragmentAssemblySettings");
      model.Add(typeof (PretranslateOptions), false).AddField(4, "NumberRecognizerSettings");
      model.Add(typeof (PretranslateOptions), false).AddField(5, "SourceDefaultNumberSettings");
      model.Add(typeof (PretranslateOptions), false).AddField(6, "AutoSplitJoin");
      model.Add(typeof (PretranslateOptions), false).AddField(7, "MaxNumberOfSegmentsToJoin");
      model.Add(typeof (PretranslateOptions), false).AddField(8, "MinMatchImprovement");
      model.Add(typeof (PretranslateOptions), false).AddField(9, "MinSegmentLength");
      model.Add(typeof (PretranslateOptions), false).AddField(10, "PerformStatistics");
      model.Add(typeof (PretranslateOptions), false).AddField(11, "UseMT");
      model.Add(typeof (PretranslateOptions), false).AddField(12, "UseAIQE");
      model.Add(typeof (PretranslateOptions), false).AddField(13, "GoodMatchRate");
      model.Add(typeof (PretranslateOptions), false).AddField(14, "MatchThreshold");
      model.Add(typeof (PretranslateOptions), false).AddField(15, "CreateSnapShotBeforePretranslate");
      model.Add(typeof (PretranslateOptions), false).AddField(16, "NoteToSnapShotBeforePretranslate");
      model.Add(typeof (PretranslateOptions), false).AddField(17, "CreateSnapShotAfterPretranslate");
      model.Add(typeof (PretranslateOptions), false).AddField(18, "NoteToSnapShotAfterPretranslate");
      model.Add(typeof (PretranslateOptions), false).AddField(19, "ConfirmLockPretranslated");
      model.Add(typeof (PretranslateOptions), false).AddField(20, "ConfirmLockUnambiguousMatchesOnly");
      model.Add(typeof (PretranslateOptions), false).AddField(21, "LockPretranslated");
      // The value here is encoded with the tags set up in
      // RegisterMTInsertedMatchConfirmLockOptions further down.
      model.Add(typeof (PretranslateOptions), false).AddField(22, "MTInsertedMatchConfirmLockOptions");
      model.Add(typeof (PretranslateOptions), false).AddField(23, "FinalTranslationState");
      model.Add(typeof (PretranslateOptions), false).AddField(24, "FinalTranslationStateConfirmedReviewer1");
      // ProjectTMSettings and TMSettingsForTMs sit next to the corpus settings at 27 and 28, and
      // each keeps its own tag.
      model.Add(typeof (PretranslateOptions), false).AddField(25, "ProjectTMSettings");
      model.Add(typeof (PretranslateOptions), false).AddField(26, "TMSettingsForTMs");
      model.Add(typeof (PretranslateOptions), false).AddField(27, "ProjectCorpusSettings");
      model.Add(typeof (PretranslateOptions), false).AddField(28, "CorpusSettings");
      model.Add(typeof (PretranslateOptions), false).AddField(29, "SelectedMTPlugins");
      model.Add(typeof (PretranslateOptions), false).AddField(30, "SelectedAIQEProviders");
      model.Add(typeof (PretranslateOptions), false).AddField(31, "ResourceFilter");
    }
        #endregion

      #region serialize as FragAssSettings
    /// <summary>
    /// The long, namespace-qualified method name keeps this registration apart from any for the
    /// other FragAssSettings type. The alias at the top decides which class typeof resolves to
    /// here, so changing that alias silently moves these nine tags onto a different type.
    /// </summary>
    private static void Register_RentaZoTranslationEnvironmentCommon_FragAssSettings(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (FragAssSettings), false).AddField(1, "IncludeTB");
      model.Add(typeof (FragAssSettings), false).AddField(2, "IncludeAT");
      model.Add(typeof (FragAssSettings), false).AddField(3, "IncludeNum");
      model.Add(typeof (FragAssSettings), false).AddField(4, "IncludeNT");
      model.Add(typeof (FragAssSettings), false).AddField(5, "IncludeFrag");
      model.Add(typeof (FragAssSettings), false).AddField(6, "CoverageType");
      model.Add(typeof (FragAssSettings), false).AddField(7, "MinCoverage");
      model.Add(typeof (FragAssSettings), false).AddField(8, "ExcludeSource");
      model.Add(typeof (FragAssSettings), false).AddField(9, "ChangeCase");
    }
        #endregion

      #region serialize as MTInsertedMatchConfirmLockOptions
    private static void RegisterMTInsertedMatchConfirmLockOptions(
      this RuntimeTypeModel model)
    {
      // Every member of this type is bound through the hidden fields of its auto-properties, so
      // all four depend on those properties staying auto-implemented.
      model.Add(typeof (MTInsertedMatchConfirmLockOptions), false).AddField(1, "<IsMTScoreAvailable>k__BackingField");
      model.Add(typeof (MTInsertedMatchConfirmLockOptions), false).AddField(2, "<MTScore>k__BackingField");
      model.Add(typeof (MTInsertedMatchConfirmLockOptions), false).AddField(3, "<FinalState>k__BackingField");
      model.Add(typeof (MTInsertedMatchConfirmLockOptions), false).AddField(4, "<LockPretranslated>k__BackingField");
    }
        #endregion

      #region serialize as TMSettings
    /// <summary>
    /// TMSettings mixes plain fields, underscore-prefixed fields and a hidden auto-property field,
    /// all matched by exact name.
    /// </summary>
    private static void RegisterTMSettings(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (TMSettings), false).AddField(1, "goodMatchThreshold");
      model.Add(typeof (TMSettings), false).AddField(2, "matchThreshold");
      model.Add(typeof (TMSettings), false).AddField(3, "alignmentPenalty");
      model.Add(typeof (TMSettings), false).AddField(4, "userPenalties");
      model.Add(typeof (TMSettings), false).AddField(5, "tmPenalties");
      model.Add(typeof (TMSettings), false).AddField(6, "allowMultipleTranslationsForSource");
      model.Add(typeof (TMSettings), false).AddField(7, "adjustFuzzyHits");
      model.Add(typeof (TMSettings), false).AddField(8, "iTagStrictness");
      model.Add(typeof (TMSettings), false).AddField(9, "reportExactMatchIfNumbersReplaced");
      model.Add(typeof (TMSettings), false).AddField(10, "roleStored");
      model.Add(typeof (TMSettings), false).AddField(11, "roleMaskMatrix");
      // The two filter byte members are registered separately under tags 12 and 13, so both are
      // carried whenever they hold a value.
      model.Add(typeof (TMSettings), false).AddField(12, "_filterBytes");
      model.Add(typeof (TMSettings), false).AddField(13, "_filterBytesCompactSerialized");
      // Timestamp is reached through the hidden field of its auto-property, like the members in
      // RegisterMTInsertedMatchConfirmLockOptions.
      model.Add(typeof (TMSettings), false).AddField(14, "<Timestamp>k__BackingField");
    }
        #endregion

      #region serialize as CorpusSettings
    private static void RegisterCorpusSettings(
      this RuntimeTypeModel model)
    {
      // CorpusSettings reuses several member names from TMSettings, but in a different tag order.
      // Each type's numbering stands on its own, so the two must not be assumed to line up.
      model.Add(typeof (CorpusSettings), false).AddField(1, "penalties");
      model.Add(typeof (CorpusSettings), false).AddField(2, "matchThreshold");
      model.Add(typeof (CorpusSettings), false).AddField(3, "goodMatchThreshold");
      model.Add(typeof (CorpusSettings), false).AddField(4, "adjustFuzzyHits");
      model.Add(typeof (CorpusSettings), false).AddField(5, "iTagStrictness");
      model.Add(typeof (CorpusSettings), false).AddField(6, "reportExactMatchIfNumbersReplaced");
      // This dotted name is the hidden field of an explicitly implemented interface property,
      // IDataWithTimestamp.Timestamp. It has to be given in its fully qualified form; the shorter
      // form used in TMSettings would not be found on this type.
      model.Add(typeof (CorpusSettings), false).AddField(7, "<RentaZo.Common.IDataWithTimestamp.Timestamp>k__BackingField");
    }
        #endregion

      #region serialize as SelectedMTLanguagePluginPair
    private static void RegisterSelectedMTLanguagePluginPair(
      this RuntimeTypeModel model)
    {
      // Language codes and the selected plugin are bound through hidden auto-property fields,
      // while PreTranslationPluginIdList at tag 4 is bound by its plain member name.
      model.Add(typeof (SelectedMTLanguagePluginPair), false).AddField(1, "<SourceLangCode>k__BackingField");
      model.Add(typeof (SelectedMTLanguagePluginPair), false).AddField(2, "<TargetLangCode>k__BackingField");
      model.Add(typeof (SelectedMTLanguagePluginPair), false).AddField(3, "<SelectedPluginId>k__BackingField");
      model.Add(typeof (SelectedMTLanguagePluginPair), false).AddField(4, "PreTranslationPluginIdList");
    }
        #endregion

      #region serialize as SelectedMTLanguageAIQEPair
    private static void RegisterSelectedMTLanguageAIQEPair(
      this RuntimeTypeModel model)
    {
      // Same layout as the plugin pair above for tags 1 and 2. Tag 3 carries the provider list
      // instead of a plugin id.
      model.Add(typeof (SelectedMTLanguageAIQEPair), false).AddField(1, "<SourceLangCode>k__BackingField");
      model.Add(typeof (SelectedMTLanguageAIQEPair), false).AddField(2, "<TargetLangCode>k__BackingField");
      model.Add(typeof (SelectedMTLanguageAIQEPair), false).AddField(3, "<AIQEProviderList>k__BackingField");
    }
        #endregion

      #region serialize as TMUserPenalty
    private static void RegisterTMUserPenalty(
      this RuntimeTypeModel model)
    {
      // TMUserPenalty and TMTMPenalty share the same tag layout: penalty at 1 and a name at 2.
      // They are still separate types with separate registrations.
      model.Add(typeof (TMUserPenalty), false).AddField(1, "penalty");
      model.Add(typeof (TMUserPenalty), false).AddField(2, "UserName");
    }
        #endregion

      #region serialize as TMTMPenalty
    private static void RegisterTMTMPenalty(
      this RuntimeTypeModel model)
    {
      model.Add(typeof (TMTMPenalty), false).AddField(1, "penalty");
      model.Add(typeof (TMTMPenalty), false).AddField(2, "TMName");
    }
        #endregion

      #region serialize as RoleMask
    private static void RegisterRoleMask(
      this RuntimeTypeModel model)
    {
      // The whole mask is carried in one member under tag 1.
      model.Add(typeof (RoleMask), false).AddField(1, "roleMaskNPenaltiesMatrix");
    }
        #endregion

      #region serialize as TMSettingsFilter
    private static void RegisterTMSettingsFilter(
      this RuntimeTypeModel model)
    {
      // The filter list and the flag controlling how soft-filter penalties combine are carried as
      // two separate tags.
      model.Add(typeof (TMSettingsFilter), false).AddField(1, "TMFilters");
      model.Add(typeof (TMSettingsFilter), false).AddField(2, "SoftFiltersAddUpPenalty");
    }
        #endregion

      #region serialize as ServerProjectAddLanguagesParams
    private static void RegisterServerProjectAddLanguagesParams(
      this RuntimeTypeModel model)
    {
      // The six members use tags 1 to 6. The next new member would take 7.
      model.Add(typeof (ServerProjectAddLanguagesParams), false).AddField(1, "NewLangCodes");
      model.Add(typeof (ServerProjectAddLanguagesParams), false).AddField(2, "SourceLangCode");
      model.Add(typeof (ServerProjectAddLanguagesParams), false).AddField(3, "CopyDocsFromSourceLang");
      model.Add(typeof (ServerProjectAddLanguagesParams), false).AddField(4, "CopyTargetSideFromSourceLang");
      model.Add(typeof (ServerProjectAddLanguagesParams), false).AddField(5, "ExportPathRule");
      model.Add(typeof (ServerProjectAddLanguagesParams), false).AddField(6, "AutoAddLanguagesToProjectTBs");
    }
        #endregion

      #region serialize as XTranslateRequest
    private static void RegisterXTranslateRequest(
      this RuntimeTypeModel model)
    {
      // Member names are matched as spelled, including XTranslateSenario and
      // InsertEmptyTanslations below. Correcting the spelling here without renaming the members
      // would make AddField throw.
      model.Add(typeof (XTranslateRequest), false).AddField(1, "ServerProjectId");
      model.Add(typeof (XTranslateRequest), false).AddField(2, "DocumentGuids");
      model.Add(typeof (XTranslateRequest), false).AddField(3, "SourceMajorVersions");
      model.Add(typeof (XTranslateRequest), false).AddField(4, "XTranslateSenario");
      model.Add(typeof (XTranslateRequest), false).AddField(5, "WorkWithContextIds");
      model.Add(typeof (XTranslateRequest), false).AddField(6, "SelectedSourceType");
      model.Add(typeof (XTranslateRequest), false).AddField(7, "InsertEmptyTanslations");
      model.Add(typeof (XTranslateRequest), false).AddField(8, "ExpectedStateAfterXtranslate");
      model.Add(typeof (XTranslateRequest), false).AddField(9, "ExpectedStateConfirmedReviewer1");
      model.Add(typeof (XTranslateRequest), false).AddField(10, "AutoLock");
    }
        #endregion

      #region serialize as ServerProjectCalculateReportOptions
    private static void RegisterServerProjectCalculateReportOptions(
      this RuntimeTypeModel model)
    {
      // ServerProjectCalculateReportOptions uses tags 1 to 20. Tag 18 holds a
      // ChangeTrackReportSettings value, encoded with the registration that follows this method.
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(1, "ReportTypes");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(2, "LanguageCodes");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(3, "DocumentGuids");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(4, "Note");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(5, "Analysis_ProjectTms");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(6, "Analysis_Homogenity");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(7, "Analysis_IncludeLockedRows");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(8, "TagWeightChar");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(9, "TagWeightWord");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(10, "IncludeSpacesInCharCount");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(11, "WordCountMode");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(12, "DistanceMeasurement");
      // MinorsToCompre must match the member's spelling exactly, for the same reason as the other
      // name lookups in this file.
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(13, "MinorsToCompre");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(14, "DisableCrossFileRepetition");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(15, "RepetitionPreferenceOver100");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(16, "ShowWeightedCounts");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(17, "ReviewerChangeReportCreationSettings");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(18, "ChangeTrackReportSettings");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(19, "CalculateForSlices");
      model.Add(typeof (ServerProjectCalculateReportOptions), false).AddField(20, "ShowResultsForEachFile");
    }
        #endregion

      #region serialize as ChangeTrackReportSettings
    private static void RegisterChangeTrackReportSettings(
      this RuntimeTypeModel model)
    {
      // These three tags describe the embedded message written for the ChangeTrackReportSettings
      // member of the report options above.
      model.Add(typeof (ChangeTrackReportSettings), false).AddField(1, "ComparedVersions");
      model.Add(typeof (ChangeTrackReportSettings), false).AddField(2, "ReportGrouping");
      model.Add(typeof (ChangeTrackReportSettings), false).AddField(3, "TargetLanguageCode");
    }
        #endregion

      #region serialize as ServerProjectGetReportOptions
    private static void RegisterServerProjectGetReportOptions(
      this RuntimeTypeModel model)
    {
      // Both identifiers are carried, ServerProjectID under tag 1 and ReportID under tag 2.
      model.Add(typeof (ServerProjectGetReportOptions), false).AddField(1, "ServerProjectID");
      model.Add(typeof (ServerProjectGetReportOptions), false).AddField(2, "ReportID");
    }
        #endregion

      #region serialize as GetLatestAnalysisReportRequest
    private static void RegisterGetLatestAnalysisReportRequest(
      this RuntimeTypeModel model)
    {
      // ProjedtGuid is kept exactly as the member is spelled, since AddField matches by string and
      // a different spelling would not be found.
      model.Add(typeof (GetLatestAnalysisReportRequest), false).AddField(1, "ProjedtGuid");
      model.Add(typeof (GetLatestAnalysisReportRequest), false).AddField(2, "DocumentGuid");
    }
        #endregion

      #region serialize as DocumentAnalysisReportInfo
    private static void RegisterDocumentAnalysisReportInfo(
      this RuntimeTypeModel model)
    {
      // WeightConfig is an object-valued member written under tag 2 next to the Id under tag 1, so
      // its contents follow whatever registration the model holds for its type.
      model.Add(typeof (DocumentAnalysisReportInfo), false).AddField(1, "Id");
      model.Add(typeof (DocumentAnalysisReportInfo), false).AddField(2, "WeightConfig");
    }
        #endregion

    }
}
