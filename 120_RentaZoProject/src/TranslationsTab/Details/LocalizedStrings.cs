/*
 * Holds the UI strings used by the translations details panel, each fetched once by resource key
 * from the shared resource manager when the class is first used; afterwards the texts stay as they
 * were returned at that moment.
 */
using RentaZo.Common;

namespace RentaZo.Project.TranslationsTab.Details {
    /// <summary>
    /// All fields are static readonly, so only the static constructor can assign them.
    /// </summary>
    internal static class LocalizedStrings {
        public readonly static string Translator;
        public readonly static string Reviewer1;
        public readonly static string Reviewer2;
        public readonly static string NotAssigned;

        public readonly static string FirstAccept;
        public readonly static string GroupSourcing;

        public readonly static string OpenForTranslation;
        public readonly static string Assign;
        public readonly static string PreTranslate;
        public readonly static string ExportImageLocalizationPack;
        public readonly static string TranscribeImages;

        public readonly static string NoTranscription;
        public readonly static string SelectedFilesAndFolders;
        public readonly static string NotSet;
        public readonly static string Loading;
        public readonly static string CustomFilterConfigFormat;
        public readonly static string Custom;
        public readonly static string Default;
        public readonly static string View;
        public readonly static string SourceEditingEnabled;
        public readonly static string SourceEditingDisabled;
        public readonly static string SegmentLockingEnabled;
        public readonly static string SegmentLockingDisabled;

        /// <summary>
        /// Runs once, before the first access to any member; if a lookup throws here, every later
        /// use of the class fails with a TypeInitializationException.
        /// </summary>
        static LocalizedStrings() {
            // The role headers are borrowed from the source files control's column header keys.
            Translator = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator");
            Reviewer1 = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1");
            Reviewer2 = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2");
            FirstAccept = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.FirstAccept");
            // The resource key spells the value as Groupsourcing while the field is named
            // GroupSourcing.
            GroupSourcing = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.Groupsourcing");

            NotAssigned = RentaZoResourceManager.Instance.GetString("Project.AssignUserForm.notAssigned");
            // Command link captions come from two other controls' key groups, so these keys must
            // stay in step with those controls' resource entries.
            OpenForTranslation = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.Commands.Link.OpenTranslationDocument");
            Assign = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Link.Assign");
            PreTranslate = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Link.PreTranslate");
            ExportImageLocalizationPack = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.Commands.Link.ExportImageLocalizationPack");
            TranscribeImages = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.Commands.Link.TranscribeImages");

            NoTranscription = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.NoTranscription");
            SelectedFilesAndFolders = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.SelectedFilesAndFolders");

            // NotSet is loaded from the key for a deadline that is not set.
            NotSet = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.DeadlineNotSet");
            Loading = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.Loading");
            // Only the format text is stored here; filling it in is left to the code that uses it.
            CustomFilterConfigFormat = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.CustomFilterConfigFormat");

            // Custom and Default come from the TranslationsTab.Details key group, not DetailsPanel
            // like their neighbours.
            Custom = RentaZoResourceManager.Instance.GetString("TranslationsTab.Details.CustomFilterConfig");
            Default = RentaZoResourceManager.Instance.GetString("TranslationsTab.Details.DefaultFilterConfig");
            View = RentaZoResourceManager.Instance.GetString("TranslationsTab.DetailsPanel.View");
            // Both enabled flags share the Common.Yes text and both disabled flags share
            // Common.No, so the four fields hold only two distinct texts.
            SourceEditingEnabled = RentaZoResourceManager.Instance.GetString("Common.Yes");
            SourceEditingDisabled = RentaZoResourceManager.Instance.GetString("Common.No");
            SegmentLockingEnabled = RentaZoResourceManager.Instance.GetString("Common.Yes");
            SegmentLockingDisabled = RentaZoResourceManager.Instance.GetString("Common.No");
        }
    }
}
