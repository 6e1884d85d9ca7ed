using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	///  Describes an abstraction on top of the settings specific to post-translation analysis
	///  so current settings maintain the same API after automation overhaul.
	/// </summary>
	[Serializable]
	public class RunPostTranslationAnalysisActionInfo : AutomatedActionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RunPostTranslationAnalysisActionInfo"/> class.
		/// </summary>
		public RunPostTranslationAnalysisActionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RunPostTranslationAnalysisActionInfo"/> class.
		/// </summary>
		/// <param name="actionId">Action id.</param>
		/// <param name="settings">Settings of the action.</param>
		public RunPostTranslationAnalysisActionInfo(Guid actionId, RunPostTranslationAnalysisSettings settings)
			: base(actionId, settings)
		{
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override AutomatedActionTypes Type => AutomatedActionTypes.RunPostTranslationAnalysis;

		/// <summary>
		/// Gets the settings of the action as HTML markup.
		/// </summary>
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
			AutomatedActionHtmlRenderingContext renderingContext)
			=> (Settings as RunPostTranslationAnalysisSettings).GetSettingsAsHtml(renderingParameters, renderingContext);

		/// <summary>
		/// Clones the current instance of <see cref="RunPostTranslationAnalysisActionInfo"/>.
		/// </summary>
		public override AutomatedActionInfo Clone()
			=> new RunPostTranslationAnalysisActionInfo(ActionId, Settings.Clone() as RunPostTranslationAnalysisSettings);
	}
}
