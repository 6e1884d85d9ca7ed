using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerLQAStatisticsExportSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// Summary mode, see <see cref="GroupModes"/>.
        /// </summary>
        public ushort GroupMode;

        /// <summary>
        /// Word count mode.
        /// </summary>
        public short WordCountMode;

        /// <summary>
        /// Export mode, see <see cref="ExportModes"/>.
        /// </summary>
        public ushort ExportMode;

        /// <summary>
        /// Separator of the CSV export.
        /// </summary>
        public char CSVSeparator;

        /// <summary>
        /// Path rule of the exported file.
        /// </summary>
        public string ExportPathRule;

        /// <summary>
        /// Settings to export LQA statistics.
        /// </summary>
        public ServerLQAStatisticsExportSettings() : this(AutomatedActionScopes.Documents)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerLQAStatisticsExportSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            // The defaults are grouping by categories, word count mode 1, HTML output and a
            // semicolon separator. CSVSeparator is only meaningful when ExportMode is CSV.
            GroupMode = GroupModes.Categories;
            WordCountMode = 1;
            ExportMode = ExportModes.Html;
            CSVSeparator = ';';
            // The default rule is the localized folder name, a backslash, then the two-digit year,
            // month and day placeholders joined by hyphens, an underscore, and the hour and minute
            // placeholders joined by a hyphen. Each run therefore gets a file name stamped to the
            // minute.
            ExportPathRule = String.Format("{0}\\{1}-{2}-{3}_{4}-{5}",
                RentaZoResourceManager.Instance.GetTrickyString("FolderName.LQAStatistics"),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TwoDigitYear),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute)
                );
        }

        /// <summary>
        /// Clone this setting settings object.
        /// </summary>
        /// <returns>New copy of this class.</returns>
        public override AutomatedActionSettingsBase Clone()
        {
            // The constructor first builds the default path rule. The object initializer then
            // overwrites every field, so the copy keeps the source's values rather than the
            // defaults.
            return new ServerLQAStatisticsExportSettings(Scope)
            {
                GroupMode = this.GroupMode,
                WordCountMode = WordCountMode,
                ExportMode = ExportMode,
                CSVSeparator = CSVSeparator,
                ExportPathRule = this.ExportPathRule
            };
        }

        /// <summary>
        /// Check the identity of 2 settings objects.
        /// </summary>
        /// <param name="originalData">Compared settings object.</param>
        /// <returns>True, we are identical.</returns>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            // The "as" cast yields null for any other settings type, so comparing with a different
            // action's settings returns false instead of throwing.
            ServerLQAStatisticsExportSettings originalSettings = originalData as ServerLQAStatisticsExportSettings;
            return originalSettings != null &&
                base.IsTheSame(originalData) &&
                GroupMode == originalSettings.GroupMode &&
                WordCountMode == originalSettings.WordCountMode &&
                ExportMode == originalSettings.ExportMode &&
                CSVSeparator == originalSettings.CSVSeparator &&
                ExportPathRule == originalSettings.ExportPathRule;
        }

        /// <summary>
        /// Export should be always configured with a specified path. Empty is not an option.
        /// </summary>
        public override bool IsEmpty
        {
            // This is always false, because an export action always carries a path rule and so is
            // never treated as unset.
            get { return false; }
        }

        /// <summary>
        /// Summary mode
        /// </summary>
        public class GroupModes
        {
            /// <summary>
            /// Categories
            /// </summary>
            public const ushort Categories = 0;
            /// <summary>
            /// Severities
            /// </summary>
            public const ushort Severities = 1;
            /// <summary>
            /// Full details
            /// </summary>
            public const ushort FullDetails = 2;
        }

        /// <summary>
        /// Export mode.
        /// </summary>
        public class ExportModes
        {
            /// <summary>
            /// Html.
            /// </summary>
            public const ushort Html = 0;
            /// <summary>
            /// CSV
            /// </summary>
            public const ushort CSV = 1;
        }
    }
}
