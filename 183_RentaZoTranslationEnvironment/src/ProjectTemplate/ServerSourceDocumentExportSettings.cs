using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerSourceDocumentExportSettings : ServerDocumentExportSettingsBase
    {
        /// <summary>
        /// Export source documents settings.
        /// </summary>
        public ServerSourceDocumentExportSettings() : this(AutomatedActionScopes.Documents) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerSourceDocumentExportSettings(AutomatedActionScopes scope)
            : base(scope, string.Format("{0}\\{1}\\{2}",
                    RentaZoResourceManager.Instance.GetTrickyString("FolderName.ImportedSourceDocuments"),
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
            // The default path reaches the base through the constructor and is then overwritten
            // with this object's rule. The default itself is folder\relative path\original file
            // name, with no language level, since source documents are shared by all targets.
            return new ServerSourceDocumentExportSettings(Scope)
            {
                ExportPathRule = this.ExportPathRule
            };
        }        
    }
}
