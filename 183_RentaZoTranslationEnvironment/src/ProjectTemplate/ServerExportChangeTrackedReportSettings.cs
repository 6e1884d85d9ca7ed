using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Settings of an export change tracked report action.
	/// </summary>
	[Serializable]
	public class ServerExportChangeTrackedReportSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Rule followed when exporting change tracked report.
		/// </summary>
		public string ExportPathRule;

		/// <summary>
		/// Specifies which change tracked reports to export.
		/// </summary>
		public ChangeTrackedReportComparedVersions ComparedVersions;

		/// <summary>
		/// Export change tracked report grouping.
		/// </summary>
		public ChangeTrackedReportDocumentGrouping ReportGrouping;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportChangeTrackedReportSettings"/> class.
		/// </summary>
		public ServerExportChangeTrackedReportSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportChangeTrackedReportSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		public ServerExportChangeTrackedReportSettings(AutomatedActionScopes scope) : base(scope)
		{
			// Defaults: compare reviewer 1 with the translator and write separate files per
			// reviewer.
			ComparedVersions = ChangeTrackedReportComparedVersions.Reviewer1VsTranslator;
			ReportGrouping = ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver;
			// The default file name carries the Reviewer1 placeholder and a literal Review1 tag,
			// matching the default compared versions; if ComparedVersions changes, this default
			// rule still names reviewer 1.
			ExportPathRule = string.Format("{0}\\{1}_Review1_{2}_{3}-{4}-{5}-{6}-{7}",
				RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("FolderName.ChangeTrackDocument"),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectName),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Reviewer1),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Year),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute));
		}

		/// <inheritdoc/>
		public override AutomatedActionSettingsBase Clone() => new ServerExportChangeTrackedReportSettings(Scope)
		{
			ExportPathRule = ExportPathRule,
			ComparedVersions = ComparedVersions,
			ReportGrouping = ReportGrouping
		};

		/// <inheritdoc/>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			// ComparedVersions and ReportGrouping are enums, so == compares their values directly.
			ServerExportChangeTrackedReportSettings settings = originalData as ServerExportChangeTrackedReportSettings;

			return settings != null &&
				   base.IsTheSame(originalData) &&
				   ExportPathRule == settings.ExportPathRule &&
				   ComparedVersions == settings.ComparedVersions &&
				   ReportGrouping == settings.ReportGrouping;
		}

		/// <inheritdoc/>
		public override bool IsEmpty => false;
	}
}
