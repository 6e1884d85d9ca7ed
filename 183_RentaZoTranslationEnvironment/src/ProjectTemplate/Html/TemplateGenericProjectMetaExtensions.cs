/*
 * Renders a project template's naming rule, metadata fields and description as three option groups
 * in a fixed order. The naming rule is first resolved through the placeholder resolver when one is
 * supplied. Three placeholder strings are then rewritten to fixed brace-wrapped names for display.
 * Each metadata field goes through GetMetaDataOptions. That method shows the set value; if no
 * value is set but predefined values exist, it shows a localized header followed by those values
 * from CreatePredefValuesAsString. An empty naming rule or description shows the "Not set" text.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using RentaZo.Common;
    using RentaZo.Common.Utils.PlaceholderResolver;

    /// <summary>
    /// TemplateGenericProjectMeta extension for Html namespace.
    /// </summary>
    internal static class TemplateGenericProjectMetaExtensions
    {
        #region TemplateGenericProjectMeta

        /// <summary>
        /// Gets options of TemplateGenericProjectMeta as Html option groups list.
        /// </summary>
        /// <param name="settings">TemplateGenericProjectMeta</param>
        /// <param name="phResolver">PlaceholderResolver</param>
        /// <returns>Options as Html option groups list</returns>
        public static List<TemplateOptionGroup> GetOptionsAsHtml(
           this TemplateGenericProjectMeta settings,
           IPlaceholderResolver phResolver)
        {
            var result = new List<TemplateOptionGroup>();
            var mrm = RentaZoResourceManager.Instance;

            var nameAndMetaInformationAsHtml = new List<TemplateOptionAsHtml>();
            // A null or empty rule skips resolution and reaches the fallback below unchanged, so
            // it is displayed as "Not set".
            var namingRuleValue = settings.NamingRule;
            if (!string.IsNullOrEmpty(settings.NamingRule))
            {
                // A null resolver is accepted, and in that case the stored rule is used as is.
                namingRuleValue = phResolver != null ? phResolver.GetReplacedString(settings.NamingRule) : settings.NamingRule;
                // Rewriting runs on the resolved string, so it affects only placeholder strings
                // that are still present after resolution. For example, a remaining CGProjectId
                // placeholder displays as "{CMSOrderId}".
                namingRuleValue = namingRuleValue
                    .Replace(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CGConnectionName), "{CMSConnectionName}")
                    .Replace(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CGProjectId), "{CMSOrderId}")
                    .Replace(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CGProjectName), "{CMSOrderName}");
            }

            nameAndMetaInformationAsHtml.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet("NameAndMetaInformation.ProjectName", namingRuleValue));
            // The first and last groups have no name, and only the metadata group gets a localized
            // heading.
            result.Add(new TemplateOptionGroup(nameAndMetaInformationAsHtml));

            // Rows are always listed in the order project, client, domain, subject, one row per
            // field.
            nameAndMetaInformationAsHtml = new List<TemplateOptionAsHtml>(4)
                {
                    GetMetaDataOptions(mrm, "NameAndMetaInformation.Project", settings.ProjectId, settings.PredefinedValuesForProjectId),
                    GetMetaDataOptions(mrm, "NameAndMetaInformation.Client", settings.Client, settings.PredefinedValuesForClient),
                    GetMetaDataOptions(mrm, "NameAndMetaInformation.Domain", settings.Domain, settings.PredefinedValuesForDomain),
                    GetMetaDataOptions(mrm, "NameAndMetaInformation.Subject", settings.Subject, settings.PredefinedValuesForSubject)
                };

            result.Add(new TemplateOptionGroup("NameAndMetaInformation.MetaData", nameAndMetaInformationAsHtml));

            nameAndMetaInformationAsHtml = new List<TemplateOptionAsHtml>(1)
                {
                    TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
                        "NameAndMetaInformation.Description",
                        settings.Description)
                };

            result.Add(new TemplateOptionGroup(nameAndMetaInformationAsHtml));

            return result;
        }

        #endregion

        /// <summary>
        /// Gets meta data options value as TemplateOptionAsHtml.
        /// </summary>
        /// <param name="manager">Rentazo resource manager</param>
        /// <param name="key">Meta data option name</param>
        /// <param name="metaDataValue">Value of the meta data options</param>
        /// <param name="preDefValues">Pre defined values</param>
        /// <returns>Options as TemplateOptionAsHtml</returns>
        private static TemplateOptionAsHtml GetMetaDataOptions(
           RentaZoResourceManager manager,
           string key,
           string metaDataValue,
           List<string> preDefValues)
        {
            // preDefValues must not be null because Count is read directly. With no predefined
            // values, an empty metadata value falls back to "Not set".
            if (preDefValues.Count == 0)
            {
                return TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(key, metaDataValue);
            }

            // A set value always wins over the predefined list. The header-plus-values text is
            // used only when the value is null or empty, so the "Not set" fallback is not used on
            // this path.
            var value = string.IsNullOrEmpty(metaDataValue) ? CreatePredefValuesAsString(manager, key, preDefValues) : metaDataValue;
            return TemplateOptionAsHtml.WithTrickyLocalization(key, value);
        }

        /// <summary>
        /// Merge pre defined values as string.
        /// </summary>
        /// <param name="manager">Rentazo resource manager</param>
        /// <param name="key">Meta data option name</param>
        /// <param name="predefValues">Pre defined values</param>
        /// <returns>Pre defined values as string</returns>
        private static string CreatePredefValuesAsString(RentaZoResourceManager manager, string key, List<string> predefValues)
        {
            var builder = new StringBuilder();
            // The header format receives the option's own localized label as its argument, so each
            // field gets a header that names it.
            builder.Append(string.Format(manager.GetTrickyString("NameAndMetaInformation.PredefValuesHeader"), manager.GetTrickyString(key)));

            // Values are joined with "; " and no trailing separator. For example, ["A", "B", "C"]
            // appends "A; B; C" straight after the header, with no separator added between the
            // header and the first value.
            for (var i = 0; i < predefValues.Count; i++)
            {
                builder.Append(predefValues[i]);

                if (i < predefValues.Count - 1)
                {
                    builder.Append("; ");
                }
            }

            return builder.ToString();
        }
    }
}
