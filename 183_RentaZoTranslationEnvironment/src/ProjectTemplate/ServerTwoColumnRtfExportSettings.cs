using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerTwoColumnRTFExportSettings : TwoColumnRTFExportSettingsBase
    {
        /// <summary>
        /// Path rule of the exported file.
        /// </summary>
        public string ExportPathRule;

        /// <summary>
        /// Export two column RTF file settings.
        /// </summary>
        public ServerTwoColumnRTFExportSettings() : this(AutomatedActionScopes.Documents) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerTwoColumnRTFExportSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            // The default rule is folder\target language ISO3\relative path\original file name,
            // the same layout as the table and MQXLIFF exports.
            ExportPathRule = String.Format("{0}\\{1}\\{2}\\{3}",
                RentaZoResourceManager.Instance.GetTrickyString("FolderName.TwoColumnRTF"),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DocTrgLangIso3),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.RelativePath),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.OrigFileName)
                );
        }
        
        /// <summary>
        /// Clone this setting settings object.
        /// </summary>
        /// <returns>New copy of this class.</returns>
        public override AutomatedActionSettingsBase Clone()
        {
            // All eight RTF options and the path rule are copied, overwriting the constructor
            // defaults.
            return new ServerTwoColumnRTFExportSettings(Scope)
            {
                ExportAllDocToSingleRTF = this.ExportAllDocToSingleRTF,
                ExportComment = this.ExportComment,
                ExportSegStatus = this.ExportSegStatus,
                ExportLockedSegments = this.ExportLockedSegments,
                FormatTagsWithStyle = this.FormatTagsWithStyle,
                ExportITagsFullText = this.ExportITagsFullText,
                ExportTwoTargetColumn = this.ExportTwoTargetColumn,
                SecondTargetColumnEmpty = this.SecondTargetColumnEmpty,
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
            // The "as" cast yields null for other settings types, so such a comparison returns
            // false.
            ServerTwoColumnRTFExportSettings originalSettings = originalData as ServerTwoColumnRTFExportSettings;
            // The base compares the RTF options. Only the path rule is added here.
            return originalSettings != null &&
                base.IsTheSame(originalData) &&
                ExportPathRule == originalSettings.ExportPathRule;
        }
    }
}
