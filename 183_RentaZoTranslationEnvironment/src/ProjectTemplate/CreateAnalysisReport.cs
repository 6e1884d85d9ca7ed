/*
 * Defines the create-analysis-report action and its settings. The action info forwards HTML
 * rendering, with both parameters and context, to its settings, and clones by wrapping a clone of
 * them under the same ActionId. The settings add analysis switches to the export and counting
 * fields inherited through ExportableReportSettingsBase and ReportSettingsBase. The constructor
 * sets their defaults, Clone copies them onto a new instance, and IsTheSame compares them after
 * the base comparison.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class CreateAnalysisReportActionInfo : AutomatedActionInfo
	{
		public CreateAnalysisReportActionInfo() : base()
		{
		}

		public CreateAnalysisReportActionInfo(Guid actionId, CreateAnalysisReportSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// Settings must be a CreateAnalysisReportSettings; for any other type the as cast
			// yields null and the call throws a NullReferenceException.
			return (Settings as CreateAnalysisReportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.CreateAnalysisReport; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new CreateAnalysisReportActionInfo(this.ActionId, this.Settings.Clone() as CreateAnalysisReportSettings);
		}
	}

	/// <summary>
	/// XmlInclude lets XmlSerializer accept a CreateAnalysisReportWithMtSettings wherever this type
	/// is expected.
	/// </summary>
	[XmlInclude(typeof(CreateAnalysisReportWithMtSettings))]
	[Serializable]
	public class CreateAnalysisReportSettings : ExportableReportSettingsBase
	{
		public Boolean UseProjectTMsAndCorpora;
		public Boolean CalculateHomogenity;
		public Boolean IncludeLockedRows;
		//Property is Null sometimes in the MultiDocumentStepDefinition class so let's add this so this would never be null.
		[OptionalField]
		public Boolean ShowWeightedCounts;
		//Property is Null sometimes in the MultiDocumentStepDefinition class so let's add this so this would never be null.
		[OptionalField]
		public Boolean DisableCrossFileRepetition;
		/// <summary>
		/// With OptionalField, serialized data that lacks this field still deserializes. The field
		/// then holds false unless a constructor has run, which would set it to true.
		/// </summary>
		[OptionalField]
		public Boolean RepetitionPreferenceOver100;
		/// <summary>Whether the report is uploaded to the Language Terminal (read by 214's ProjectTemplateSettingsValidator; the server copies in 062/114 hold it too).</summary>
		[OptionalField]
		public Boolean UploadAnalysisReportToLT;

		public CreateAnalysisReportSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		public CreateAnalysisReportSettings(AutomatedActionScopes scope) : base(scope)
		{
			UseProjectTMsAndCorpora = true;
			CalculateHomogenity = true;
			this.DisableCrossFileRepetition = false;
			IncludeLockedRows = false;
			ShowWeightedCounts = false;
			this.RepetitionPreferenceOver100 = true;
			// The default rule is built from a resource string when the object is constructed.
			// Clone overwrites it with the source's rule straight afterwards.
			ExportPathRule = GetDefaultExportPathRule("FolderName.AnalysisReports");
		}

		public override AutomatedActionSettingsBase Clone()
		{
			// Scope goes through the constructor, which first writes the defaults. The initializer
			// then overwrites every one of them, along with the inherited fields, with this
			// instance's values.
			return new CreateAnalysisReportSettings(Scope)
				{
					UseProjectTMsAndCorpora = this.UseProjectTMsAndCorpora,
					CalculateHomogenity = this.CalculateHomogenity,
					DisableCrossFileRepetition = this.DisableCrossFileRepetition,
					IncludeLockedRows = this.IncludeLockedRows,
					TagWordWeight = TagWordWeight, // from base class
					TagCharWeight = TagCharWeight, // from base class
					IncludeSpacesInCharCounts = IncludeSpacesInCharCounts, // from base class
					ShowWeightedCounts = ShowWeightedCounts,
					RepetitionPreferenceOver100 = this.RepetitionPreferenceOver100,
					UploadAnalysisReportToLT = this.UploadAnalysisReportToLT,
					WordCountMode = this.WordCountMode,
					Comment = Comment, // from base class
					ExportToFile = this.ExportToFile,
					SeparateFiles = this.SeparateFiles,
					ExportFormat = this.ExportFormat,
					ExportPathRule = this.ExportPathRule,
					ReportCalculationMode = this.ReportCalculationMode
				};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			CreateAnalysisReportSettings originalSettings = originalData as CreateAnalysisReportSettings;

			// The && chain stops at the first false. A null or foreign argument ends it before
			// base.IsTheSame runs, and base.IsTheSame is checked before the fields below.
			return originalSettings != null && base.IsTheSame(originalData)
				&& this.UseProjectTMsAndCorpora == originalSettings.UseProjectTMsAndCorpora
				&& this.CalculateHomogenity == originalSettings.CalculateHomogenity
				&& this.DisableCrossFileRepetition == originalSettings.DisableCrossFileRepetition
				&& this.IncludeLockedRows == originalSettings.IncludeLockedRows
				&& this.TagWordWeight == originalSettings.TagWordWeight // from base class
				&& this.TagCharWeight == originalSettings.TagCharWeight // from base class
				&& this.IncludeSpacesInCharCounts == originalSettings.IncludeSpacesInCharCounts // from base class
				&& this.ShowWeightedCounts == originalSettings.ShowWeightedCounts
				&& this.RepetitionPreferenceOver100 == originalSettings.RepetitionPreferenceOver100
				&& this.WordCountMode == originalSettings.WordCountMode
				&& this.Comment == originalSettings.Comment // from base class
				&& this.ExportToFile == originalSettings.ExportToFile
				&& this.SeparateFiles == originalSettings.SeparateFiles
				&& this.ExportFormat == originalSettings.ExportFormat
				&& this.ExportPathRule == originalSettings.ExportPathRule
				&& this.ReportCalculationMode == originalSettings.ReportCalculationMode;
		}

		public override bool IsEmpty
		{
			get
			{
				return false; // the analysis report is never "empty" -> skipped
			}
		}
	}
}
