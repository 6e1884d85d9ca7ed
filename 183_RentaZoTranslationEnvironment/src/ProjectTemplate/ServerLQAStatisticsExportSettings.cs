namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	using System;
	using Common.Model;

	/// <summary>
	///  The settings of an Export LQA action.
	/// </summary>
	[Serializable]
	public class ServerLQAStatisticsExportSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Specifies whether all the reports should be saved to the same Excel or not.
		/// </summary>
		public bool AllReportsToOneFile;
		
		/// <summary>
		/// Specifies which staistics mode should be exported. 
		/// </summary>
		public ushort ViewMode;

		/// <summary>
		/// Rule followed when exporting translation document.
		/// </summary>
		public string ExportPathRule;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLQAStatisticsExportSettings"/> class.
		/// </summary>
		public ServerLQAStatisticsExportSettings(): this(AutomatedActionScopes.Documents)
		{
		}

		/// <summary>
		/// Sets up the settings for the given scope with one combined file, statistics view and the
		/// default path.
		/// </summary>
		public ServerLQAStatisticsExportSettings(AutomatedActionScopes scope) : base(scope)
		{
			AllReportsToOneFile = true;
			// ViewMode is a ushort taken from LqaViewModes; the statistics view is the default.
			ViewMode = LqaViewModes.Statistics;
			// The shared default path builder is used with the statistics folder key.
			ExportPathRule = ExportSettingsBase.GetDefaultExportPathRule("FolderName.LQAStatistics");
		}

		/// <inheritdoc/>
		public override AutomatedActionSettingsBase Clone()
		{
			var clonedSettings = new ServerLQAStatisticsExportSettings(Scope)
			{
				AllReportsToOneFile = AllReportsToOneFile,
				ViewMode = ViewMode,				
				ExportPathRule = ExportPathRule
			};

			return clonedSettings;
		}

		/// <inheritdoc/>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			var originalStatisticsSettings = originalData as ServerLQAStatisticsExportSettings;

			return originalStatisticsSettings != null &&
			       base.IsTheSame(originalData) &&
			       AllReportsToOneFile == originalStatisticsSettings.AllReportsToOneFile &&
			       ViewMode == originalStatisticsSettings.ViewMode &&
			       ExportPathRule == originalStatisticsSettings.ExportPathRule;
		}

		/// <inheritdoc/>
		public override bool IsEmpty => false;
	}
}
