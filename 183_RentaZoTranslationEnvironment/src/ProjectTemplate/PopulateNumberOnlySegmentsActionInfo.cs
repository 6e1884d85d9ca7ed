/*
 * Defines the populate-number-only-segments action info, which reports
 * AutomatedActionTypes.PopulateNumberOnlySegments and works through its
 * PopulateNumberOnlySegmentsSettings.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class PopulateNumberOnlySegmentsActionInfo : AutomatedActionInfo
	{
		public PopulateNumberOnlySegmentsActionInfo() : base()
		{
		}

		public PopulateNumberOnlySegmentsActionInfo(Guid actionId, PopulateNumberOnlySegmentsSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// Only the rendering parameters are passed on, and the context is dropped. Settings
			// must be a PopulateNumberOnlySegmentsSettings or the call throws.
			return (Settings as PopulateNumberOnlySegmentsSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.PopulateNumberOnlySegments; }
		}

		public override AutomatedActionInfo Clone()
		{
			// The copy keeps the same ActionId and holds a clone of the settings rather than the
			// same settings object.
			return new PopulateNumberOnlySegmentsActionInfo(this.ActionId, this.Settings.Clone() as PopulateNumberOnlySegmentsSettings);
		}
	}
}
