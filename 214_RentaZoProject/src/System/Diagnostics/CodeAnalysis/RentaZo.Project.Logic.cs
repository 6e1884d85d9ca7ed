/*
 * Declares an UnscopedRef attribute, a static factory of minor-version detail objects, a start-up
 * routine that registers known types, and a holder for content-source import results. Each
 * MinorVersionDetailsHelper method turns the arguments of one project operation into a detail
 * object, and turns option objects into bit flags by OR-ing one flag per enabled option. For some
 * operations it returns null instead. AppInitializer fills KnownTypeProvider lists keyed by
 * service interface, then copies those lists into DesktopApiKnownTypesProvider, so the
 * registration calls must run before that copy. The start-up methods share no instance state; all
 * registrations go into static providers.
 */
namespace System.Diagnostics.CodeAnalysis {
    /// <summary>
    /// The attribute may be placed once on a method, property or parameter, and derived members do
    /// not inherit it. It is internal and lives in the framework's namespace, so this assembly can
    /// apply [UnscopedRef] by that name without exposing the type to others. It is excluded from
    /// code-coverage measurement.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class UnscopedRefAttribute : global::System.Attribute
    {
        /// <summary>Initializes the attribute.</summary>
        public UnscopedRefAttribute()
        { }
    }
}

namespace RentaZo.CoreStructures.Versioning
{
	using System;
	using System.Linq;

    /// <summary>
    /// Stateless factory: each call builds a fresh details object and fills it only from its
    /// arguments.
    /// </summary>
    public static class MinorVersionDetailsHelper
    {
        /// <summary>
        /// The path is stored as given; no check is made for null or empty input.
        /// </summary>
        public static MinorVersionDetailsImport Import(string sourceFilePath)
        {
            return new MinorVersionDetailsImport() { FilePath = sourceFilePath, };
        }

        public static MinorVersionDetailsCloned Clone(string languageCloned)
        {
            return new MinorVersionDetailsCloned() { SourceLanguage = languageCloned };
        }

        
        /// <summary>
        /// Only the bilingual type and target path are set, because the Mbd form takes no option
        /// flags here.
        /// </summary>
        public static MinorVersionDetailsBilingExport BilingualExportMbd(string targetFilePath)
        {
            return new MinorVersionDetailsBilingExport()
            {
                BilingualType = MinorVersionDetailsBilingExport.BilingType.Mbd,
                TargetPath = targetFilePath
            };
        }

        /// <summary>
        /// Builds the same shape as Import, so the returned object does not show whether it came
        /// from an import or a reimport.
        /// </summary>
        public static MinorVersionDetailsImport Reimport(string sourceFilePath)
        {
            return new MinorVersionDetailsImport()
            {
                FilePath = sourceFilePath,
            };
        }


        /// <summary>
        /// Each enabled option ORs one flag into TwoColumpRtfProperties, and options that are off
        /// leave it unchanged. For example, ExportComment and ExportSegStatus on, with all else
        /// off, give CommentColumn | StatusColumn.
        /// </summary>
        public static MinorVersionDetailsBilingExport BilingualExportTwoColRtf(bool multipleDocs, RentaZo.Project.TwoColumnRTFExportOptions bilingExportOption, string targetFilePath)
        {
            MinorVersionDetailsBilingExport details = new MinorVersionDetailsBilingExport()
            {
                BilingualType = Versioning.MinorVersionDetailsBilingExport.BilingType.TwoColRtf,
                TargetPath = targetFilePath
            };
            // The multi-document flag needs two things: more than one document, and documents not
            // merged into one RTF. multipleDocs true with ExportAllDocToSingleRTF true sets
            // nothing.
            if (multipleDocs && !bilingExportOption.ExportAllDocToSingleRTF)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.MutipleDocuments;
            if (bilingExportOption.ExportComment)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.CommentColumn;
            if (bilingExportOption.ExportSegStatus)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.StatusColumn;
            if (bilingExportOption.ExportTwoTargetColumn)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.TwoTargetColumns;
            if (bilingExportOption.SecondTargetColumnEmpty)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.SecondTargetEmpty;
            if (bilingExportOption.ExportITagsFullText)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.ItagsFullText;
            if (bilingExportOption.ExportLockedSegments)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.ContainsLocked;
            if (bilingExportOption.FormatTagsWithStyle)
                details.TwoColumpRtfProperties |= MinorVersionDetailsBilingExport.TwoColumnRtfOptions.TagsWithStyle;
            return details;
        }

        /// <summary>
        /// Unlike the RTF variant, this one walks every defined TableDocxOptions value and asks
        /// IsTableDocxOptionEnabled for each. A new enum member is therefore visited automatically,
        /// but it adds no flag until it gets its own case in that switch.
        /// </summary>
        public static MinorVersionDetailsBilingExport BilingualExportTableDocx(bool multipleDocs, RentaZo.Project.ImportExport.TableDocx.TableDocxExportOptions exportOptions, string targetFilePath)
        {
            MinorVersionDetailsBilingExport details = new MinorVersionDetailsBilingExport()
            {
                BilingualType = MinorVersionDetailsBilingExport.BilingType.TableDocx,
                TargetPath = targetFilePath
            };

            // Enum.GetValues returns every defined value, so any member the switch does not name
            // falls to the default case and contributes nothing.
            foreach (MinorVersionDetailsBilingExport.TableDocxOptions option in Enum.GetValues(typeof(MinorVersionDetailsBilingExport.TableDocxOptions)).Cast<MinorVersionDetailsBilingExport.TableDocxOptions>())
            {
                if (IsTableDocxOptionEnabled(exportOptions, option, multipleDocs))
                {
                    // OR-ing keeps the flags set by earlier iterations. A zero-valued member, if
                    // the enum defines one, would leave the value unchanged.
                    details.TableDocxProperties |= option;
                }
            }

            return details;
        }

        /// <summary>
        /// Maps one TableDocx flag to the export setting it stands for. It returns true only when
        /// that flag should be recorded.
        /// </summary>
        private static bool IsTableDocxOptionEnabled(RentaZo.Project.ImportExport.TableDocx.TableDocxExportOptions exportOptions, MinorVersionDetailsBilingExport.TableDocxOptions option, bool multipleDocs)
        {
            switch (option)
            {
                // This mirrors the two-column RTF rule. The flag is set only for several documents
                // that are not merged into a single DOCX.
                case MinorVersionDetailsBilingExport.TableDocxOptions.MutipleDocuments: return multipleDocs && !exportOptions.ExportAllDocToSingleDocx;
                case MinorVersionDetailsBilingExport.TableDocxOptions.CommentColumn: return exportOptions.ExportComment;
                case MinorVersionDetailsBilingExport.TableDocxOptions.StatusColumn: return exportOptions.ExportSegStatus;
                case MinorVersionDetailsBilingExport.TableDocxOptions.TwoTargetColumns: return exportOptions.ExportTwoTargetColumn;
                case MinorVersionDetailsBilingExport.TableDocxOptions.SecondTargetEmpty: return exportOptions.SecondTargetColumnEmpty;
                case MinorVersionDetailsBilingExport.TableDocxOptions.ItagsFullText: return exportOptions.ExportITagsFullText;
                case MinorVersionDetailsBilingExport.TableDocxOptions.ContainsLocked: return exportOptions.ExportLockedSegments;
                case MinorVersionDetailsBilingExport.TableDocxOptions.TagsWithStyle: return exportOptions.FormatTagsWithStyle;
                // Unknown or unmapped flags are treated as disabled rather than raising an error.
                default: return false;
            }
        }
        /// <summary>
        /// Three option properties each set one BilingRtfOptions flag. Note the names differ:
        /// SuppressContext sets ContextAs100, and SegmentedContextEmptyTranslation sets
        /// EmptySegmentsWithMarkup.
        /// </summary>
        public static MinorVersionDetailsBilingExport BilingualExportBilingRtf(RentaZo.Project.BilingRTFExportOptions bilingExportOption, string targetFilePath)
        {
            MinorVersionDetailsBilingExport details = new MinorVersionDetailsBilingExport() 
            { 
                BilingualType = MinorVersionDetailsBilingExport.BilingType.BilingRtf,
                TargetPath = targetFilePath
            };
            if (bilingExportOption.SegmentedContextEmptyTranslation)
                details.BilingRtfProperties |= MinorVersionDetailsBilingExport.BilingRtfOptions.EmptySegmentsWithMarkup;
            if (bilingExportOption.SimpleFormatting)
                details.BilingRtfProperties |= MinorVersionDetailsBilingExport.BilingRtfOptions.SimpleFormatting;
            if (bilingExportOption.SuppressContext)
                details.BilingRtfProperties |= MinorVersionDetailsBilingExport.BilingRtfOptions.ContextAs100;
            return details;
        }

        /// <summary>
        /// Records the XLIFF export choices as XliffOptions flags. The option IncludeSkeleton maps
        /// to the flag IncludeSkeletons.
        /// </summary>
        public static MinorVersionDetailsBilingExport BeforeBilingualExportXliff(RentaZo.TranslationEnvironment.BilingualXliffExportOptions bilingExportOption, string targetFilePath)
        {
            MinorVersionDetailsBilingExport details = new MinorVersionDetailsBilingExport() 
            { 
                BilingualType = MinorVersionDetailsBilingExport.BilingType.Xliff,
                TargetPath = targetFilePath
            }; 
            
            if (bilingExportOption.IncludePreview)
                details.XliffProperties |= MinorVersionDetailsBilingExport.XliffOptions.IncludePreview;
            if (bilingExportOption.IncludeSkeleton)
                details.XliffProperties |= MinorVersionDetailsBilingExport.XliffOptions.IncludeSkeletons;
            if (bilingExportOption.ExportMajorVersionHistory)
                details.XliffProperties |= MinorVersionDetailsBilingExport.XliffOptions.ExportMajorVersionHistory;
            if (bilingExportOption.Compressed)
                details.XliffProperties |= MinorVersionDetailsBilingExport.XliffOptions.Compressed;

            return details;
        }
        
        /// <summary>
        /// Role is kept as the raw UInt16 passed in; nothing here checks its range or meaning.
        /// </summary>
        public static MinorVersionDetailsHandoff CreateHandoff(string user, UInt16 role, DateTime deadline)
        {
            return new MinorVersionDetailsHandoff() { User = user, Role = role, Deadline = deadline };
        }

        
        /// <summary>
        /// The handoff role is a raw UInt16 and is copied as is.
        /// </summary>
        public static MinorVersionDetailsDelivery CreateDelivery(bool partial, UInt16 handoffRole)
        {
            return new MinorVersionDetailsDelivery() { Partial = partial, HandoffRole = handoffRole };
        }
        
        /// <summary>
        /// Returns null, so this step produces no details object. The same holds for
        /// BeforeMonolingualUpdate, BeforeBilingualUpdate, Export and AfterDesktopDocSynchro.
        /// </summary>
        public static MinorVersionDetailsBase BeforeRecieveDelivery()
        {
            return null;
        }

        /// <summary>
        /// Builds the same object as CreateDelivery from the same two values.
        /// </summary>
        public static MinorVersionDetailsDelivery AfterRecieveDelivery(bool partial, UInt16 handoffRole)
        {
            return new MinorVersionDetailsDelivery() { Partial = partial, HandoffRole = handoffRole };
        }

        public static MinorVersionDetailsBase BeforeMonolingualUpdate()
        {
            return null;
        }

        /// <summary>
        /// The changed-segment count is stored unchecked, so zero or negative values pass through.
        /// The object is returned as the base type.
        /// </summary>
        public static MinorVersionDetailsBase AfterMonolingualUpdate(int numOfChangedSegments)
        {
            MinorVersionDetailsMonolingualUpdate details = new MinorVersionDetailsMonolingualUpdate() { NumChangedSegments = numOfChangedSegments };
            return details;
        }

        public static MinorVersionDetailsBase BeforeBilingualUpdate()
        {
            return null;
        }

        /// <summary>
        /// Works out the bilingual format from the runtime type of updateOptions. The first
        /// matching check wins.
        /// </summary>
        public static MinorVersionDetailsBilingualUpdate AfterBilingualUpdate(string sourceFileName, RentaZo.Common.DocUpdateOptionsBase updateOptions)
        {
            MinorVersionDetailsBilingualUpdate details = new MinorVersionDetailsBilingualUpdate() { SourcePath = sourceFileName };
            // The `is` test is false for null, so a null updateOptions, like any unlisted options
            // type, leaves BilingualType at its default value.
            if (updateOptions is RentaZo.Common.DocUpdateOptionsBilingRTF)
                details.BilingualType = MinorVersionDetailsBilingExport.BilingType.BilingRtf;
            else if (updateOptions is RentaZo.Common.DocUpdateOptionsTableRTF)
                details.BilingualType = MinorVersionDetailsBilingExport.BilingType.TwoColRtf;
            else if (updateOptions is RentaZo.Common.DocUpdateOptionsTableDocx)
                details.BilingualType = MinorVersionDetailsBilingExport.BilingType.TableDocx;
            else if (updateOptions is RentaZo.Common.DocUpdateOptionsMQXLIFF)
                details.BilingualType = MinorVersionDetailsBilingExport.BilingType.Xliff;
            // SourcePath is always set, even when no format check matched.
            return details;
        }

        public static MinorVersionDetailsBase Export()
        {
            return null;
        }

        public static MinorVersionDetailsBase AfterDesktopDocSynchro()
        {
            return null;
        }

        /// <summary>
        /// Copies the shared acceptance level into the details object's own enum, value by value,
        /// then adds a flag for each boolean that is set.
        /// </summary>
        public static MinorVersionDetailsPreTranslate Pretranslate(RentaZo.Common.PreTranslateAcceptance acceptance,
            bool onlyUnambiguousMatches, bool useMT)
        {
            MinorVersionDetailsPreTranslate details = new MinorVersionDetailsPreTranslate();
            // The mapping is explicit, name to name, so the two enums may differ in their numeric
            // values.
            switch (acceptance)
            {
                case Common.PreTranslateAcceptance.ExactMatch:
                    details.Acceptance = MinorVersionDetailsPreTranslate.PreTranslateAcceptance.ExactMatch;
                    break;
                case Common.PreTranslateAcceptance.GoodMatch:
                    details.Acceptance = MinorVersionDetailsPreTranslate.PreTranslateAcceptance.GoodMatch;
                    break;
                case Common.PreTranslateAcceptance.AnyMatch:
                    details.Acceptance = MinorVersionDetailsPreTranslate.PreTranslateAcceptance.AnyMatch;
                    break;
                case Common.PreTranslateAcceptance.ExactMatchWithContext:
                    details.Acceptance = MinorVersionDetailsPreTranslate.PreTranslateAcceptance.ExactMatchWithContext;
                    break;
                // Any acceptance value without a case, including a value added to the shared enum
                // later, throws. The details object is then never returned.
                default:
                    throw new NotImplementedException();
            }
            // Both flags are independent. For example, onlyUnambiguousMatches true and useMT true
            // give OnlyUnambiguous | UseMachineTranslation.
            if (onlyUnambiguousMatches)
                details.Options |= MinorVersionDetailsPreTranslate.PreTranslateOptions.OnlyUnambiguous;
            if (useMT)
                details.Options |= MinorVersionDetailsPreTranslate.PreTranslateOptions.UseMachineTranslation;
            return details;
        }
        
        
        /// <summary>
        /// Only the old and new workflow status numbers are stored. Both are raw UInt16 values, and
        /// their meaning is not checked here.
        /// </summary>
        public static MinorVersionDetailsServerDelivery ServerProjectDeliverDocument(UInt16 oldWorkflowStatus, UInt16 newWorkflowStatus)
        {
            return new MinorVersionDetailsServerDelivery() { OldWorkflowStatus = oldWorkflowStatus, NewWorkflowStatus = newWorkflowStatus };
        }

        
        /// <summary>
        /// Delegates to ServerProjectDeliverDocument, so a return yields an object identical to a
        /// delivery with the same statuses. Which operation took place is not recorded in it.
        /// </summary>
        public static MinorVersionDetailsServerDelivery ServerProjectReturnDocument(UInt16 oldWorkflowStatus, UInt16 newWorkflowStatus)
        {
            return ServerProjectDeliverDocument(oldWorkflowStatus, newWorkflowStatus);
        }

        
        /// <summary>
        /// Also delegates to the delivery factory. A status change is told apart from a delivery
        /// only by what the caller does with the object.
        /// </summary>
        public static MinorVersionDetailsServerDelivery ServerProjectDocumentStatusChange(UInt16 oldWorkflowStatus, UInt16 newWorkflowStatus)
        {
            return ServerProjectDeliverDocument(oldWorkflowStatus, newWorkflowStatus);
        }
    }
}
namespace RentaZo.Project
{
    using System;
    using System.Linq;

    using Bridarix.Utils.Threading;
    using RentaZo.Common;
    using RentaZo.Common.Async;
    using RentaZo.Common.AsyncWorkUnit;
    using RentaZo.Common.Job;
    using RentaZo.Common.Logging;
    using RentaZo.Networking.Common;
    using RentaZo.Networking.Common.Security;
    using RentaZo.Security;
    using RentaZo.Security.WCF;
    using RentaZo.Networking.Common.PackageHub;
    using RentaZo.Networking.Common.ServerProject;
    using RentaZo.DocConverterFramework;
    using RentaZo.DocConverterFramework.Export;
    using RentaZo.DocConverterFramework.Import;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.DocConverterFramework.Sdk.ResFx;
    using RentaZo.Project.ImportExport;
    using RentaZo.Project.ImportExport.ImageLocalizationPack;
    using RentaZo.ReferenceDocuments.Common;
    using RentaZo.Translation;
    using RentaZo.QA;
    using RentaZo.TranslationMemory.Common;
    using RentaZo.TranslationMemory.Import;
    using RentaZo.Termbase.Common;
    using RentaZo.Termbase.Common.Server;
    using RentaZo.Termbase.Common.Server.CsvImport;
    using RentaZo.Termbase.Common.Server.MultiTermExport;
    using RentaZo.Languages;
    using RentaZo.DocConverters.MSWord;
    using RentaZo.Project.POVReports;
    using RentaZo.TranslationEnvironment;
    using RentaZo.Networking.Common.Discussion;
    using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
    using RentaZo.Networking.Common.ServerConfig.ServerStorageSpaceStatistics;
    using RentaZo.Networking.Common.ServerConnection;
    using RentaZo.Networking.Common.ServerProject.ModifyProject;
    using RentaZo.Networking.Common.AsiaOnlineMT;
    using RentaZo.Networking.Common.BroadcastMessages;
    using RentaZo.Networking.Common.ServerProject.ReplaceUser;
    using RentaZo.Networking.Common.HeavyResources.LiveDocs;
    using RentaZo.Common.ResFx;
    using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
    using RentaZo.Common.LightResources.Stopwords;
    using RentaZo.Common.LightResources.KeyboardShortcuts;
    using RentaZo.Common.DesktopApi;
    using RentaZo.TranslationEnvironment.ProjectTemplate;
    using Project.LogicAndData.POVReports;
    using RentaZo.Common.PerformanceCounters;
    using RentaZo.TranslationEnvironment.NonTranslation;
    using RentaZo.TranslationEnvironment.SegmentationRules;
    using RentaZo.TranslationEnvironment.WebSearch;
    using RentaZo.TranslationEnvironment.LQA;
    using RentaZo.TranslationEnvironment.VeldeViklation;
    using RentaZo.TranslationEnvironment.AutoCorrect;
    using RentaZo.TranslationEnvironment.MT;
    using RentaZo.Project.ExportPath;

    /// <summary>
    /// Registration is cumulative in static providers. Calling Init or InitAsync more than once
    /// repeats every registration call.
    /// </summary>
    public static class AppInitializer
    {
        /// <summary>
        /// The order matters. RegisterKnownTypesForDesktopApi reads back the lists filled by the
        /// two calls before it, so moving it earlier would leave the desktop API missing those
        /// types.
        /// </summary>
        public static void Init()
        {
            registerAllButResFxDocConverters();
            // Adds the filter-configuration types of all document converters to the
            // resource-manager list, after the fixed resource types.
            registerResFxDocConverterKnownTypes();
            RegisterKnownTypesForDesktopApi();
        }

        /// <summary>
        /// Registers every service interface's known types except the converter filter
        /// configurations, which Init adds in a separate step.
        /// </summary>
        static void registerAllButResFxDocConverters()
        {
            registerResFxKnownTypes();
            registerServerProjectManagerKnownTypes();
            registerServerJobManagerKnownTypes();
            registerAuthorizationManagerKnownTypes();
            registerServerWorkUnitManagerKnownTypes();
            registerServerTranslationMemoryManagerKnownTypes();
            registerServerTermbaseManagerKnownTypes();
            registerServerDiscussionManagerKnownTypes();
            // The server-to-server list reuses the job-manager array, and adds TBImage to it.
            registerServerToServerConnectionManagerKnownTypes();
        }

        /// <summary>
        /// Each call copies the provider's current list for one interface. Types registered after
        /// this runs are not copied.
        /// </summary>
        private static void RegisterKnownTypesForDesktopApi()
        {
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerResourceManager>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerProjectManager>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerJobManager>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IAuthorizationManager>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerWorkUnitManager>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerTranslationMemoryManager>.GetKnownTypes(null));
            // IServerTermbaseManager is not copied here, although
            // registerServerTermbaseManagerKnownTypes registers TBImage for it. Only the All and
            // Export termbase interfaces reach the desktop API.
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerTermbaseManagerAll>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerTermbaseExportManager>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerDiscussionManager>.GetKnownTypes(null));
            DesktopApiKnownTypesProvider.AddKnownTypes(KnownTypeProvider<IServerToServerConnectionManager>.GetKnownTypes(null));
        }

        /// <summary>
        /// Performs the same registrations as Init synchronously, before it returns. The
        /// DelayedTask it returns has a zero delay and an empty action, so it carries no
        /// registration work.
        /// </summary>
        public static DelayedTask InitAsync()
        {
            registerAllButResFxDocConverters();
            registerResFxDocConverterKnownTypes();
            RegisterKnownTypesForDesktopApi();
            return new DelayedTask(TimeSpan.FromSeconds(0), () => { });
        }

        #region register known types

        /// <summary>
        /// Three separate RegisterKnownTypes calls add to the same resource-manager list: resource
        /// data types, resource filter types, and the permission-details collection.
        /// </summary>
        private static void registerResFxKnownTypes()
        {
            // Each closed generic IncrementalChangeData type is listed on its own, since every
            // closed generic is a distinct Type.
            KnownTypeProvider<IServerResourceManager>.RegisterKnownTypes(new Type[] {
                typeof (ResourceInfoWithLang),
                typeof (ResourceInfoWithLangPair),
                typeof (DataWithTimestamp),
                typeof(ExportPathResourceInfo),
                typeof(FilterConfigResourceInfo),
                typeof(ProjectTemplateResourceInfo),
                typeof(WebSearchData),
                typeof(SegmentationRulesData),
                typeof(NonTranslatableData),
                typeof(XMLSerializedLQAModel),
                typeof(VeldeViklationData),
                typeof(AutoCorrectData),
                typeof(QAConfigurations),
                typeof(IgnoreListData),
                typeof(ExportPathRule),
                typeof(StopwordsData),
                typeof(CommandShortcutList),
                typeof(KeyboardShortcutData),
                typeof(KeyboardShortcutDataEx),
                typeof(TMSettings),
                typeof(CorpusSettings),
                typeof(DocumentConverterConfigurationBase),
                typeof(ListContainer),
                typeof(IncrementalChangeData<NonTranslatableDataItem>),
                typeof(IncrementalChangeData<StopwordsDataItem>),
                typeof(IncrementalChangeData<IgnoreListDataItem>),
                typeof(IncrementalChangeData<AutoCorrectDataItem>),
                typeof(FontSubstitutionData),
                typeof(ProjectTemplateData),
                typeof(MTSettingsData),
            });
            // Filter descriptions that identify resources, by exact name, by guid or by restricted
            // project id.
            KnownTypeProvider<IServerResourceManager>.RegisterKnownTypes(new Type[] {
                typeof (FilterConfigResourceFilterInfo),
                typeof(BasicResourceFilterInfo),
                typeof(ResourceFilterInfoByExactName),
                typeof(ResourceFilterInfoByGuid),
                typeof(ResourceFilterInfoByRestrictedProjectId),
            });
            KnownTypeProvider<IServerResourceManager>.RegisterKnownTypes(new Type[] {
                typeof (ObjectPermissionDetailsCollection),
            });
        }

        private static void registerResFxDocConverterKnownTypes()
        {
            // Uses whatever set DocumentConverterFactory reports when this runs, so converters
            // added to the factory afterwards are not included.
            KnownTypeProvider<IServerResourceManager>.RegisterKnownTypes(DocumentConverterFactory.GetAllFilterConfigTypes());
        }

        private static void registerServerProjectManagerKnownTypes()
        {
            // Includes TimeZoneInfo with its nested AdjustmentRule, the AdjustmentRule array,
            // TransitionTime and DayOfWeek. Each of these is a distinct type, so all are listed.
            KnownTypeProvider<IServerProjectManager>.RegisterKnownTypes(new Type[] {
                typeof(BilingualUpdateReport),
                typeof(NoUserAssignment), typeof(SingleUserAssignment), typeof(BiddingAssignment), typeof(ChaotsourcingAssignment),
                typeof(ProgressReport), typeof(AnalysisReportSettings), typeof(AnalysisReportItem), typeof(AnalysisReport), typeof(ReportInfo),
                typeof (POVReports.PostTransAnalysisReport), typeof(POVReports.ProgressReports), typeof(POVReports.PostTransAnalysisReports),
                typeof (POVReports.AnalysisReports), typeof(EditDistanceReports), typeof(EditDistanceReport), typeof(ChangeTrackReport),
                typeof(ReviewerChangeReports), typeof(ReviewerChangeReport), typeof (POVReports.EditDistanceFileResults), typeof(EditDistanceDiffFileResults),
                typeof(FuzzyEditDistanceFileResults),
                typeof(TimeZoneInfo), typeof(TimeZoneInfo.AdjustmentRule), typeof(TimeZoneInfo.AdjustmentRule[]), typeof(TimeZoneInfo.TransitionTime),
                typeof(System.DayOfWeek),
            });
        }

        /// <summary>
        /// Job result types, shared as one static array by the job-manager and server-to-server
        /// registrations. Some names appear in both the namespace-qualified POVReports form and the
        /// plain form.
        /// </summary>
        private static readonly Type[] knownTypesForServerJobManager = new Type[]{
            typeof(ImportReport),
            typeof(BilingualUpdateReport),
            typeof(DocumentImportResult),
            typeof(StatisticsResult.StatInfo),
            typeof (ServerProjectTranslationDocInfo2), typeof(OldServerProjectTranslationDocInfo), typeof(DivisionForScopeOperations),
            typeof (CalculateReportJobResult),
            typeof(ProgressReport), typeof(AnalysisReport), typeof(PostTransAnalysisReport), typeof(ReviewerChangeReport), typeof(EditDistanceReport),
            typeof(EditDistanceFileResults), typeof(EditDistanceDiffFileResults), typeof(ChangeTrackReport), typeof(FuzzyEditDistanceFileResults),
            typeof (ConfirmAllResultInfo), typeof(XTranslateResult),
            typeof (TMImportResult),
            typeof(RowStatistics[]),
            typeof (DiagnosticResult),
            typeof (PrepareHandoffPackagesResult), typeof(ServerDeliveryContent), typeof (ServerPackageContent),
            typeof(GetRealTimePerformanceCounterValuesJobResult),
            typeof(ImageLocaPackImportResult),
            typeof(NewBroadcastMessageResult),
            typeof (ExportDocumentCheckResult),
            typeof (ProjectOfUser[]),
            typeof (FileSystemContents),
            typeof (StorageSpaceStatisticsJobResult),
            typeof (AlertInfo[]),
            typeof (ImportReport),
            typeof (MultiTermImportResult), typeof(MultiTermExamineResult), typeof(TBXImportResultInfo), typeof(RepairTBResultInfo),
            typeof (CsvImportMapping), typeof (GetDefaultCsvMappingsResult), typeof (GetDefaultCsvLanguageMappingsResult),
            typeof (ImportSummary), typeof (MultiTermImportException),
            typeof (MetadataValuesInfo),
            typeof (BrowseTermsQueryJobResult), typeof (SearchTermsQueryJobResult), typeof (EntryInfoQueryJobResult), typeof (TBEntryQueryJobResult),
            typeof (MultiTermExportResult), typeof(TBExportResult),
            typeof (ListTBEntriesDetailedResult),
            typeof(RunCustomCodeTestOnServerResult),
            typeof (DocumentExportResults), typeof (DocumentImportResults),
            typeof (Networking.Common.ServerProject.TmxIntoTMImportResult), typeof (Networking.Common.ServerProject.TmxIntoTMImportReport),
            typeof (PrepareTabularDataResult),
            typeof(CreateHandoffDeliveryResult),
            typeof(ImportRefDocResult),
            };
        private static void registerServerJobManagerKnownTypes()
        {
            // Registers the shared array as a whole.
            KnownTypeProvider<IServerJobManager>.RegisterKnownTypes(knownTypesForServerJobManager);
        }

        private static void registerServerToServerConnectionManagerKnownTypes()
        {
            // Passing the same array object means a change to knownTypesForServerJobManager
            // affects both interfaces.
            KnownTypeProvider<IServerToServerConnectionManager>.RegisterKnownTypes(knownTypesForServerJobManager);
            KnownTypeProvider<IServerToServerConnectionManager>.RegisterKnownType(typeof(TBImage));
        }

        private static void registerAuthorizationManagerKnownTypes()
        {
            // The authorization list comes entirely from SecurityKnownTypeProvider.
            KnownTypeProvider<IAuthorizationManager>.RegisterKnownTypes(SecurityKnownTypeProvider.GetAuthorizationManagerKnownTypes());
        }

        static void registerServerWorkUnitManagerKnownTypes()
        {
            // Work-unit list filters and persistent work-unit info.
            KnownTypeProvider<IServerWorkUnitManager>.RegisterKnownTypes(new Type[]{
                typeof (ListWorkUnitsSimpleFilter),
                typeof (AOPersistentWorkUnitInfo),
            });
        }

        static void registerServerTranslationMemoryManagerKnownTypes()
        {
            KnownTypeProvider<IServerTranslationMemoryManager>.RegisterKnownTypes(new Type[]{
                typeof (ExclusionException),
            });
        }
        /// <summary>
        /// TBImage is registered separately under each of three termbase interfaces, because every
        /// KnownTypeProvider generic instance keeps its own list.
        /// </summary>
        private static void registerServerTermbaseManagerKnownTypes()
        {
            KnownTypeProvider<IServerTermbaseManagerAll>.RegisterKnownType(typeof (TBImage));
            KnownTypeProvider<IServerTermbaseExportManager>.RegisterKnownType(typeof(TBImage));
            KnownTypeProvider<IServerTermbaseManager>.RegisterKnownType(typeof(TBImage));
        }

        static void registerServerDiscussionManagerKnownTypes()
        {
            // One creation-info type for each kind of object a discussion can be linked to.
            KnownTypeProvider<IServerDiscussionManager>.RegisterKnownTypes(new Type[] {
                typeof (ProjectRelationCreateInfo),
                typeof (DocumentRelationCreateInfo),
                typeof (DocumentRowRelationCreateInfo),
                typeof (LQARelationCreateInfo),
                typeof (TermbaseRelationCreateInfo),
                typeof (TBEntryRelationCreateInfo), typeof (TBTermRelationCreateInfo),
            });
        }

        #endregion register known types
    }

    #region Client Api

    /// <summary>
    /// A plain result holder with public fields and no constructor, so each array stays null until
    /// someone assigns it.
    /// </summary>
    public class ContentSourceImportResult
    {
        /// <summary>
        /// Guids of documents created by the import; ImportReports holds the matching import
        /// reports.
        /// </summary>
        public Guid[] NewDocumentGuids;
        public ImportReport[] ImportReports;
        /// <summary>
        /// Guids of documents that were reimported; ReimportReports holds their reports.
        /// </summary>
        public Guid[] ReimportDocumentGuids;
        public ImportReport[] ReimportReports;
        /// <summary>
        /// Results of document deletions carried out as part of the same content-source import.
        /// </summary>
        public DeleteDocumentResult[] DeleteResults;
    }

    #endregion Client Api

}
