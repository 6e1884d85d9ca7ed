/*
 * Defines the create-progress-report action and its settings, which add no fields to
 * ReportSettingsBase. The action info forwards HTML rendering to the settings with the rendering
 * parameters only, dropping the context. It clones by wrapping a settings clone under the same
 * ActionId. The settings' Clone and IsTheSame copy and compare the five inherited counting and
 * comment fields.
 */
using System;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class CreateProgressReportActionInfo : AutomatedActionInfo
	{
		public CreateProgressReportActionInfo() : base()
		{
		}

		public CreateProgressReportActionInfo(Guid actionId, CreateProgressReportSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// Settings must be a CreateProgressReportSettings; otherwise the as cast yields null
			// and the call throws.
			return (Settings as CreateProgressReportSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.CreateProgressReport; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new CreateProgressReportActionInfo(this.ActionId, this.Settings.Clone() as CreateProgressReportSettings);
		}
	}

	[Serializable]
	public class CreateProgressReportSettings : ReportSettingsBase
	{
		public CreateProgressReportSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		public CreateProgressReportSettings(AutomatedActionScopes scope) : base(scope)
		{
		}

		public override AutomatedActionSettingsBase Clone()
		{
			return new CreateProgressReportSettings(Scope)
			{
				TagWordWeight = this.TagWordWeight,
				TagCharWeight = this.TagCharWeight,
				IncludeSpacesInCharCounts = this.IncludeSpacesInCharCounts,
				WordCountMode = this.WordCountMode,
				Comment = this.Comment
			};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			CreateProgressReportSettings originalSettings = originalData as CreateProgressReportSettings;

			// The argument must be this type or a subclass of it. Null or any other type yields
			// false before base.IsTheSame runs, and the inherited fields are compared only after
			// the base check passes.
			return originalSettings != null && base.IsTheSame(originalData)
				&& this.TagWordWeight == originalSettings.TagWordWeight
				&& this.TagCharWeight == originalSettings.TagCharWeight
				&& this.IncludeSpacesInCharCounts == originalSettings.IncludeSpacesInCharCounts
				&& this.WordCountMode == originalSettings.WordCountMode
				&& this.Comment == originalSettings.Comment;
		}

		public override bool IsEmpty
		{
			get
			{
				return false; // the progress report is never "empty" -> skipped
			}
		}
	}
}
