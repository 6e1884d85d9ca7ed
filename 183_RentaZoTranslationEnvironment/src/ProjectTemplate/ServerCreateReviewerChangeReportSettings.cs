using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Settings of a create reviewer change report action.
	/// </summary>
	[Serializable]
	public class ServerCreateReviewerChangeReportSettings : ExportableReportSettingsBase
	{
		/// <summary>
		/// Settings for report creation.
		/// </summary>
		public ReviewerChangeReportCreationSettings ReportSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerCreateReviewerChangeReportSettings"/> class.
		/// </summary>
		public ServerCreateReviewerChangeReportSettings()
			: this(AutomatedActionScopes.Project, (ReviewerChangeReportCreationSettings) null, false, (string) null)
		{
		}

		/// <summary>
		/// Initializes the new instance of the <see cref="ServerCreateReviewerChangeReportSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		/// <param name="settings">Settings for report creation.</param>
		public ServerCreateReviewerChangeReportSettings(AutomatedActionScopes scope,
			ReviewerChangeReportCreationSettings settings = null, bool exportToFile = false,
			string exportPathRule = null) : base(scope)
		{
			// A null exportPathRule selects the default rule, so the parameterless constructor and
			// an explicit null both give the folder-plus-timestamp pattern.
			ExportToFile = exportToFile;
			// The pattern joins folder, project name and date and time parts, for example
			// Folder\Project-Year-Month-Day_Hour-Minute with each part as a placeholder string.
			ExportPathRule = exportPathRule ?? string.Format("{0}\\{1}-{2}-{3}-{4}_{5}-{6}",
					RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("FolderName.ReviewerChangeReport"),
					ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectName),
					ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Year),
					ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
					ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
					ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
					ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute));

			// A null settings argument becomes a fresh object, so Clone can call
			// ReportSettings.Clone without a null check.
			ReportSettings = settings ?? new ReviewerChangeReportCreationSettings();
		}

		/// <inheritdoc />
		public override bool IsEmpty => false;

		/// <inheritdoc />
		public override AutomatedActionSettingsBase Clone() =>
			new ServerCreateReviewerChangeReportSettings(Scope, ReportSettings.Clone(), ExportToFile, ExportPathRule);

		/// <inheritdoc />
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			var settings = originalData as ServerCreateReviewerChangeReportSettings;

			// ReportSettings is compared with ==, so the result depends on how
			// ReviewerChangeReportCreationSettings defines equality.
			return settings != null
			       && base.IsTheSame(originalData)
			       && ReportSettings == settings.ReportSettings;
		}
	}
}
