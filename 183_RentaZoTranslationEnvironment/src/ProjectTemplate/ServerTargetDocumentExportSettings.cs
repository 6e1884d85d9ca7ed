using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerTargetDocumentExportSettings : ServerDocumentExportSettingsBase
    {
        /// <summary>
        /// Export document settings.
        /// </summary>
        public ServerTargetDocumentExportSettings() : this(AutomatedActionScopes.Documents) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerTargetDocumentExportSettings(AutomatedActionScopes scope)
            : base(scope, string.Format("{0}\\{1}\\{2}\\{3}",
                    RentaZoResourceManager.Instance.GetTrickyString("FolderName.TargetDocuments"),
                    ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DocTrgLangIso3),
                    ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.RelativePath),
                    ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.OrigFileName)
                )
            )
        { }

        /// <summary>
        /// Clone this setting settings object.
        /// </summary>
        /// <returns>New copy of this class.</returns>
        public override AutomatedActionSettingsBase Clone()
        {
            // Only the path rule is copied. The default is folder\target language ISO3\relative
            // path\original file name, which gives one subfolder per target language.
            return new ServerTargetDocumentExportSettings(Scope)
            {
                ExportPathRule = this.ExportPathRule
            };
        }        
    }
}
