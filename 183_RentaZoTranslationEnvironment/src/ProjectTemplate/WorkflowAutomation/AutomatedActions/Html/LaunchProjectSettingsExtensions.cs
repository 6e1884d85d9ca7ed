/*
 * Renders launch-project settings as one localized entry for the AttachDistributionFile flag. The
 * helper's output is returned directly, without a ConcatOptions join.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class LaunchProjectSettingsExtensions
	{
		public static string GetSettingsAsHtml(this LaunchProjectSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
		{
			return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LaunchProject.AttachDistributionFileOption", settings.AttachDistributionFile, renderingParameters);
		}
	}
}
