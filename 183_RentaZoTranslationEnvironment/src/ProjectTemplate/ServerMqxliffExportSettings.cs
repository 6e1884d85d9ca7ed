using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerMQXLIFFExportSettings : MQXLIFFExportSettingsBase
    {
        /// <summary>
        /// Path rule of the exported file.
        /// </summary>
        public string ExportPathRule;

        /// <summary>
        /// Export mapping file settings.
        /// </summary>
        public ServerMQXLIFFExportSettings() : this(AutomatedActionScopes.Documents) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerMQXLIFFExportSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            // The default rule is folder\target language ISO3\relative path\original file name.
            // This mirrors the source folder structure per target language.
            ExportPathRule = string.Format("{0}\\{1}\\{2}\\{3}",
                RentaZoResourceManager.Instance.GetTrickyString("FolderName.MQXLIFF"),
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
            // The three base flags and the path rule are copied. The constructor's default path is
            // replaced by the source's value.
            return new ServerMQXLIFFExportSettings(Scope)
            {
                IncludeSkeletonAndPreview = this.IncludeSkeletonAndPreview,
                IncludeMajorVersionHistory = this.IncludeMajorVersionHistory,
                ExportAsCompressed = ExportAsCompressed,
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
            // The base comparison covers the inherited flags. Only the path rule is checked here.
            ServerMQXLIFFExportSettings originalSettings = originalData as ServerMQXLIFFExportSettings;
            return originalSettings != null &&
                base.IsTheSame(originalData) &&
                ExportPathRule == originalSettings.ExportPathRule;
        }
    }
}
