using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerTMExportSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// Sets, if all translation memories are exported or only the primary one.
        /// </summary>
        public bool ExportOnlyMasterTMs;

        /// <summary>
        /// Path rule of the exported file.
        /// </summary>
        public string ExportPathRule;

        /// <summary>
        /// Export Translation memory settings for exporting TMX to path on CTB.
        /// </summary>
        public ServerTMExportSettings() : this(AutomatedActionScopes.Project) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerTMExportSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            // By default only the master translation memories are exported.
            ExportOnlyMasterTMs = true;
            // The default rule is folder\TM target language ISO3\TM
            // name-year-month-day_hour-minute. Files are grouped per target language and stamped
            // to the minute.
            ExportPathRule = string.Format("{0}\\{1}\\{2}-{3}-{4}-{5}_{6}-{7}",
                RentaZoResourceManager.Instance.GetTrickyString("FolderName.TranslationMemories"),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TMTrgLangIso3),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TMName),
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
            // The constructor's default rule is replaced by the copied value.
            return new ServerTMExportSettings(Scope)
            {
                ExportOnlyMasterTMs = ExportOnlyMasterTMs,
                ExportPathRule = ExportPathRule
            };
        }

        /// <summary>
        /// Check the identity of 2 settings objects.
        /// </summary>
        /// <param name="originalData">Compared settings object.</param>
        /// <returns>True, we are identical.</returns>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            ServerTMExportSettings originalSettings = originalData as ServerTMExportSettings;

            // Scope and the other base fields are compared through base.IsTheSame. The two fields
            // below are compared here.
            return originalSettings != null &&
                base.IsTheSame(originalData) &&
                ExportOnlyMasterTMs == originalSettings.ExportOnlyMasterTMs &&
                ExportPathRule == originalSettings.ExportPathRule;
        }

        /// <summary>
        /// Export should be always configured with a specified path. Empty is not an option.
        /// </summary>
        public override bool IsEmpty
        {
            // This is always false, so a TM export is never treated as unset.
            get { return false; }
        }
    }
}
