/*
 * Defines telemetry events for project views, reports, project creation, dashboard listing,
 * handoff packages and several simple actions. Each event exposes a fixed event name and a string
 * dictionary that is built fresh from its current property values on every read. Most events are
 * plain data holders that callers fill in and pass to a telemetry logger.
 * ProjectResourceTelemetryCollector does the active work: TryRunBackgroundJob claims a
 * once-per-process run, takes a snapshot of the project list and then, on a background task, scans
 * each project folder that has local copy info for resources on this machine. It sums those
 * resources by type into a LocalResourcesInLocalCopiesEvent.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;
using Bridarix.Utils.Utils;
using RentaZo.Common;
using static RentaZo.Common.RowFilterOptions;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using RentaZo.Muse.GUI;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using System.Linq;
using RentaZo.Common.ResFx;
using System.IO;
using System;
using System.Threading.Tasks;

namespace RentaZo.Project.Telemetry;

    /// <summary>
    /// Extends the simple view event with the advanced filter flags. Because the class lists
    /// ITelemetryEvent again, calls made through the interface bind to its new EventName and
    /// OptionalProperties. Code that holds the object as a CreateSimpleViewEvent still sees the
    /// base name and the base five-entry dictionary. The dictionary below re-adds the inherited
    /// KeepDuplicates, CommonRowFilter and segment range keys by hand, so a new base property must
    /// also be added here to appear in advanced events.
    /// </summary>
    internal class CreateAdvancedViewEvent : CreateSimpleViewEvent, ITelemetryEvent
    {
        public new string EventName => "Project.ViewCreated.AdvancedOptionsUsed";
        /// <summary>
        /// The -1 defaults on this field and on the match rate bounds are sent as the string "-1"
        /// when the caller never assigns them.
        /// </summary>
        public int FrequencyTreshold { get; set; } = -1;
        public bool SourceKeywordsChanged { get; set; }
        public bool TargetKeywordsChanged { get; set; }
        public DocumentSortingOptions SortingOptions { get; set; }
        public bool HasMatchrate { get; set; }
        public int MatchrateLower { get; set; } = -1;
        public int MatchrateUpper { get; set; } = -1;
        public bool StatusNotStarted { get; set; }
        public bool StatusEdited { get; set; }
        public bool StatusAssembled { get; set; }
        public bool StatusPreBelow100 { get; set; }
        public bool StatusPreUnambiguous { get; set; }
        public bool StatusMultiple100_101Matches { get; set; }
        public bool StatusMachineTranslated { get; set; }
        public bool StatusXTranslated { get; set; }
        public bool StatusConfirmed { get; set; }
        public bool StatusReviewer1Confirmed { get; set; }
        public bool StatusProofread { get; set; }
        public bool StatusRejected { get; set; }
        /// <summary>
        /// Defaults to All, so an event built without setting lock options reports "All".
        /// </summary>
        public LockedMatchingOptions LockedMatchingOptions { get; set; } = LockedMatchingOptions.All;
        public bool AutoSplitJoined { get; set; }
        public bool HasError { get; set; }
        public bool HasUnsupressedWarning { get; set; }
        public bool Repetition { get; set; }
        public bool NotRepetition { get; set; }
        public bool StatusTcMatch { get; set; }
        public bool HasComment { get; set; }
        public bool AutoPropagated { get; set; }
        public bool HasFindReplaceMark { get; set; }
        public bool HasChangeTracked { get; set; }
        public bool BilingUpdateWarning { get; set; }
        public bool HasChange { get; set; }
        public bool HasConflictAccepted { get; set; }
        public bool HasConflictRejected { get; set; }
        public bool HasLastModifyingUserName { get; set; }
        public bool LastModifyingUserNamesChanged { get; set; }
        public bool HasModifyingTranslator { get; set; }
        public bool ModifyingTranslatorsChanged { get; set; }
        public bool HasModifiedAfter { get; set; }
        public bool InsertedMatchEdited { get; set; }
        public bool TranslatedFromScrach { get; set; }
        public bool CommentTextContainsChanged { get; set; }
        public bool HasLqaError { get; set; }
        public bool HasRentaZoTagSource { get; set; }
        public bool HasRentaZoTagTarget { get; set; }
        public bool SourceInlineTagsChanged { get; set; }
        public bool TargetInlineTagsChanged { get; set; }
        /// <summary>
        /// A new dictionary is built on each read, so values set after an earlier read still show
        /// up. Bools become "True" or "False" and enums become their member names through ToString.
        /// </summary>
        public new IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>()
            {
                [nameof(FrequencyTreshold)] = FrequencyTreshold.ToString(),
                [nameof(KeepDuplicates)] = KeepDuplicates.ToString(),
                [nameof(CommonRowFilter)] = CommonRowFilter.ToString(),
                [nameof(SegmentRangeStart)] = SegmentRangeStart.ToString(),
                [nameof(SegmentRangeEnd)] = SegmentRangeEnd.ToString(),
                [nameof(SourceKeywordsChanged)] = SourceKeywordsChanged.ToString(),
                [nameof(TargetKeywordsChanged)] = TargetKeywordsChanged.ToString(),
                [nameof(SortingOptions)] = SortingOptions.ToString(),
                [nameof(HasMatchrate)] = HasMatchrate.ToString(),
                [nameof(MatchrateLower)] = MatchrateLower.ToString(),
                [nameof(MatchrateUpper)] = MatchrateUpper.ToString(),
                [nameof(StatusNotStarted)] = StatusNotStarted.ToString(),
                [nameof(StatusEdited)] = StatusEdited.ToString(),
                [nameof(StatusAssembled)] = StatusAssembled.ToString(),
                [nameof(StatusPreBelow100)] = StatusPreBelow100.ToString(),
                [nameof(StatusPreUnambiguous)] = StatusPreUnambiguous.ToString(),
                [nameof(StatusMultiple100_101Matches)] = StatusMultiple100_101Matches.ToString(),
                [nameof(StatusMachineTranslated)] = StatusMachineTranslated.ToString(),
                [nameof(StatusXTranslated)] = StatusXTranslated.ToString(),
                [nameof(StatusConfirmed)] = StatusConfirmed.ToString(),
                [nameof(StatusReviewer1Confirmed)] = StatusReviewer1Confirmed.ToString(),
                [nameof(StatusProofread)] = StatusProofread.ToString(),
                [nameof(StatusRejected)] = StatusRejected.ToString(),
                [nameof(LockedMatchingOptions)] = LockedMatchingOptions.ToString(),
                [nameof(AutoSplitJoined)] = AutoSplitJoined.ToString(),
                [nameof(HasError)] = HasError.ToString(),
                [nameof(HasUnsupressedWarning)] = HasUnsupressedWarning.ToString(),
                [nameof(Repetition)] = Repetition.ToString(),
                [nameof(NotRepetition)] = NotRepetition.ToString(),
                [nameof(StatusTcMatch)] = StatusTcMatch.ToString(),
                [nameof(HasComment)] = HasComment.ToString(),
                [nameof(AutoPropagated)] = AutoPropagated.ToString(),
                [nameof(HasFindReplaceMark)] = HasFindReplaceMark.ToString(),
                [nameof(HasChangeTracked)] = HasChangeTracked.ToString(),
                [nameof(BilingUpdateWarning)] = BilingUpdateWarning.ToString(),
                [nameof(HasChange)] = HasChange.ToString(),
                [nameof(HasConflictAccepted)] = HasConflictAccepted.ToString(),
                [nameof(HasConflictRejected)] = HasConflictRejected.ToString(),
                [nameof(HasLastModifyingUserName)] = HasLastModifyingUserName.ToString(),
                [nameof(LastModifyingUserNamesChanged)] = LastModifyingUserNamesChanged.ToString(),
                [nameof(HasModifyingTranslator)] = HasModifyingTranslator.ToString(),
                [nameof(ModifyingTranslatorsChanged)] = ModifyingTranslatorsChanged.ToString(),
                [nameof(HasModifiedAfter)] = HasModifiedAfter.ToString(),
                [nameof(InsertedMatchEdited)] = InsertedMatchEdited.ToString(),
                [nameof(TranslatedFromScrach)] = TranslatedFromScrach.ToString(),
                [nameof(CommentTextContainsChanged)] = CommentTextContainsChanged.ToString(),
                [nameof(HasLqaError)] = HasLqaError.ToString(),
                [nameof(HasRentaZoTagSource)] = HasRentaZoTagSource.ToString(),
                [nameof(HasRentaZoTagTarget)] = HasRentaZoTagTarget.ToString(),
                [nameof(SourceInlineTagsChanged)] = SourceInlineTagsChanged.ToString(),
                [nameof(TargetInlineTagsChanged)] = TargetInlineTagsChanged.ToString(),
            };
    }

    /// <summary>
    /// Base event for view creation. CommonRowFilter defaults to OnlyInvolved and both segment
    /// range ends default to -1, and these defaults are what gets reported when a caller leaves
    /// them untouched.
    /// </summary>
    internal class CreateSimpleViewEvent : ITelemetryEvent
    {
        public string EventName => "Project.ViewCreated.SimpleOptionsUsed";
        public bool KeepDuplicates { get; set; }
        public CommonCreateViewActionTypes Action { get; set; }
        public CommonRowFilters CommonRowFilter { get; set; } = CommonRowFilters.OnlyInvolved;
        public int SegmentRangeStart { get; set; } = -1;
        public int SegmentRangeEnd { get; set; } = -1;
        /// <summary>
        /// Action appears only in this base dictionary. The advanced event builds its own
        /// dictionary from scratch rather than adding to this one.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>()
            {
                [nameof(Action)] = Action.ToString(),
                [nameof(KeepDuplicates)] = KeepDuplicates.ToString(),
                [nameof(CommonRowFilter)] = CommonRowFilter.ToString(),
                [nameof(SegmentRangeStart)] = SegmentRangeStart.ToString(),
                [nameof(SegmentRangeEnd)] = SegmentRangeEnd.ToString(),
            };
    }

    /// <summary>
    /// Carries a single flag. It is init-only, so the value is fixed once the object is
    /// constructed.
    /// </summary>
    internal class CreateChangeTrackedAnalysisReportEvent : ITelemetryEvent
    {
        public string EventName { get; } = "ChangeTrackedAnalysisReportCreationEvent";
        public bool FromLocalCopy { get; init; }
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>()
            {
                [nameof(FromLocalCopy)] = FromLocalCopy.ToString()
            };
    }

    /// <summary>
    /// Records the settings an editing time report was created with. All four values are init-only
    /// and are formatted into strings only when OptionalProperties is read.
    /// </summary>
    public class CreateEditingTimeReportEvent : ITelemetryEvent
    {
        public string EventName { get; } = "CreateEditingTimeReport";
        public bool IncludeSpacesInCharCounts { get; init; }
        public short WordCountMode { get; init; }
        public double TagWordWeight { get; init; }
        public double TagCharWeight { get; init; }
        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                var result = new Dictionary<string, string>();
                result[nameof(IncludeSpacesInCharCounts)] = IncludeSpacesInCharCounts.ToString();
                // The mode is stored as a short but is sent as the string returned by
                // WordCountModes.GetWordCountModeString, not as the raw number.
                result[nameof(WordCountMode)] = WordCountModes.GetWordCountModeString(WordCountMode);
                // Invariant F2 formatting rounds to two decimals and always uses a dot. For
                // example, 0.333 becomes "0.33" and 1.5 becomes "1.50" on any UI culture, so
                // values from different machines stay comparable.
                result[nameof(TagWordWeight)] = FormattableString.Invariant($"{TagWordWeight:F2}");
                result[nameof(TagCharWeight)] = FormattableString.Invariant($"{TagCharWeight:F2}");
                return result;
            }
        }
    }

/// <summary>
/// Every value is already a string, so the caller decides how counts, times and flags are
/// formatted. A property left unset goes into the dictionary as a null value.
/// </summary>
public class ProjectListingEvent : ITelemetryEvent
{
    public string EventName => "Project.Dashboard.List";
    public string? IsAdminUser { get; set; }
    public string? ProjectCount { get; set; }
    public string? ProjectCountInWhichUserIsPM { get; set; }
    public string? TimeServer { get; set; }
    public string? TimeLocal { get; set; }
    public string? QuickFilter { get; set; }
    public string[]? CustomFilterPropertiesInUse { get; set; }
    public IReadOnlyDictionary<string, string> OptionalProperties => 
        new Dictionary<string, string>()
        {
            ["MeasurementType"] = "project.dashboard.list.mq",
            ["IsAdminUser"] = this.IsAdminUser,
            ["ProjectCount"] = this.ProjectCount,
            ["ProjectCountInWhichUserIsPM"] = this.ProjectCountInWhichUserIsPM,
            ["TimeServer"] = this.TimeServer,
            ["TimeLocal"] = this.TimeLocal,
            ["QuickFilter"] = this.QuickFilter,
            ["CustomFilterPropertiesInUse"] = string.Join(", ", this.CustomFilterPropertiesInUse ?? []),
        };
}

/// <summary>
/// Describes one project creation. It is usually built through FromProjectInfo, with Type settable
/// afterwards.
/// </summary>
public class CreateProjectEvent : ITelemetryEvent
{
    /// <summary>
    /// Type is reported through ToString, so renaming any member changes the string that is sent,
    /// while reordering the members does not.
    /// </summary>
    public enum ProjectCreationType
    {
        FromScratch,
        ProjectTemplate,
        HandoffPackage,
        SdlPackage,
        TransitPackage,
        WorldserverPackage,
        TippPackage,
        FromScratchTranslateWithRentaZo,
        ProjectTemplateTranslateWithRentaZo,
        CloneProject,
        // The kinds 120's ProjectDocument.FinalizeProjectCreation reports (sent by name: own values).
        CreatedInDesktop,
        CreatedFromTemplate,
        CreatedInDesktopFromCSV,
        CreatedFromTemplateFromCSV,
        CreatedByCloneFunction,
    }

    public string EventName => "CreateProjectEvent";
    // Set after construction by ProjectDocument.FinalizeProjectCreation (command line / clone).
    public ProjectCreationType Type { get; set; }
    public bool IsConnected { get; init; }
    public Guid ProjectGuid { get; init; }
    public string SourceLanguage { get; init; }
    public string[] TargetLanguages { get; init; }

    public IReadOnlyDictionary<string, string> OptionalProperties =>
        new Dictionary<string, string>
        {
            ["Source"] = "RentaZoDesktop",
            ["Type"] = Type.ToString(),
            ["ContentConnection"] = IsConnected ? "Content Connected" : "Not connected",
            ["ProjectGuid"] = ProjectGuid.ToString(),
            ["SourceLanguage"] = SourceLanguage,
            ["TargetLanguages"] = string.Join(", ", TargetLanguages),
        };

    /// <summary>
    /// Copies the ID, source language and target language codes from the info's CoreInfo, plus the
    /// IsSourceConnected flag. ToArray takes a copy of the codes, so later changes to the project's
    /// list do not alter the event.
    /// </summary>
    public static CreateProjectEvent FromProjectInfo(ProjectInfo info, ProjectCreationType type) =>
        new()
        {
            ProjectGuid = info.CoreInfo.ID,
            SourceLanguage = info.CoreInfo.SourceLangCode,
            TargetLanguages = info.CoreInfo.TargetLangCodes.ToArray(),
            IsConnected = info.IsSourceConnected,
            Type = type,
        };
}

/// <summary>
/// Holds the totals that ProjectResourceTelemetryCollector.Collect gathers across all candidate
/// projects. Each count is the number of matching resource entries, not the number of projects.
/// </summary>
public class LocalResourcesInLocalCopiesEvent : ITelemetryEvent
{
    public string EventName => "Dashboard.CheckedOutProjectWithLocalResourcesAttached";
    public int CheckedOutProjectsCount { get; set; }
    public int ProjectsWithLocalResourcesCount { get; set; }
    public int TMsCount { get; set; }
    public int TBsCount { get; set; }
    public int RDsCount { get; set; }
    public int MusesCount { get; set; }
    public int VeldeVikCount { get; set; }
    public int NonTransCount { get; set; }
    public int IgnoreListsCount { get; set; }
    public int SegRulesCount { get; set; }
    public int TMSettingsCount { get; set; }
    public int PathRulesCount { get; set; }
    public int QASettingsCount { get; set; }
    public int CorpusSettingsCount { get; set; }
    public int LQACount { get; set; }
    public int FontSubstitutionsCount { get; set; }
    public int MTSettingsCount { get; set; }

    /// <summary>
    /// Sum of the four heavy counters. For example, 2 TMs, 1 TB, 0 RDs and 0 muses give 3. Neither
    /// this sum nor the light sum is included in OptionalProperties, so they are only available to
    /// code.
    /// </summary>
    public int HeavyResourcesCount => TMsCount + TBsCount + RDsCount + MusesCount;

    /// <summary>
    /// Sum of the eleven light counters, which match the eleven names in the collector's
    /// _lightResources list.
    /// </summary>
    public int LightResourcesCount =>
        VeldeVikCount + NonTransCount + IgnoreListsCount + SegRulesCount + TMSettingsCount + PathRulesCount
        + QASettingsCount + CorpusSettingsCount + LQACount + FontSubstitutionsCount + MTSettingsCount;

    public IReadOnlyDictionary<string, string> OptionalProperties =>
        new Dictionary<string, string>()
        {
            [nameof(CheckedOutProjectsCount)] = CheckedOutProjectsCount.ToString(),
            [nameof(ProjectsWithLocalResourcesCount)] = ProjectsWithLocalResourcesCount.ToString(),
            [nameof(TMsCount)] = TMsCount.ToString(),
            [nameof(TBsCount)] = TBsCount.ToString(),
            [nameof(RDsCount)] = RDsCount.ToString(),
            [nameof(MusesCount)] = MusesCount.ToString(),
            [nameof(VeldeVikCount)] = VeldeVikCount.ToString(),
            [nameof(NonTransCount)] = NonTransCount.ToString(),
            [nameof(IgnoreListsCount)] = IgnoreListsCount.ToString(),
            [nameof(SegRulesCount)] = SegRulesCount.ToString(),
            [nameof(TMSettingsCount)] = TMSettingsCount.ToString(),
            [nameof(PathRulesCount)] = PathRulesCount.ToString(),
            [nameof(QASettingsCount)] = QASettingsCount.ToString(),
            [nameof(CorpusSettingsCount)] = CorpusSettingsCount.ToString(),
            [nameof(LQACount)] = LQACount.ToString(),
            [nameof(FontSubstitutionsCount)] = FontSubstitutionsCount.ToString(),
            [nameof(MTSettingsCount)] = MTSettingsCount.ToString(),
        };
}

/// <summary>
/// Scans local project folders for resources whose location is on this computer and produces one
/// LocalResourcesInLocalCopiesEvent. Per-type counts accumulate in a dictionary that is shared
/// across all projects during one Collect call.
/// </summary>
public class ProjectResourceTelemetryCollector
{
    /// <summary>
    /// Each name is used twice: as the resource type passed to LoadProjectResourceFileNoFallback,
    /// and as the key in the count dictionary. Collect reads the counts back using the same
    /// literals, so a name here must match its lookup there, or the count is reported with the
    /// fallback 0.
    /// </summary>
    private readonly string[] _lightResources =
    {
        "VeldeVik", "NonTrans", "IgnoreLists", "SegRules", "TMSettings",
        "PathRules", "QASettings", "CorpusSettings", "LQA", "FontSubstitution", "MTSettings"
    };

    /// <summary>
    /// Static, so one flag is shared by every instance. Nothing in this class resets it, so at most
    /// one collection run is claimed per process.
    /// </summary>
    private static bool _hasCollectedThisSession; 
    private static readonly object _lockObj = new object();

    /// <summary>
    /// Tests and sets the flag inside one lock, so two threads calling at the same moment cannot
    /// both get true. Only the first caller gets true.
    /// </summary>
    private static bool TryClaimCollectionRun()
    {
        lock (_lockObj)
        {
            if (_hasCollectedThisSession)
            {
                return false;
            }
            
            _hasCollectedThisSession = true;
            return true;
        }
    }

    /// <summary>
    /// A null logger returns before the claim, so a later call that has a logger can still run. The
    /// claim happens before the snapshot check, so a null or empty project list still uses up the
    /// single run.
    /// </summary>
    public static void TryRunBackgroundJob(IRentazoTelemetryLogger logger)
    {
        if (logger == null) return;

        if (TryClaimCollectionRun())
        {
            // ToList copies the registry list on the calling thread, so the background task
            // iterates its own list even if the registry's list changes meanwhile. The
            // null-conditional operator handles a null registry list.
            var projectsSnapshot = ProjectRegisty.projectList?.ToList();

            if (projectsSnapshot != null && projectsSnapshot.Any())
            {
                // The task is not awaited, so the caller returns at once. Collect catches its own
                // exceptions and returns null, and in that case nothing is tracked.
                Task.Run(() =>
                {
                    var collector = new ProjectResourceTelemetryCollector();
                    var evt = collector.Collect(projectsSnapshot);
                
                    if (evt != null)
                    {
                        logger.TrackEvent(evt);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Returns null for null or empty input, when there are no candidates, or on any exception. For
    /// example, with three candidates, where one has a missing folder, one has 2 local TMs and one
    /// local LQA entry, and one has nothing local, the result is CheckedOutProjectsCount 3,
    /// ProjectsWithLocalResourcesCount 1, TMsCount 2, LQACount 1, and every other count 0.
    /// </summary>
    public LocalResourcesInLocalCopiesEvent? Collect(IEnumerable<ProjectAdminInfoBlock> projects)
    {
        try
        {
            // The sequence is enumerated by both Any and Where, so a lazy sequence would run more
            // than once. The snapshot from TryRunBackgroundJob is a list.
            if (projects == null || !projects.Any())
                return null;
            
            // Only projects whose LocalCopyInfo has a non-empty ServerName are candidates. All of
            // them count toward CheckedOutProjectsCount, even those skipped later for a missing
            // folder.
            var candidateProjects = projects
                .Where(p => p.LocalCopyInfo != null && !string.IsNullOrEmpty(p.LocalCopyInfo.ServerName))
                .ToList();

            if (!candidateProjects.Any())
                return null;
            
            int actualProjectsWithLocalResources = 0;
            var resourceCountsByType = new Dictionary<string, int>();

            foreach (var proj in candidateProjects)
            {
                string projectDir = proj.ProjectFolderFullPath;
                // A skipped project still counts as a candidate, but it can never count as having
                // local resources.
                if (string.IsNullOrEmpty(projectDir) || !Directory.Exists(projectDir)) continue;

                // Process Heavy Resources
                bool foundHeavyLocal = CollectHeavyResources(projectDir, resourceCountsByType);

                // Process Light Resources
                bool foundLightLocal = CollectLightResources(projectDir, resourceCountsByType);

                // A project counts once no matter how many local resources it has.
                if (foundHeavyLocal || foundLightLocal)
                {
                    actualProjectsWithLocalResources++;
                }
            }

            return new LocalResourcesInLocalCopiesEvent
            {
                CheckedOutProjectsCount = candidateProjects.Count,
                ProjectsWithLocalResourcesCount = actualProjectsWithLocalResources,
                
                TMsCount = resourceCountsByType.TryGetValueOrReturn("TM", 0),
                TBsCount = resourceCountsByType.TryGetValueOrReturn("TB", 0),
                RDsCount = resourceCountsByType.TryGetValueOrReturn("RD", 0),
                MusesCount = resourceCountsByType.TryGetValueOrReturn("Muse", 0),
                VeldeVikCount = resourceCountsByType.TryGetValueOrReturn("VeldeVik", 0),
                NonTransCount = resourceCountsByType.TryGetValueOrReturn("NonTrans", 0),
                IgnoreListsCount = resourceCountsByType.TryGetValueOrReturn("IgnoreLists", 0),
                SegRulesCount = resourceCountsByType.TryGetValueOrReturn("SegRules", 0),
                TMSettingsCount = resourceCountsByType.TryGetValueOrReturn("TMSettings", 0),
                PathRulesCount = resourceCountsByType.TryGetValueOrReturn("PathRules", 0),
                QASettingsCount = resourceCountsByType.TryGetValueOrReturn("QASettings", 0),
                CorpusSettingsCount = resourceCountsByType.TryGetValueOrReturn("CorpusSettings", 0),
                LQACount = resourceCountsByType.TryGetValueOrReturn("LQA", 0),
                FontSubstitutionsCount = resourceCountsByType.TryGetValueOrReturn("FontSubstitution", 0),
                MTSettingsCount = resourceCountsByType.TryGetValueOrReturn("MTSettings", 0)
            };
        }
        catch
        {
           // Any exception, including one thrown from the heavy scan, discards all counts gathered
           // so far. No event is produced for that run.
           return null;
        }
    }

    /// <summary>
    /// Reads project.mprx through LoadProjectInfo and counts local entries. TMs and TBs are local
    /// when IsMyComputerUrl accepts their global info Url, corpora when IsLocal returns true, and
    /// muses when IsRemote is false. Each matching entry adds one, so a project with two local TMs
    /// adds 2 to "TM". A missing file or null info returns false without counting anything. This
    /// method has no catch of its own, so its failures reach Collect.
    /// </summary>
    private bool CollectHeavyResources(string projectDir, Dictionary<string, int> resourceCountsByType)
    {
        string projectMprxPath = Path.Combine(projectDir, "project.mprx");
        if (!File.Exists(projectMprxPath)) return false;

        var projInfo = ProjectDocument.LoadProjectInfo(projectMprxPath);
        if (projInfo == null) return false;

        bool foundLocal = false;
        
        if (projInfo.TMProjectInfos != null)
            foreach (TMProjectInfo tm in projInfo.TMProjectInfos)
                if (tm.GenericGlobalInfo != null && Defines.IsMyComputerUrl(tm.GenericGlobalInfo.Url))
                {
                    foundLocal = true;
                    TrackResource("TM", resourceCountsByType);
                }

        if (projInfo.TBProjectInfos != null)
            foreach (TBProjectInfo tb in projInfo.TBProjectInfos)
                if (tb.GenericGlobalInfo != null && Defines.IsMyComputerUrl(tb.GenericGlobalInfo.Url))
                {
                    foundLocal = true;
                    TrackResource("TB", resourceCountsByType);
                }

        if (projInfo.RDProjectInfos?.CorpusList != null)
            foreach (CorpusInfo corpusInfo in projInfo.RDProjectInfos.CorpusList)
                if (corpusInfo.IsLocal())
                {
                    foundLocal = true;
                    TrackResource("RD", resourceCountsByType);
                }

        if (projInfo.MuseProjectInfos?.Muses != null)
            foreach (ProjectMuseCollection.MuseProjectInfo mpi in projInfo.MuseProjectInfos.Muses)
                if (!mpi.IsRemote)
                {
                    foundLocal = true;
                    TrackResource("Muse", resourceCountsByType);
                }

        return foundLocal;
    }

    /// <summary>
    /// Each type is loaded inside its own try block, so a missing or unreadable registry for one
    /// type is skipped silently and the remaining types are still counted. Counts already added for
    /// a type before an exception stay in the totals.
    /// </summary>
    private bool CollectLightResources(string projectDir, Dictionary<string, int> resourceCountsByType)
    {
        bool foundLocal = false;
        foreach (string resType in _lightResources)
        {
            try
            {
                var registry = ProjectResourceRegistry.LoadProjectResourceFileNoFallback(projectDir, resType);
                foreach (var resRef in registry.EasyIterator())
                {
                    if (Defines.IsMyComputerUrl(resRef.Url))
                    {
                        foundLocal = true;
                        TrackResource(resType, resourceCountsByType);
                    }
                }
            }
            catch {  }
        }
        return foundLocal;
    }

    /// <summary>
    /// Adds a key at 0 the first time it appears and then increments it, so the first hit gives 1
    /// and the third gives 3.
    /// </summary>
    private void TrackResource(string trackingKey, Dictionary<string, int> counts)
    {
        if (!counts.ContainsKey(trackingKey))
            counts[trackingKey] = 0;
        counts[trackingKey]++;
    }
}
/// <summary>
/// All values are strings formatted by the caller and copied into the dictionary as they are, next
/// to a constant measurement type.
/// </summary>
public class ForcedTranslationMemoryTermBaseOfflineSyncEvent : ITelemetryEvent
{
    public string EventName => "Project.ForcedOfflineTranslationMemoryTermBase";
    public string? ClientVersion { get; set; }
    public string? IsOfflineTranslationMemoryTermBaseCheckoutRequested { get; set; }
    public string? ProjectUserServerHash { get; set; }
    public string? ServerVersion { get; set; }
    public IReadOnlyDictionary<string, string> OptionalProperties => 
        new Dictionary<string, string>()
        {
            ["MeasurementType"] = "project.forcedofflinetmtb",
            ["ClientVersion"] = this.ClientVersion,
            ["IsOfflineTranslationMemoryTermBaseCheckoutRequested"] = this.IsOfflineTranslationMemoryTermBaseCheckoutRequested,
            ["ProjectUserServerHash"] = this.ProjectUserServerHash,
            ["ServerVersion"] = this.ServerVersion,
        };
}

/// <summary>
/// Like the previous event, it copies caller-formatted strings unchanged and adds a constant
/// measurement type.
/// </summary>
public class PreTranslateTranslationMemoryAndCorporaFilterChangeEvent : ITelemetryEvent
{
    public string EventName => "Project.PreTranslate.TranslationMemoryAndCorpora.FilterChange";
    public string? HasChanges { get; set; }
    public string? ProjectIdHash { get; set; }
    public string? ProjectIsLocal { get; set; }
    public IReadOnlyDictionary<string, string> OptionalProperties => 
        new Dictionary<string, string>()
        {
            ["MeasurementType"] = "project.pretranslate.translationmemoryandcorporafilterchange",
            ["HasChanges"] = this.HasChanges,
            ["ProjectIdHash"] = this.ProjectIdHash,
            ["ProjectIsLocal"] = this.ProjectIsLocal,
        };
}

/// <summary>
/// Describes the options used when a handoff package was created in a local project. Languages are
/// joined with commas, and the role is turned into a readable name.
/// </summary>
public class HandoffPackageCreatedInLocalProjectEvent : ITelemetryEvent
{
    public string EventName => "HandoffPackageCreatedInLocalProjectEvent";
    public Guid ProjectGuid { get; init; }
    public string[] Languages { get; init; }
    public ushort Role { get; init; }
    public string User { get; init; }
    public bool AllowJoinSplitIfPossible { get; init; }
    public bool IncludeLocalTmTbs { get; init; }
    public bool IncludeLocalCorpora { get; init; }
    public bool IncludePreviews { get; init; }
    public bool IncludeSkeletons { get; init; }

    public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
    {
        [nameof(ProjectGuid)] = ProjectGuid.ToString(),
        [nameof(Languages)] = string.Join(", ", Languages),
        [nameof(Role)] = GetRoleAsReadableString(),
        [nameof(User)] = HashHelper.ComputeHash(User),
        [nameof(AllowJoinSplitIfPossible)] = AllowJoinSplitIfPossible.ToString(),
        [nameof(IncludeLocalTmTbs)] = IncludeLocalTmTbs.ToString(),
        [nameof(IncludeLocalCorpora)] = IncludeLocalCorpora.ToString(),
        [nameof(IncludePreviews)] = IncludePreviews.ToString(),
        [nameof(IncludeSkeletons)] = IncludeSkeletons.ToString(),
    };

    /// <summary>
    /// 1000, 2000 and 3000 map to their role names. Any other value, including 0, falls through to
    /// "Translator", the same as 1000.
    /// </summary>
    private string GetRoleAsReadableString()
    {
        return Role switch
        {
            1000 => "Translator",
            2000 => "Reviewer1",
            3000 => "Reviewer2",
            _ => "Translator",
        };
    }
}

/// <summary>
/// Sends only its name. A null dictionary means the event carries no extra properties.
/// </summary>
internal class DoNotPressThisButtonEvent : ITelemetryEvent
{
    public string EventName => "DoNotPressThisButton";
    public IReadOnlyDictionary<string, string>? OptionalProperties => null;
}

/// <summary>
/// Like the other name-only events, it sends no properties.
/// </summary>
internal class GoSilentEvent : ITelemetryEvent
{
    public string EventName => "GoSilent";
    public IReadOnlyDictionary<string, string>? OptionalProperties => null;
}

/// <summary>
/// Sends only its name, with no properties.
/// </summary>
internal class GoZenEvent : ITelemetryEvent
{
    public string EventName => "GoZen";
    public IReadOnlyDictionary<string, string>? OptionalProperties => null;
}

/// <summary>
/// Sends only its name. The options chosen for the run are reported separately through
/// PreTranslateOptionsEvent.
/// </summary>
internal class PreTranslateEvent : ITelemetryEvent
{
    public string EventName => "PreTranslate_ClickOk";
    public IReadOnlyDictionary<string, string>? OptionalProperties => null;
}

/// <summary>
/// Unlike the other events, its dictionary is settable, so the caller supplies every property or
/// leaves it null.
/// </summary>
internal class PreTranslateOptionsEvent : ITelemetryEvent
{
    public string EventName => "Pretranslate.Options";
    public IReadOnlyDictionary<string, string>? OptionalProperties { get; set; }
}
