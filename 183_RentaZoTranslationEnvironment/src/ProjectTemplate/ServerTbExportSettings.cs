using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// CSV settings for the automated export.
    /// </summary>
    [Serializable]
    public class AutomatedCSVExportConfiguration
    {
        /// <summary>
        /// Encoding code page.
        /// </summary>
        public int EncodingCodePage;
        /// <summary>
        /// Delimiter.
        /// </summary>
        public char Delimiter;
        /// <summary>
        /// Write field name row.
        /// </summary>
        public bool WriteHeader;
        /// <summary>
        /// Write wildcard character in front of the field values ending with a wildcard character.
        /// </summary>
        public bool ExportPrefixWildcards;
        /// <summary>
        /// List of the skipped field name.
        /// </summary>
        public List<string> SkippedFieldNames;

        /// <summary>
        /// Instance constructor
        /// </summary>
        public AutomatedCSVExportConfiguration()
        {
            // The default encoding is the UTF-8 code page, 65001.
            this.EncodingCodePage = System.Text.Encoding.UTF8.CodePage;
            this.Delimiter = ','; // Comma delimiter
            this.WriteHeader = true;
            this.ExportPrefixWildcards = true;
            // This starts as an empty list, not null. Clone and IsTheSame read its Count and items
            // directly.
            this.SkippedFieldNames = new List<string>();
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        /// <returns>Cloned object.</returns>
        public AutomatedCSVExportConfiguration Clone()
        {
            // SkippedFieldNames is copied into a new list, so edits to the copy's skip list do not
            // reach the original.
            return new AutomatedCSVExportConfiguration()
            {
                EncodingCodePage = this.EncodingCodePage,
                Delimiter = this.Delimiter,
                WriteHeader = this.WriteHeader,
                ExportPrefixWildcards = this.ExportPrefixWildcards,
                SkippedFieldNames = this.SkippedFieldNames.Select(f => f).ToList()
            };
        }

        /// <summary>
        /// Check the identity of 2 configurations.
        /// </summary>
        /// <param name="originalSettings">Compared configuration.</param>
        /// <returns>True, we are identical.</returns>
        public bool IsTheSame(AutomatedCSVExportConfiguration originalSettings)
        {
            // Skipped names compare as a set with matching counts. Order is ignored, and {x, x, y}
            // equals {x, y, y}. The argument must not be null.
            return this.EncodingCodePage == originalSettings.EncodingCodePage &&
                this.Delimiter == originalSettings.Delimiter &&
                this.WriteHeader == originalSettings.WriteHeader &&
                this.ExportPrefixWildcards == originalSettings.ExportPrefixWildcards &&
                this.SkippedFieldNames.Count == originalSettings.SkippedFieldNames.Count &&
                this.SkippedFieldNames.All(f => originalSettings.SkippedFieldNames.Contains(f));
        }
    }

    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerTBExportSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// Sets, if all term bases are exported or only the primary one.
        /// </summary>
        public bool ExportOnlyPrimaryTB;

        /// <summary>
        /// Path rule of the exported file.
        /// </summary>
        public string ExportPathRule;

        /// <summary>
        /// Export format, see <see cref="ExportModes"/>.
        /// </summary>
        public ushort ExportMode;

        /// <summary>
        /// Options of the CSV export.
        /// </summary>
        public AutomatedCSVExportConfiguration CSVExportOptions;

        /// <summary>
        /// Export settings to export path of a termbase above the server (CTB).
        /// </summary>
        public ServerTBExportSettings() : this(AutomatedActionScopes.Project) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerTBExportSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            // By default only the primary term base is exported.
            ExportOnlyPrimaryTB = true;
            // The default rule is folder\term base name-year-month-day_hour-minute. This gives one
            // timestamped file per term base.
            ExportPathRule = string.Format("{0}\\{1}-{2}-{3}-{4}_{5}-{6}",
                RentaZoResourceManager.Instance.GetTrickyString("FolderName.TermBases"),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TBName),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TwoDigitYear),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute)
            );

            // CSV is the default format. CSVExportOptions is used only in that mode, but it is
            // always created.
            this.ExportMode = ExportModes.CSV;

            // These options are always created, so Clone and IsTheSame can call into them without
            // a null check.
            this.CSVExportOptions = new AutomatedCSVExportConfiguration();    
        }

        /// <summary>
        /// Clone this setting settings object.
        /// </summary>
        /// <returns>New copy of this class.</returns>
        public override AutomatedActionSettingsBase Clone()
        {
            // The CSV options are deep-copied through their own Clone, including the skip list.
            return new ServerTBExportSettings(Scope)
            {
                ExportOnlyPrimaryTB = this.ExportOnlyPrimaryTB,
                ExportPathRule = this.ExportPathRule,
                ExportMode = this.ExportMode,
                CSVExportOptions = this.CSVExportOptions.Clone()
            };
        }

        /// <summary>
        /// Check the identity of 2 settings objects.
        /// </summary>
        /// <param name="originalData">Compared settings object.</param>
        /// <returns>True, we are identical.</returns>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            // The "as" cast yields null for other settings types, so such a comparison returns
            // false.
            ServerTBExportSettings originalSettings = originalData as ServerTBExportSettings;

            // The CSV options are compared even when ExportMode is not CSV. Two settings that
            // differ only in unused CSV options are therefore unequal.
            return originalSettings != null &&
                base.IsTheSame(originalData) &&
                ExportOnlyPrimaryTB == originalSettings.ExportOnlyPrimaryTB &&
                ExportPathRule == originalSettings.ExportPathRule &&
                this.ExportMode == originalSettings.ExportMode &&
                this.CSVExportOptions.IsTheSame(originalSettings.CSVExportOptions);
        }

        /// <summary>
        /// Export should be always configured with a specified path. Empty is not an option.
        /// </summary>
        public override bool IsEmpty
        {
            // This is always false, so a term base export is never treated as unset.
            get { return false; }
        }
    
        /// <summary>
        /// Enumeration to select between the supported export files. 
        /// </summary>
        public class ExportModes
        {
            /// <summary>
            /// CSV Export
            /// </summary>
            public const ushort CSV = 0;

            /// <summary>
            /// MultiTermXML Export
            /// </summary>
            public const ushort MultiTermXML = 1;

            /// <summary>
            /// XLSX Export
            /// </summary>
            public const ushort XLSX = 2;
        }
    }
}
