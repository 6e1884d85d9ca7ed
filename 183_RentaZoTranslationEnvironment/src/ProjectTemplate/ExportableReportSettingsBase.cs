/*
 * Adds the shared file-export fields for report settings and a helper that builds their default
 * export path rule.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public abstract class ExportableReportSettingsBase : ReportSettingsBase
	{
		//Properties are Null sometimes in the MultiDocumentStepDefinition class so let's add these so they would never be null.
		[OptionalField]
		public Boolean ExportToFile;
		[OptionalField]
		public Boolean SeparateFiles;
		[OptionalField]
		public Int16 ExportFormat;
		[OptionalField]
		public String ExportPathRule;
		[OptionalField]
		public Int16 ReportCalculationMode;

		protected ExportableReportSettingsBase(AutomatedActionScopes scope) : base(scope)
		{
		}

		protected static String GetDefaultExportPathRule(String folderResourceId)
		{
			// The rule has the form folder, backslash, project, hyphen, date; the "\\" in the
			// literal is a single backslash. For a resource value of Reports, the result is
			// Reports, a backslash, the project-name placeholder, a hyphen and the long-date
			// chunk.
			return String.Format("{0}\\{1}-{2}",
				RentaZoResourceManager.Instance.GetTrickyString(folderResourceId),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectName),
				ProjectTemplatePlaceholderTypeHelper.GetLongDateExportPathRuleChunk());
		}
	}
}
