namespace RentaZo.TranslationEnvironment.ProjectTemplate.LightResources.Html
{
    using System.Collections.Generic;
    using System.Linq;
    using RentaZo.Common;
    using RentaZo.Languages;
    using RentaZo.TranslationEnvironment.ProjectTemplate.Html;

    /// <summary>
    /// Contains extension methods for TemplateLightResources
    /// </summary>
    internal static class TemplateLightResourcesExtensions
    {
        #region language dependent resource settings

        /// <summary>
        /// Gets lang dependent options of light resources settings for the project template.
        /// </summary>
        /// <param name="settings">The light resources settings.</param>
        /// <returns>The options as a list of option groups.</returns>
        public static List<TemplateOptionGroup> GetLangDependentOptionsAsHtml(this TemplateLightResources settings)
        {
            // The localized "Default" text is looked up once and passed to every group that needs
            // a fallback, so all groups show the same wording.
            var defaultText = RentaZoResourceManager.Instance.GetTrickyString("LightResource.Default");

            // The groups are listed in a fixed order, and the overview presents them in that
            // order: resources, segmentation, QA, VeldeVik, then machine translation.
            var result = new List<TemplateOptionGroup>(5)
            {
                GetLightResourceSettings(settings, defaultText),
                GetSegmentationRules(settings, defaultText),
                GetQaSettings(settings, defaultText),
                GetVeldeVikRules(settings),
                GetMachineTranslationSettings(settings, defaultText)
            };

            return result;
        }

        /// <summary>
        /// Gets the language dependent light resource settings (TM and Corpus settings) for the project template.
        /// </summary>
        /// <param name="settings">The light resource settings.</param>
        /// <param name="defaultText">The localized "Default" text.</param>
        /// <returns>The options as an option group</returns>
        private static TemplateOptionGroup GetLightResourceSettings(TemplateLightResources settings, string defaultText)
        {
            // When the TM or corpus setting is null, it shows "Default" rather than "Not set",
            // because a missing entry here means the default resource is used.
            var result = new List<TemplateOptionAsHtml>(2)
            {
                TemplateOptionAsHtml.WithTrickyLocalization(
                    "LightResource.TMSettings",
                    settings.TMSettings == null ? defaultText : settings.TMSettings.ResourceName),
                TemplateOptionAsHtml.WithTrickyLocalization(
                    "LightResource.LiveDocsSettings",
                    settings.CorpusSettings == null ? defaultText : settings.CorpusSettings.ResourceName)
            };

            return new TemplateOptionGroup("LightResource.Settings", result);
        }

        /// <summary>
        /// Gets the segmentation rules for the project template.
        /// </summary>
        /// <param name="settings">The light resource settings.</param>
        /// <param name="defaultText">The localized "Default" text.</param>
        /// <returns>The options as an option group</returns>
        private static TemplateOptionGroup GetSegmentationRules(TemplateLightResources settings, string defaultText)
        {
            var result = new List<TemplateOptionAsHtml>();

            // A null or empty list becomes a single "All" row valued "Default", so the group is
            // never empty. Otherwise there is one row per rule, in list order, labelled with the
            // language display name.
            if (settings.SegmentationRules == null || settings.SegmentationRules.Count == 0)
            {
                result.Add(TemplateOptionAsHtml.WithTrickyLocalization("LightResource.All", defaultText));
            }
            else
            {
                foreach (var rule in settings.SegmentationRules)
                {
                    // Two rules for the same language each produce their own row. They are not
                    // merged, unlike the VeldeVik rules.
                    result.Add(TemplateOptionAsHtml.WithLanguage(new Language(rule.Language), rule.ResourceName));
                }
            }

            return new TemplateOptionGroup("LightResource.SegmentationRules", result);
        }

        /// <summary>
        /// Gets the QA settings for the project template.
        /// </summary>
        /// <param name="settings">The light resource settings.</param>
        /// <param name="defaultText">The localized "Default" text.</param>
        /// <returns>The options as an option group</returns>
        private static TemplateOptionGroup GetQaSettings(TemplateLightResources settings, string defaultText)
        {
            var result = new List<TemplateOptionAsHtml>();

            // Uses the same null-or-empty rule as segmentation: a single "All" row with "Default",
            // otherwise one row per language entry.
            if (settings.QASettings == null || settings.QASettings.Count == 0)
            {
                result.Add(TemplateOptionAsHtml.WithTrickyLocalization("LightResource.All", defaultText));
            }
            else
            {
                foreach (var rule in settings.QASettings)
                {
                    result.Add(TemplateOptionAsHtml.WithLanguage(new Language(rule.Language), rule.ResourceName));
                }
            }

            return new TemplateOptionGroup("LightResource.QASettings", result);
        }

        /// <summary>
        /// Gets the VeldeVik rules for the project template.
        /// </summary>
        /// <param name="settings">The light resource settings.</param>
        /// <returns>The options as an option group</returns>
        private static TemplateOptionGroup GetVeldeVikRules(TemplateLightResources settings)
        {
            var result = new List<TemplateOptionAsHtml>();

            // VeldeVikRules is not null-checked, so it must not be null. Rules sharing a language
            // are merged into one row, with resource names joined by " • " in their original
            // order. For example, two German rules A and B give "German: A • B". An empty list
            // yields a group with no rows.
            foreach (var rule in settings.VeldeVikRules.GroupBy(r => r.Language))
            {
                result.Add(TemplateOptionAsHtml.WithLanguage(new Language(rule.Key), string.Join(" • ", rule.Select(r => r.ResourceName))));
            }

            return new TemplateOptionGroup("LightResource.VeldeVikRules", result);
        }

        /// <summary>
        /// Gets the machine translation settings for the project template.
        /// </summary>
        /// <param name="settings">The light resource settings.</param>
        /// <param name="defaultText">The localized "Default" text.</param>
        /// <returns>The options as an option group</returns>
        private static TemplateOptionGroup GetMachineTranslationSettings(TemplateLightResources settings, string defaultText)
        {
            var result = new List<TemplateOptionAsHtml>();

            // Uses the same null-or-empty rule as segmentation and QA.
            if (settings.MTSettings == null || settings.MTSettings.Count == 0)
            {
                result.Add(TemplateOptionAsHtml.WithTrickyLocalization("LightResource.All", defaultText));
            }
            else
            {
                foreach (var rule in settings.MTSettings)
                {
                    result.Add(TemplateOptionAsHtml.WithLanguage(new Language(rule.Language), rule.ResourceName));
                }
            }

            return new TemplateOptionGroup("LightResource.MTSettings", result);
        }
        #endregion

        #region language independent resource settings

        /// <summary>
        /// Gets lang independent options of light resources settings for the project template.
        /// </summary>
        /// <param name="settings">The light resources settings.</param>
        /// <returns>The options as a list of option groups.</returns>
        public static List<TemplateOptionGroup> GetLangIndependentOptionsAsHtml(this TemplateLightResources settings)
        {
            var manager = RentaZoResourceManager.Instance;
            var defaultText = manager.GetTrickyString("LightResource.Default");

            // LQA and font substitution fall back to "Not set" when the setting or its name is
            // null or empty. The export path rules below fall back to "Default" instead.
            var settingsAsHtml = new List<TemplateOptionAsHtml>(2)
            {
                TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("LightResource.LQASettings", settings.LQASettings?.ResourceName),
                TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
                    "LightResource.FontSubstitutionSettings",
                    settings.FontSubstitution?.ResourceName)
            };

            // Always two entries, file rule first and then folder rule, each replaced by "Default"
            // when null. For example, "Default • MyFolderRule".
            var exportPathRulesName = new List<string>(2)
            {
                settings.FileExportPathRule != null ? settings.FileExportPathRule.ResourceName : defaultText,
                settings.FolderExportPathRule != null ? settings.FolderExportPathRule.ResourceName : defaultText
            };

            settingsAsHtml.Add(TemplateOptionAsHtml.WithTrickyLocalization("LightResource.ExportPathRules", string.Join(" • ", exportPathRulesName)));
            // An empty list joins to an empty string, which the helper turns into "Not set".
            // NonTranslatableLists must not be null.
            settingsAsHtml.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
                "LightResource.NonTranslatable",
                string.Join(" • ", settings.NonTranslatableLists.Select(nt => nt.ResourceName))));
            // Every filter configuration entry must carry a non-null FilterConfig, or this throws.
            settingsAsHtml.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
                "LightResource.FilterConfig",
                string.Join(" • ", settings.FilterConfigurations.Select(f => f.FilterConfig.ResourceName))));

            // This builds a single group reusing the "LightResource.Settings" heading of the
            // language-dependent view.
            var result = new List<TemplateOptionGroup>(1) { new TemplateOptionGroup("LightResource.Settings", settingsAsHtml) };

            return result;
        }
        #endregion
    }
}
