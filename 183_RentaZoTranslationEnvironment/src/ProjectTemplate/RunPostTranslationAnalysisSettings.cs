using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Settings of a post-translation analysis action.
	/// </summary>
	[Serializable]
	public class RunPostTranslationAnalysisSettings : ExportableReportSettingsBase
	{
		/// <summary>
		/// Indicates if repetitions must be considered as more preferable over 100% matches.
		/// </summary>
		[OptionalField] 
		public bool RepetitionPreferenceOver100;

		/// <summary>
		/// Initializes a new instance of the <see cref="RunPostTranslationAnalysisSettings"/> class.
		/// </summary>
		public RunPostTranslationAnalysisSettings()
			: this(AutomatedActionScopes.Documents)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RunPostTranslationAnalysisSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		public RunPostTranslationAnalysisSettings(AutomatedActionScopes scope)
			: base(scope)
		{
			// The default path rule is resolved from a resource key at construction, so a new
			// instance carries the rule for the current resources; a clone overwrites it with the
			// source value.
			ExportPathRule = GetDefaultExportPathRule("FolderName.PostTranslationAnalysisReports");
		}

		/// <summary>
		/// Creates a clone of current settings object.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public override AutomatedActionSettingsBase Clone()
		{
			// Every field shown in IsTheSame is copied here as well; a field added to one list but
			// not the other makes a clone compare as different from its source.
			RunPostTranslationAnalysisSettings clonedSettings = new RunPostTranslationAnalysisSettings(Scope)
			{
				TagWordWeight = TagWordWeight,
				TagCharWeight = TagCharWeight,
				IncludeSpacesInCharCounts = IncludeSpacesInCharCounts,
				RepetitionPreferenceOver100 = RepetitionPreferenceOver100,
				WordCountMode = WordCountMode,
				Comment = Comment,
				ExportToFile = ExportToFile,
				SeparateFiles = SeparateFiles,
				ExportPathRule = ExportPathRule,
				ExportFormat = ExportFormat,
				ReportCalculationMode = ReportCalculationMode,
			};

			return clonedSettings;
		}

		/// <summary>
		/// Compares the current instance to the specified instance.
		/// </summary>
		/// <param name="originalData">The instance to compare to.</param>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			RunPostTranslationAnalysisSettings settings = originalData as RunPostTranslationAnalysisSettings;

			// The type check comes first so a different settings type yields false instead of a
			// null dereference; the base comparison then covers the shared fields.
			return settings != null &&
				   base.IsTheSame(originalData) &&
				   RepetitionPreferenceOver100 == settings.RepetitionPreferenceOver100 &&
				   TagWordWeight == settings.TagWordWeight &&
				   TagCharWeight == settings.TagCharWeight &&
				   IncludeSpacesInCharCounts == settings.IncludeSpacesInCharCounts &&
				   WordCountMode == settings.WordCountMode &&
				   Comment == settings.Comment &&
				   ExportToFile == settings.ExportToFile &&
				   SeparateFiles == settings.SeparateFiles &&
				   ExportPathRule == settings.ExportPathRule &&
				   ExportFormat == settings.ExportFormat &&
				   ReportCalculationMode == settings.ReportCalculationMode;
		}

		/// <inheritdoc/>
		public override bool IsEmpty => false;
	}
}
