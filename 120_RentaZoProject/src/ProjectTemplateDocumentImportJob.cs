using System.Collections.Generic;
using RentaZo.Controls;
using RentaZo.Project.TranslationDocImportExport;

namespace RentaZo.Project
{
	/// <summary>
	/// Imports the files chosen in the new project wizard into a project just created from a template, with the
	/// template's filter configurations. No part holds it: written from its caller (CreateProjectFromTemplateJob).
	/// </summary>
	internal class ProjectTemplateDocumentImportJob : LocalImportController
	{
		private readonly List<string> filePaths;
		private LocalProjectTemplateFilterConfigHelper templateFilterConfigHelper;

		public ProjectTemplateDocumentImportJob(ProjectDocument projectDocument, List<string> filePaths)
			: base(projectDocument, null)
		{
			this.filePaths = filePaths;
		}

		/// <summary>
		/// The template's filter configurations given to Prepare: the project's template manager is set up only
		/// after the import.
		/// </summary>
		protected override LocalProjectTemplateFilterConfigHelper TemplateFilterConfigHelper
		{
			get { return templateFilterConfigHelper ?? base.TemplateFilterConfigHelper; }
		}

		/// <summary>
		/// Prepares the import of the files (relative to baseFolder) with the template's filter configurations and
		/// the project's export path rule; dialogs open over the last activated window. False when nothing is left
		/// to import or a step is cancelled.
		/// </summary>
		public bool Prepare(LocalProjectTemplateFilterConfigHelper filterConfigHelper, ExportPath.ExportPathRule exportPathRule, string baseFolder)
		{
			templateFilterConfigHelper = filterConfigHelper;
			SourceFiles = filePaths.ToArray();
			ExportPathRule = exportPathRule;
			BasePath = baseFolder;
			return Prepare(ParentFormManager.LastActivatedForm);
		}
	}
}
