using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The settings of Export LQA action.
	/// </summary>
	[Serializable]
	public class ServerLQAErrorListExportSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Specifies whether all the reports should be saved to the same Excel or not.
		/// </summary>
		public bool AllReportsToOneFile;

		/// <summary>
		/// Specifies which export mode should be exported. 
		/// </summary>
		public ushort ExportMode;

		/// <summary>
		/// Rule followed when exporting LQA error list.
		/// </summary>
		public string ExportPathRule;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLQAErrorListExportSettings"/> class.
		/// </summary>
		public ServerLQAErrorListExportSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLQAErrorListExportSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		public ServerLQAErrorListExportSettings(AutomatedActionScopes scope) : base(scope)
		{
			// Defaults: one combined file, in Excel mode.
			AllReportsToOneFile = true;
			// ExportMode is a plain ushort, so any value can be stored; only 0 (Excel) and 1
			// (Html) are named in ExportModes.
			ExportMode = ExportModes.Excel;
			// This default has no project name placeholder, only folder and timestamp, for example
			// Folder\YY-Month-Day_Hour-Minute.
			ExportPathRule = string.Format("{0}\\{1}-{2}-{3}_{4}-{5}",
				RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("FolderName.LQAErrorList"),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TwoDigitYear),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
				ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute));
		}

		/// <inheritdoc/>
		public override AutomatedActionSettingsBase Clone() =>
			new ServerLQAErrorListExportSettings(Scope)
			{
				AllReportsToOneFile = AllReportsToOneFile,
				ExportMode = ExportMode,				
				ExportPathRule = ExportPathRule
			};

		/// <inheritdoc/>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			ServerLQAErrorListExportSettings settings = originalData as ServerLQAErrorListExportSettings;

			// All three fields take part in the comparison, so changing the mode alone marks the
			// settings as changed.
			return settings != null &&
				   base.IsTheSame(originalData) &&
				   AllReportsToOneFile == settings.AllReportsToOneFile &&
				   ExportMode == settings.ExportMode &&
				   ExportPathRule == settings.ExportPathRule;
		}

		/// <inheritdoc/>
		public override bool IsEmpty => false;

		/// <summary>
		/// Export modes
		/// </summary>
		public class ExportModes
		{
			/// <summary>
			/// Exports displayed comments from this document only (or combine those of multiple documents) as an Excel file.
			/// </summary>
			public const ushort Excel = 0;

			/// <summary>
			/// Exports the reviewers' comments from this document only (or combine those of multiple documents) 
			/// in an HTML compatible format. The HTML format helps to enumerate the problems in a transparent way. 
			/// Adding descriptions and attaching scene shots for each problem to the exported HTML report is the 
			/// most common way to create a LQA Report.
			/// </summary>
			public const ushort Html = 1;
		}
	}
}
