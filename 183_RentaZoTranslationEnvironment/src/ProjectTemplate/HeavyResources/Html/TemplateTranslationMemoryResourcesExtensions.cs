/*
 * Builds one "TranslationMemories.Header" group with eleven rows. There are four rows each for the
 * working and master TM (naming rule, context type, multiple translations, engine type), then the
 * reverse-TM flag, the automatic reference-TM meta criteria and the individual reference TMs
 * joined by " • ".
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.HeavyResources.Html
{
	internal static class TemplateTranslationMemoryResourcesExtensions
	{
		public static List<TemplateOptionGroup> GetOptionsAsHtml(this TemplateTranslationMemoryResources settings, PlaceholderResolver phResolver)
		{
			RentaZoResourceManager mrm = RentaZoResourceManager.Instance;

			string autoTMsMeta = TemplateHeavyResourcesHtmlRenderingHelper.GetMetaOptions(mrm, settings.MetaMatchType);

			// Naming rules are resolved through the placeholder resolver as in the generic
			// renderer, but without renaming CG placeholders. Null or empty rules pass through
			// unchanged.
			List<TemplateOptionAsHtml> options = new List<TemplateOptionAsHtml>
			{
				TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("TranslationMemories.WorkingTMNamingRule",
					string.IsNullOrEmpty(settings.WorkingTMNamingRule)
							? settings.WorkingTMNamingRule
							: phResolver.GetReplacedString(settings.WorkingTMNamingRule)),
				TemplateOptionAsHtml.WithTrickyLocalization("TranslationMemories.WorkingTMContextType", settings.WorkingTMContextType.ToLocalizedString()),
				TemplateOptionAsHtml.WithTrickyLocalization("TranslationMemories.WorkingTMAllowMultipleTranslations", settings.WorkingTMAllowMultipleTranslations),
				TemplateOptionAsHtml.WithTrickyLocalization("TranslationMemories.WorkingTMEngineType", mrm.GetTrickyString(
					settings.WorkingTMIsNGTM ? "TranslationMemories.TMEngineType.NGTM" : "TranslationMemories.TMEngineType.Classic")),

				TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("TranslationMemories.MasterTMNamingRule",
					string.IsNullOrEmpty(settings.MasterTMNamingRule)
							? settings.MasterTMNamingRule
							: phResolver.GetReplacedString(settings.MasterTMNamingRule)),
				TemplateOptionAsHtml.WithTrickyLocalization("TranslationMemories.MasterTMContextType", settings.MasterTMContextType.ToLocalizedString()),
				TemplateOptionAsHtml.WithTrickyLocalization("TranslationMemories.MasterTMAllowMultipleTranslations", settings.MasterTMAllowMultipleTranslations),
				TemplateOptionAsHtml.WithTrickyLocalization("TranslationMemories.MasterTMEngineType", mrm.GetTrickyString(
					settings.MasterTMIsNGTM ? "TranslationMemories.TMEngineType.NGTM" : "TranslationMemories.TMEngineType.Classic")),

				TemplateOptionAsHtml.WithTrickyLocalization("TranslationMemories.IncludeReverseTMsEnabled", settings.IncludeReverseTMs),

				TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("TranslationMemories.AutomaticReferenceTMs", autoTMsMeta),
				TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("TranslationMemories.IndividualReferenceTMs", string.Join(" • ", settings.AdditionalTMs.Select(tm => tm.ResourceName)))
			};

			// The single group matches the shape the other GetOptionsAsHtml extensions return.
			return new List<TemplateOptionGroup>() { new TemplateOptionGroup("TranslationMemories.Header", options) };
		}
	}
}
