/*
 * Presents one auto-import workflow as display strings for a list. It shows "n/a" for any empty
 * template name, manager name or naming pattern, and a non-empty naming pattern is shown
 * localized.
 */
using System.Linq;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	class CGAutoImportWorkflowViewModel
	{
        public readonly AutoImportWorkflow Model;
        public CGAutoImportWorkflowViewModel(AutoImportWorkflow model, string projectTemplateName, string projectManagerName, string projectNamePattern)
        {
            Model = model;
            ProjectTemplate = string.IsNullOrEmpty(projectTemplateName) ? "n/a" : projectTemplateName;
            ProjectManager = string.IsNullOrEmpty(projectManagerName) ? "n/a" : projectManagerName;
            ProjectNamePattern = string.IsNullOrEmpty(projectNamePattern) ? "n/a" : PlaceholderLocalizationHelper.GetLocalizedNamingRule(projectNamePattern);
        }

        public string Name => Model.Name;

        public string SourceLanguage => Model.SourceLanguage;

        /// <summary>
        /// Target codes are joined in sorted order; e.g. ["fr", "de"] gives "de, fr".
        /// </summary>
        public string TargetLanguages => string.Join(", ", Model.TargetLanguages.OrderBy(l => l));

        public string ProjectTemplate { get; private set; }

        public string ProjectManager { get; private set; }

        public string ProjectNamePattern { get; private set; }
	}
}
