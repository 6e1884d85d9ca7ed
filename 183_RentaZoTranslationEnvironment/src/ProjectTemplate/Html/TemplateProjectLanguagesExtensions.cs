/*
 * Renders a project template's language settings as two option groups. The first is a named group
 * holding the source language and the comma-joined target languages, each showing "Not set" when
 * empty. The second is an unnamed group of four yes/no matching flags.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using System.Collections.Generic;
    using RentaZo.Common;

    /// <summary>
    /// TemplateProjectLanguages extension for Html namespace.
    /// </summary>
    internal static class TemplateProjectLanguagesExtensions
    {
        /// <summary>
        /// Gets options of TemplateProjectLanguages as Html option groups list.
        /// </summary>
        /// <param name="settings">TemplateProjectLanguages</param>
        /// <returns>Options as Html option groups list</returns>
        public static List<TemplateOptionGroup> GetOptionsAsHtml(this TemplateProjectLanguages settings)
        {
            var result = new List<TemplateOptionGroup>();
            // A null target list is treated as empty and joins to "", which then falls back to
            // "Not set". For example, ["de-DE", "fr-FR"] gives "de-DE, fr-FR".
            var targetLanguages = string.Join(", ", settings.TargetLanguages ?? new List<string>());
            var languages = new List<TemplateOptionAsHtml>(2)
            {
                TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("NameAndMetaInformation.SourceLanguage", settings.SourceLanguage),
                TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("NameAndMetaInformation.TargetLanguages", targetLanguages)
            };

            result.Add(new TemplateOptionGroup("NameAndMetaInformation.Languages", languages));

            // A new list is needed because the first group keeps a reference to the earlier one.
            // The last flag is inverted so the row reads as "show hits", meaning an omit setting
            // of true is displayed as false.
            languages = new List<TemplateOptionAsHtml>(4)
            {
                TemplateOptionAsHtml.WithTrickyLocalization(
                    "NameAndMetaInformation.StrictSubLangMatching",
                    settings.StrictSubLangMatching),
                TemplateOptionAsHtml.WithTrickyLocalization(
                    "NameAndMetaInformation.StrictSubLangMatchingTM",
                    settings.StrictSubLangMatchingTM),
                TemplateOptionAsHtml.WithTrickyLocalization(
                    "NameAndMetaInformation.StrictSubLangMatchingLiveDocs",
                    settings.StrictSubLangMatchingLiveDocs),
                TemplateOptionAsHtml.WithTrickyLocalization(
                    "NameAndMetaInformation.ShowHitsWithNoTargetTerm",
                    !settings.OmitHitsWithNoTargetTerm)
            };

            result.Add(new TemplateOptionGroup(languages));

            return result;
        }
    }
}
