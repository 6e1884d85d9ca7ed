/*
 * Registers explicit protobuf-net contracts on a RuntimeTypeModel for the automated-action
 * settings classes of project templates, plus a deadline type and a number-format type. Each
 * method passes false to Add so the type's attributes and members are not scanned, which means
 * only the members named here are serialized. AddField binds a member name to a wire field number,
 * and AddSubType declares which derived class a tag inside a base message stands for.
 * AutomatedActionSettingsBase is the root of the hierarchy, and four of its subtypes add a second
 * level of inheritance. All of these numbers make up the stored wire format, so existing ones must
 * not change.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
        /// <summary>
        /// Builds the PreTranslateSettings contract with 36 members numbered 1 to 36 and no gaps.
        /// It is subtype 15 of AutomatedActionSettingsBase, so its fields are written inside a
        /// nested message under that tag and have their own number space. Its field 2
        /// (UseWorkingTM) therefore does not collide with the base's field 2 (Scope).
        /// </summary>
        private static void RegisterPreTranslateSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Every line calls Add again for the same type, and Add returns the metadata created
            // by the first call, so the fields build up on a single contract. The name is looked
            // up by reflection among the type's fields and properties. Renaming a member means
            // changing this string. The number must stay the same, because the number, not the
            // name, is what identifies the value in data already stored.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(1, "Acceptance");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(2, "UseWorkingTM");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(3, "UseMasterTM");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(4, "UseReferenceTMs");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(5, "UseLiveDocsCorpora");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(6, "OnlyUnambiguousMatches");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(7, "UseMT");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(8, "UseAIQE");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(9, "PerformFragmentAssembling");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(10, "FragmentAssemblySettings");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(11, "AutoSplitJoin");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(12, "MinSegmentLength");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(13, "JoinThird");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(14, "MaxNumberOfSegmentsToJoin");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(15, "MinMatchImprovement");
            // From this field on, each key takes two bytes. A key is (number << 3) | wire type, so
            // a varint at field 15 gives 120, which is below 128 and fits in one byte, while field
            // 16 gives 128 and needs a second byte.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(16, "ConfirmLockPreTranslated");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(17, "ConfirmLockUnambiguousMatchesOnly");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(18, "FinalTranslationState");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(19, "LockPreTranslated");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(20, "CreateSnapShotBeforePreTranslate");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(21, "NoteToSnapShotBeforePreTranslate");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(22, "CreateSnapShotAfterPreTranslate");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(23, "NoteToSnapShotAfterPreTranslate");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(24, "PerformStatistics");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(25, "UseProjectTMsAndCorpora");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(26, "DetailsBySource");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(27, "DisableCrossFileRepetition");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(28, "ShowWeightedCounts");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(29, "CalculateHomogenity");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(30, "CreateProjectTM");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(31, "IncludeLockedRows");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(32, "IncludeSpacesInCharCount");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(33, "RepetitionPreferenceOver100");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(34, "TagWordWeight");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(35, "TagCharWeight");
            // WordCountMode holds the highest number, 36. A member added later needs an unused
            // number, because a reader built with this mapping decodes any number it knows as the
            // member named here.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings), false).AddField(36, "WordCountMode");
        }
        
        /// <summary>
        /// Builds the PreTranslateWithAiSettings contract with eight members numbered 1 to 8. It is
        /// read and written as subtype 16 of AutomatedActionSettingsBase.
        /// </summary>
        private static void RegisterPreTranslateWithAiSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(1, "FuzzyLookupThreshold");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(2, "MaxFuzzyHitCountToSend");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(3, "OverwriteSegmentMatchRateThreshold");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(4, "PreferTBHits");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(5, "OmitShorterTBHits");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(6, "ShouldSkipSegmentsWithoutLookupResults");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(7, "ShouldOverwriteSegmentBelowMatchRate");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings), false).AddField(8, "Formality");
        }
        
        /// <summary>
        /// Registers one member. Because default behaviour is off, no other state of
        /// PutUpForFirstAcceptSettings is written, apart from the inherited base fields that come
        /// through subtype 17.
        /// </summary>
        private static void RegisterPutUpForFirstAcceptSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PutUpForFirstAcceptSettings), false).AddField(1, "SettingsForRoles");
        }
        
        /// <summary>
        /// The member name matches field 33 of PreTranslateSettings, but field numbers are set per
        /// type, so here the same name sits at 1 and the two mappings are independent.
        /// </summary>
        private static void RegisterRunPostTranslationAnalysisSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.RunPostTranslationAnalysisSettings), false).AddField(1, "RepetitionPreferenceOver100");
        }
        
        /// <summary>
        /// Registers a single member, ReportSettings, at field 1. Nothing else on this type is
        /// serialized.
        /// </summary>
        private static void RegisterServerCreateReviewerChangeReportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerCreateReviewerChangeReportSettings), false).AddField(1, "ReportSettings");
        }
        
        /// <summary>
        /// Builds the ReportSettingsBase contract with fields 1 to 5 and subtypes at 6 and 7. Field
        /// numbers and subtype tags share one number space within a type, so the subtypes start
        /// after the last field. For example, a CreateProgressReportSettings instance is written as
        /// an AutomatedActionSettingsBase message with Scope at 2 and a nested message at 18.
        /// Inside that message, TagWordWeight through Comment sit at 1 to 5, followed by a further
        /// nested message at 6 that holds CreateProgressReportSettings' own members.
        /// </summary>
        private static void RegisterReportSettingsBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReportSettingsBase), false).AddField(1, "TagWordWeight");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReportSettingsBase), false).AddField(2, "TagCharWeight");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReportSettingsBase), false).AddField(3, "IncludeSpacesInCharCounts");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReportSettingsBase), false).AddField(4, "WordCountMode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReportSettingsBase), false).AddField(5, "Comment");
            // AddSubType returns the same metadata it was called on, so both subtypes attach to
            // ReportSettingsBase. On reading, tag 6 or 7 decides which of the two classes is
            // created.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReportSettingsBase), false).AddSubType(6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateProgressReportSettings)).AddSubType(7, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportableReportSettingsBase));
        }
        
        private static void RegisterReturnToSourceSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The type is registered with no members so the model knows it and it can serve as
            // subtype 19 of the base. An instance writes only the inherited base fields and an
            // empty nested message, and that tag alone restores the correct class.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReturnToSourceSettings), false);
        }
        
        private static void RegisterSendToAOSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registers SettingsForLanguagePairs as the only member at field 1. The type is
            // subtype 20 of the base.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.SendToAOSettings), false).AddField(1, "SettingsForLanguagePairs");
        }
        
        private static void RegisterServerDeliverToCustomerPortalSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registered empty, like ReturnToSourceSettings. Only subtype tag 21 and the inherited
            // base fields carry it through serialization.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerDeliverToCustomerPortalSettings), false);
        }
        
        /// <summary>
        /// Builds a middle level of the hierarchy. ExportPathRule is stored here once at field 1
        /// for both the source and the target document export types, which derive from this type.
        /// </summary>
        private static void RegisterServerDocumentExportSettingsBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerDocumentExportSettingsBase), false).AddField(1, "ExportPathRule");
            // A target document export is written in three levels: base tag 22, then the nested
            // message of this type with ExportPathRule at 1 and tag 3, and finally an empty
            // message. The empty message exists because ServerTargetDocumentExportSettings has no
            // members of its own.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerDocumentExportSettingsBase), false).AddSubType(2, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerSourceDocumentExportSettings)).AddSubType(3, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTargetDocumentExportSettings));
        }
        
        private static void RegisterServerExportChangeTrackedReportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // This type is subtype 23, a sibling of the document export base and not derived from
            // it. Its ExportPathRule is therefore its own field 1 and not the one inherited from
            // ServerDocumentExportSettingsBase.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportChangeTrackedReportSettings), false).AddField(1, "ExportPathRule");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportChangeTrackedReportSettings), false).AddField(2, "ComparedVersions");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportChangeTrackedReportSettings), false).AddField(3, "ReportGrouping");
        }
        
        private static void RegisterServerExportContentToCGSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registered with no members. It is identified only by subtype tag 24 of the base.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportContentToCGSettings), false);
        }
        
        private static void RegisterServerExportDeliveredCustomerPortalFilesSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registers a single member, ExportPathRule, at 1. The type is subtype 25 of the base.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportDeliveredCustomerPortalFilesSettings), false).AddField(1, "ExportPathRule");
        }
        
        private static void RegisterServerLiveDocsExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registers a single member, ExportPathRule, at 1. The type is subtype 26 of the base.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLiveDocsExportSettings), false).AddField(1, "ExportPathRule");
        }
        
        private static void RegisterServerLQAErrorListExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // ExportPathRule is at 3 here but at 1 in many sibling types. Each type numbers its
            // members independently, so the position of a member with the same name has to be kept
            // separately for each type.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAErrorListExportSettings), false).AddField(1, "AllReportsToOneFile");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAErrorListExportSettings), false).AddField(2, "ExportMode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAErrorListExportSettings), false).AddField(3, "ExportPathRule");
        }
        
        private static void RegisterServerLQAStatisticsExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds the contract of subtype 28 with five members. ExportPathRule is placed last,
            // at 5.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportSettings), false).AddField(1, "GroupMode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportSettings), false).AddField(2, "WordCountMode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportSettings), false).AddField(3, "ExportMode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportSettings), false).AddField(4, "CSVSeparator");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportSettings), false).AddField(5, "ExportPathRule");
        }
        
        private static void RegisterServerMQXLIFFExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registers a single member, ExportPathRule, at field 1.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerMQXLIFFExportSettings), false).AddField(1, "ExportPathRule");
        }
        
        private static void RegisterServerQAReportExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds the contract of subtype 30 with 11 members. Fields 4 to 8 name the recipient
            // groups and additional addresses. Fields 9 to 11 control whether reports are split
            // per translator and whether they are saved on the server.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(1, "RunQA");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(2, "IncludeLockedRows");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(3, "ExportPathRule");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(4, "SendReportToTranslatorUsers");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(5, "SendReportToReviewer1Users");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(6, "SendReportToReviewer2Users");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(7, "SendReportToProjectManagers");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(8, "AdditionalAddresses");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(9, "SendSeparateReportsPerTranslator");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(10, "SaveReportsOnServer");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings), false).AddField(11, "SaveSeparateReportsPerTranslator");
        }
        
        private static void RegisterServerSourceDocumentExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registered with no members. Its data is the ExportPathRule inherited from
            // ServerDocumentExportSettingsBase, reached through tag 2 of that type.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerSourceDocumentExportSettings), false);
        }
        
        private static void RegisterServerTableDocxExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // This is subtype 9 of TableDocxExportSettingsBase. The string is matched against
            // member names by reflection, so it has to keep the exact spelling of the member it
            // refers to.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTableDocxExportSettings), false).AddField(1, "exportPathRule");
        }
        
        private static void RegisterServerTargetDocumentExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registered with no members. It is reached through tag 3 of
            // ServerDocumentExportSettingsBase.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTargetDocumentExportSettings), false);
        }
        
        private static void RegisterServerTBExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds the contract of subtype 31 with four members. CSVExportOptions holds an
            // object whose type must itself be serializable by this model.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTBExportSettings), false).AddField(1, "ExportOnlyPrimaryTB");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTBExportSettings), false).AddField(2, "ExportPathRule");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTBExportSettings), false).AddField(3, "ExportMode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTBExportSettings), false).AddField(4, "CSVExportOptions");
        }
        
        private static void RegisterServerTMExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registers two members for subtype 32 of the base.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTMExportSettings), false).AddField(1, "ExportOnlyMasterTMs");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTMExportSettings), false).AddField(2, "ExportPathRule");
        }
        
        private static void RegisterServerTwoColumnRTFExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Subtype 9 of TwoColumnRTFExportSettingsBase. Its ExportPathRule lives at field 1 of
            // the nested message for this type, separate from the base's fields 1 to 8.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTwoColumnRTFExportSettings), false).AddField(1, "ExportPathRule");
        }
        
        private static void RegisterTableDocxExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // These names point at the backing fields of auto-properties instead of the
            // properties. The values are therefore read and written directly to those fields, and
            // the mapping only works while that exact field naming exists.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettings), false).AddField(1, "<RelativePath>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettings), false).AddField(2, "<TargetFolderPath>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettings), false).AddField(3, "<RecreateFolderStructure>k__BackingField");
        }
        
        private static void RegisterTableDocxExportSettingsBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds the TableDocxExportSettingsBase contract from backing-field names, with
            // fields 1 to 8 and subtypes 9 and 10. Its layout matches
            // TwoColumnRTFExportSettingsBase position for position, but the two contracts remain
            // separate and neither depends on the other.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(1, "<ExportAllDocToSingleDocx>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(2, "<ExportComment>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(3, "<ExportSegStatus>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(4, "<ExportLockedSegments>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(5, "<FormatTagsWithStyle>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(6, "<ExportITagsFullText>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(7, "<ExportTwoTargetColumn>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddField(8, "<SecondTargetColumnEmpty>k__BackingField");
            // The subtype tags follow field 8 directly. Any member added to this type would need a
            // number above 10 to avoid colliding with these tags.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase), false).AddSubType(9, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTableDocxExportSettings)).AddSubType(10, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettings));
        }
        
        private static void RegisterTwoColumnRTFExportSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Unlike TableDocxExportSettings, this contract binds the members by their property
            // names. Changing the properties here only requires updating these strings.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettings), false).AddField(1, "RelativePath");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettings), false).AddField(2, "TargetFolderPath");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettings), false).AddField(3, "RecreateFolderStructure");
        }
        
        private static void RegisterTwoColumnRTFExportSettingsBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds subtype 34 of the root with fields 1 to 8. Its own subtypes continue in the
            // same number space at 9 and 10.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(1, "ExportAllDocToSingleRTF");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(2, "ExportComment");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(3, "ExportSegStatus");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(4, "ExportLockedSegments");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(5, "FormatTagsWithStyle");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(6, "ExportITagsFullText");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(7, "ExportTwoTargetColumn");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddField(8, "SecondTargetColumnEmpty");
            // On reading, tag 9 or 10 inside this message chooses between the server variant and
            // the plain variant. If neither tag is present, the instance stays a
            // TwoColumnRTFExportSettingsBase.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase), false).AddSubType(9, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTwoColumnRTFExportSettings)).AddSubType(10, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettings));
        }
        
        private static void RegisterXTranslateSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds subtype 35 of the root, the highest tag in use there, with six members. The
            // strings must match the member names exactly as written, including their spelling.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateSettings), false).AddField(1, "XTranslateScenario");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateSettings), false).AddField(2, "WorkWithContextIds");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateSettings), false).AddField(3, "SelectedSourceType");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateSettings), false).AddField(4, "InsertEmptyTanslations");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateSettings), false).AddField(5, "ExpectedStateAfterXtranslate");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateSettings), false).AddField(6, "AutoLock");
        }
        
        /// <summary>
        /// Defines the root of the settings hierarchy. Every concrete action settings object is
        /// written as this message: fields 1 and 2, followed by exactly one subtype tag that wraps
        /// the derived class's data.
        /// </summary>
        private static void RegisterAutomatedActionSettingsBase(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Fields 1 and 2 come before the subtype tags, and the tags start at 3. Any new base
            // field needs a number that no tag already uses.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionSettingsBase), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionSettingsBase), false).AddField(2, "Scope");
            // Tags 3 to 35 are in use, and 29 is not assigned in this list, since numbers do not
            // have to be contiguous. When a message is read, its tag picks the concrete class, for
            // example 15 gives PreTranslateSettings. Changing a tag would make stored data load as
            // a different class. A new settings class needs a number that is not yet taken, such
            // as one above 35.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionSettingsBase), false).AddSubType(3, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings)).AddSubType(4, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusSettings)).AddSubType(5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings)).AddSubType(6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CopySourceToTargetWhereEmptySettings)).AddSubType(7, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotSettings)).AddSubType(8, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.DeleteWorkingTMsSettings)).AddSubType(9, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportSettings)).AddSubType(10, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LaunchProjectSettings)).AddSubType(11, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings)).AddSubType(12, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeSettings)).AddSubType(13, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettingsBase)).AddSubType(14, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings)).AddSubType(15, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateSettings)).AddSubType(16, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiSettings)).AddSubType(17, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PutUpForFirstAcceptSettings)).AddSubType(18, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReportSettingsBase)).AddSubType(19, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReturnToSourceSettings)).AddSubType(20, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.SendToAOSettings)).AddSubType(21, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerDeliverToCustomerPortalSettings)).AddSubType(22, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerDocumentExportSettingsBase)).AddSubType(23, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportChangeTrackedReportSettings)).AddSubType(24, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportContentToCGSettings)).AddSubType(25, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportDeliveredCustomerPortalFilesSettings)).AddSubType(26, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLiveDocsExportSettings)).AddSubType(27, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAErrorListExportSettings)).AddSubType(28, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportSettings)).AddSubType(30, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerQAReportExportSettings)).AddSubType(31, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTBExportSettings)).AddSubType(32, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTMExportSettings)).AddSubType(33, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportSettingsBase)).AddSubType(34, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportSettingsBase)).AddSubType(35, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateSettings));
        }
        
        private static void RegisterAutoAssignDeadline(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds the AutoAssignDeadline contract with five members numbered 1 to 5. It is not
            // part of the AutomatedActionSettingsBase subtype tree.
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignDeadline), false).AddField(1, "Mode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignDeadline), false).AddField(2, "Fixed");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignDeadline), false).AddField(3, "FromNowValue");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignDeadline), false).AddField(4, "DailyCapacityWords");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignDeadline), false).AddField(5, "DailyCapacityWeightedCounts");
        }
        
        private static void RegisterImmersiveNumberSettings(this ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Builds the ImmersiveNumberSettings contract, which comes from the Common namespace,
            // with nine members numbered 1 to 9. Field 1 carries the language code, and fields 2
            // to 9 carry the separator, sign, grouping and formatting options.
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(1, "LanguageCode");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(2, "DecimalSymbol");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(3, "NegativeSign");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(4, "GroupingChar");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(5, "ZeroChar");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(6, "SpaceMeasurement");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(7, "NoGrouping");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(8, "ForceGrouping");
            model.Add(typeof(RentaZo.TranslationEnvironment.Common.ImmersiveNumberSettings), false).AddField(9, "FormatNumbers");
        }
    }
}
