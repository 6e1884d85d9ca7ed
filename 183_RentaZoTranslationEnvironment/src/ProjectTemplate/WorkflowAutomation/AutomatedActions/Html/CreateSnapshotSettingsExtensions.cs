/*
 * Renders snapshot action settings as a single comment entry: the stored comment text goes to
 * GetOptionAsHtml, and that result is returned without ConcatOptions.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class CreateSnapshotSettingsExtensions
	{
		public static string GetSettingsAsHtml(this CreateSnapshotSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
		{
			return AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.CreateSnapshot.CommentOption", settings.Comment, renderingParameters);
		}
	}
}
