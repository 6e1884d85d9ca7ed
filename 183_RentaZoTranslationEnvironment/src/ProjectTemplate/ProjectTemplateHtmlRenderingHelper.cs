/*
 * Returns the localized Yes or No text for a boolean template option, looking each string up
 * through the resource manager and caching it in a static field.
 */
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	internal static class ProjectTemplateHtmlRenderingHelper
	{
		private static string localizedTrueOptionValue;

		private static string localizedFalseOptionValue;

		public static string GetTrueFalseOptionValue(bool value)
		{
			if (value)
			{
				// A null or empty lookup result is not kept, so the lookup runs again on the next
				// call.
				if (string.IsNullOrEmpty(localizedTrueOptionValue))
				{
					localizedTrueOptionValue = RentaZoResourceManager.Instance.GetTrickyString("TemplateOptions.General.Yes");
				}
				return localizedTrueOptionValue;
			}
			if (string.IsNullOrEmpty(localizedFalseOptionValue))
			{
				localizedFalseOptionValue = RentaZoResourceManager.Instance.GetTrickyString("TemplateOptions.General.No");
			}
			return localizedFalseOptionValue;
		}
	}
}
