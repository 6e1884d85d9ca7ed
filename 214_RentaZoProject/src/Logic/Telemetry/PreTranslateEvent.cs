using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Logic.Telemetry
{
    /// <summary>
    /// Pre-translate telemetry event
    /// </summary>
    public class PreTranslateEvent : ITelemetryEvent
    {
        /// <summary>
        /// The event name and the MeasurementType value below identify this event; changing either
        /// splits existing reporting.
        /// </summary>
        public string EventName => "Project.PreTranslate";
        /// <summary>
        /// Every property is a string, so callers format values such as counts and flags
        /// themselves. Unset values are sent as null entries in the dictionary.
        /// </summary>
        public string PreTranslationId { get; set; }
        public string ProjectIdHash { get; set; }
        public string ProjectIsLocal { get; set; }
        public string Scope { get; set; }
        public string WorkOnViews { get; set; }
        public string PreTranslateAcceptance { get; set; }
        public string OnlyUnambiguousMatches { get; set; }
        public string UseFragmentAssembling { get; set; }
        public string UseMachineTranslation { get; set; }
        public string UseTranslationMemoryDrivenSegmentation { get; set; }
        public string TranslationMemoryCount { get; set; }
        public string CorporaCount { get; set; }
        public string TargetLanguage { get; set; }
        public string MachineTranslationSettingsIsLocal { get; set; }
        public string PluginId { get; set; }
        public string ResourceIdHash { get; set; }
        public string PreTranslationPluginId { get; set; }
        public string MachineTranslationLookupMode { get; set; }
        public string MatchPatchPluginId { get; set; }
        public string AdaptivePluginId { get; set; }

        /// <summary>
        /// <see cref="ITelemetryEvent"/>
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
        new Dictionary<string, string>
        {
            {"MeasurementType", "project.pretranslate"},
            {nameof(PreTranslationId), PreTranslationId},
            {nameof(ProjectIdHash), ProjectIdHash},
            {nameof(ProjectIsLocal), ProjectIsLocal},
            {nameof(Scope), Scope},
            {nameof(WorkOnViews), WorkOnViews},
            {nameof(PreTranslateAcceptance), PreTranslateAcceptance},
            {nameof(OnlyUnambiguousMatches), OnlyUnambiguousMatches},
            {nameof(UseFragmentAssembling), UseFragmentAssembling},
            {nameof(UseMachineTranslation), UseMachineTranslation},
            {nameof(UseTranslationMemoryDrivenSegmentation), UseTranslationMemoryDrivenSegmentation},
            {nameof(TranslationMemoryCount), TranslationMemoryCount},
            {nameof(CorporaCount), CorporaCount},
            {nameof(TargetLanguage), TargetLanguage},
            {nameof(MachineTranslationSettingsIsLocal), MachineTranslationSettingsIsLocal},
            {nameof(PluginId), PluginId},
            {nameof(ResourceIdHash), ResourceIdHash},
            {nameof(PreTranslationPluginId), PreTranslationPluginId},
            {nameof(MachineTranslationLookupMode), MachineTranslationLookupMode},
            {nameof(MatchPatchPluginId), MatchPatchPluginId},
            {nameof(AdaptivePluginId), AdaptivePluginId},
        };
    }

    /// <summary>
    /// Scope telemetry values.
    ///
    /// This one is special catering to pre-translate quirks
    /// </summary>
    public static class PreTranslateScopeTelemetry
    {
        /// <summary>
        /// The entire project
        ///
        /// - all languages
        /// - all documents
        /// - all rows
        ///
        ///  Selectors mapping to here:
        /// - ProjectForSelectedLanguages
        ///  </summary>
        public const string Project = "project";

        /// <summary>
        /// All selected rows for the selected languages in the project.
        ///
        /// Selection can be:
        ///
        /// - single language scope: based on selection on single language
        /// - multi language: based on ctrl + select or shift select
        ///
        /// Selectors mapping to here:
        /// - SpecifiedDocuments: this is how we get select documents from project in all the cases
        ///
        ///
        /// There is also an action where we trigger pre-translate from editor:
        /// - SelectedNamedViews
        /// </summary>
        public const string SelectedDocuments = "selectedDocuments";

        /// <summary>
        /// All documents that are open.
        ///
        /// - single language: open docs for selected language
        /// - multi language: open docs for all selected languages, those which are open
        ///
        /// One involuntarily / indirect selector mapping here:
        /// - OpennedViews: though this selects the views, the logic internally maps this to
        ///   the document. This is triggered when user has the multilig views and hit pre-translate
        ///</summary>
        public const string OpenDocuments = "openDocuments";

        /// <summary>
        /// Active Document
        ///
        /// - single language: single open doc for selected language
        /// - multi language: there is 1 selected language since we select a row from
        ///   active document to trigger pre-translate on selection
        ///
        /// The scope selector that maps to this is:
        /// - ActiveDocument
        /// </summary>
        public const string ActiveDocuments = "activeDocuments";

        /// <summary>
        /// Rows from cursor till end of open doc
        ///
        /// - single language: rows from cursor to end of open doc - for selected language
        /// - multi language: rows from cursor to end of open doc - for each open language
        ///
        /// The scope selector that maps to this is:
        ///  - FromCursor
        /// </summary>
        public const string FromCursor = "fromCursor";

        /// <summary>
        /// Selected rows from a single open doc
        ///
        /// - single language - selected rows
        /// - multi language - selected rows from the document we use to select rows to trigger action and
        ///   all rows selected from all open docs
        ///
        /// The scope selector that maps to this is
        ///  - Selection
        /// </summary>
        public const string Selection = "selection";

        /// <summary>
        /// Unknown scope.
        /// </summary>
        public const string None = "none";

        /// <summary>
        /// Converts the <see cref="Project.Scope"/> to telemetry
        /// scope enumeration.
        /// </summary>
        public static string ConvertPreTranslateScope(Scope scope)
        {
            // The mapping is the same as ScopeTelemetry.ConvertScope; it is kept separate so
            // pre-translate reporting can diverge. View-based scopes are folded into their
            // document equivalents.
            switch (scope)
            {
                case Scope.Project:
                case Scope.ProjectForSelectedLanguages:
                case Scope.ProjectViews:
                    return Project;

                case Scope.SelectedDocuments:
                case Scope.SpecifiedDocuments:
                case Scope.SelectedNamedViews:
                    return SelectedDocuments;

                case Scope.OpennedDocuments:
                case Scope.OpennedViews:
                    return OpenDocuments;

                case Scope.ActiveDocument:
                    return ActiveDocuments;

                case Scope.FromCursor:
                    return FromCursor;

                case Scope.Selection:
                    return Selection;

                // Scopes not listed here are reported as "none" instead of throwing, so new Scope
                // values never break sending telemetry.
                default:
                    return None;
            }
        }
    }
}
