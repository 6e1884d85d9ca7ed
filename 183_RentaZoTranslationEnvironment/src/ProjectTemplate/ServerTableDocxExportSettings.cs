using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerTableDocxExportSettings : TableDocxExportSettingsBase
    {
        /// <summary>
        /// This field initializer runs before the base constructor, so the default rule is in place
        /// for every constructor. The rule is folder\target language ISO3\relative path\original
        /// file name.
        /// </summary>
        private string exportPathRule =
                String.Format("{0}\\{1}\\{2}\\{3}",
                RentaZoResourceManager.Instance.GetTrickyString("FolderName.TableDocx"),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DocTrgLangIso3),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.RelativePath),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.OrigFileName)
                );

        /// <summary>
        /// Export document table settings.
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerTableDocxExportSettings(AutomatedActionScopes scope) :
            base(scope)
        {
        }

        /// <summary>
        /// This is a property rather than a field. Serialization stores the backing field
        /// exportPathRule.
        /// </summary>
        public string ExportPathRule
        {
            get { return exportPathRule; }
            set { exportPathRule = value; }
        }

        /// <summary>
        /// Export document table export settings.
        /// </summary>
        public ServerTableDocxExportSettings() : this(AutomatedActionScopes.Documents) { }

        /// <summary>
        /// Clone this setting settings object.
        /// </summary>
        /// <returns>New copy of this class.</returns>
        public override AutomatedActionSettingsBase Clone()
        {
            // All eight table options and the path rule are copied. The default path from the
            // constructor is overwritten.
            return new ServerTableDocxExportSettings(Scope)
            {
                ExportAllDocToSingleDocx = this.ExportAllDocToSingleDocx,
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
            // The table options are compared by the base. Only the path rule is added here.
            ServerTableDocxExportSettings originalSettings = originalData as ServerTableDocxExportSettings;
            return originalSettings != null &&
                base.IsTheSame(originalData) &&
                ExportPathRule == originalSettings.ExportPathRule;
        }
    }
}
