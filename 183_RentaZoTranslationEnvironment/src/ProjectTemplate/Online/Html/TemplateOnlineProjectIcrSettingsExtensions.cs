/*
 * Builds the two reviewer options for the ICR group, showing each configured reviewer name or, if
 * that name is null, one shared localized default.
 */
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.Online.Html
{
	internal static class TemplateOnlineProjectIcrSettingsExtensions
	{
		public static List<TemplateOptionAsHtml> GetOptionsAsHtml(this TemplateOnlineProjectIcrSettings settings)
		{
			// Looked up once per call even when both names are set; both reviewer configs are
			// dereferenced, so neither may be null.
			var defaultReviewerName = RentaZoResourceManager.Instance.GetTrickyString("OnlineProjectSettings.Icr.Default", null);
			return new List<TemplateOptionAsHtml>(2)
			{
				TemplateOptionAsHtml.WithTrickyLocalization(
					"OnlineProjectSettings.Icr.Reviewer1",
					settings.Reviewer1Config.Name ?? defaultReviewerName),
				TemplateOptionAsHtml.WithTrickyLocalization(
					"OnlineProjectSettings.Icr.Reviewer2",
					settings.Reviewer2Config.Name ?? defaultReviewerName),
			};
		}
	}
}
