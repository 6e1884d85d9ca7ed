/*
 * Builds the single HTML option group for a template's heavy-resource settings. The type argument
 * T selects the localization keys through GetOptionNames. Three rows follow: the resolved naming
 * rule, the automatic-resource meta criteria and the list of resources. For term bases that list
 * is ordered by Rank and numbered, and for other types it keeps its stored order without numbers.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.HeavyResources.Html
{
	internal static class TemplateHeavyResourcesExtensions
	{
		/// <summary>
		/// Always returns a list with exactly one group, which TemplateTermBaseResourcesExtensions
		/// relies on when it indexes the result at 0.
		/// </summary>
		public static List<TemplateOptionGroup> GetOptionsAsHtml<T>(this TemplateHeavyResources<T> settings, PlaceholderResolver phResolver)
			where T : TemplateHeavyResourceInfo
		{
			List<TemplateOptionGroup> ret = new List<TemplateOptionGroup>();

			RentaZoResourceManager mrm = RentaZoResourceManager.Instance;

			List<TemplateOptionAsHtml> options = new List<TemplateOptionAsHtml>();

			GetOptionNames<T>(out string heavyResourceName, out string namingRuleTrickyString, out string automaticResourcesTrickyString, out string additionalResourcesTrickyString);

			// A null or empty rule is passed on unchanged. Otherwise the resolver runs first, and
			// the three CG placeholders are then renamed to their CMS forms, so renaming affects
			// only placeholders the resolver left in the text.
			options.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(namingRuleTrickyString,
				string.IsNullOrEmpty(settings.NamingRule)
					? settings.NamingRule
					: phResolver.GetReplacedString(settings.NamingRule)
								.Replace(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CGConnectionName), "{CMSConnectionName}")
								.Replace(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CGProjectId), "{CMSOrderId}")
								.Replace(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CGProjectName), "{CMSOrderName}")));

			string metaCriteria = TemplateHeavyResourcesHtmlRenderingHelper.GetMetaOptions(mrm, settings.MetaMatchType);

			options.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
				automaticResourcesTrickyString,
				metaCriteria));

			// The cast goes through object so the generic item can be converted to
			// TemplateTBResourceInfo. For example, A with rank 2 and B with rank 1 give "1. B • 2.
			// A".
			if (typeof(T) == typeof(TemplateTBResourceInfo))
			{
				options.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
					additionalResourcesTrickyString,
					string.Join(" • ", settings.Resources.OrderBy(r => ((object)r as TemplateTBResourceInfo).Rank).Select((tm, i) => $"{i + 1}. {tm.ResourceName}"))));
			}
			else
			{
				options.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
						additionalResourcesTrickyString,
						string.Join(" • ", settings.Resources.Select(tm => tm.ResourceName))));
			}

			ret.Add(new TemplateOptionGroup(heavyResourceName, options));

			return ret;
		}

		/// <summary>
		/// Keys are chosen by exact type, so a subclass of one of these info types falls through to
		/// the empty keys.
		/// </summary>
		private static void GetOptionNames<T>(out string heavyResourceName, out string namingRuleTrickyString, out string automaticResourcesTrickyString,
			out string additionalResourcesTrickyString) where T : TemplateHeavyResourceInfo
		{
			if (typeof(T) == typeof(TemplateTBResourceInfo))
			{
				heavyResourceName = "TermBases.Header";
				namingRuleTrickyString = "TermBases.TBNamingRule";
				automaticResourcesTrickyString = "TermBases.AutomaticTBs";
				additionalResourcesTrickyString = "TermBases.TBs";
			}
			else if (typeof(T) == typeof(TemplateCorpusResourceInfo))
			{
				heavyResourceName = "LiveDocs.Header";
				namingRuleTrickyString = "LiveDocs.LiveDocsNamingRule";
				automaticResourcesTrickyString = "LiveDocs.AutomaticLiveDocs";
				additionalResourcesTrickyString = "LiveDocs.AdditionalLiveDocs";
			}
			else if (typeof(T) == typeof(TemplateMuseResourceInfo))
			{
				heavyResourceName = "Muses.Header";
				namingRuleTrickyString = "Muses.MuseNamingRule";
				automaticResourcesTrickyString = "Muses.AutomaticMuse";
				additionalResourcesTrickyString = "Muses.AdditionalMuses";
			}
			else
			{
				// Any other T gets empty keys for the header and all three rows.
				heavyResourceName = "";
				namingRuleTrickyString = "";
				automaticResourcesTrickyString = "";
				additionalResourcesTrickyString = "";
			}
		}
	}
}
