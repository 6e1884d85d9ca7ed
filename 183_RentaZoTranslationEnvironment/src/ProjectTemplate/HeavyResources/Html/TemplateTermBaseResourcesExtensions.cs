/*
 * Reuses the generic heavy-resource renderer for term bases and appends the AddMissingLanguages
 * row.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.HeavyResources.Html
{
	internal static class TemplateTermBaseResourcesExtensions
	{
		public static List<TemplateOptionGroup> GetOptionsAsHtml(this TemplateTermBaseResources settings, PlaceholderResolver phResolver)
		{
			List<TemplateOptionGroup> groups = TemplateHeavyResourcesExtensions.GetOptionsAsHtml<TemplateTBResourceInfo>(settings, phResolver);
			// Indexing at 0 depends on the generic renderer returning exactly one group.
			groups[0].Options.Add(TemplateOptionAsHtml.WithTrickyLocalization("TermBases.AddMissingLanguages", settings.AddMissingLanguages));
			return groups;
		}
	}
}
