namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using System.Collections.Generic;

    /// <summary>
    /// TemplateGenericProjectFlags extension for Html namespace.
    /// </summary>
    internal static class TemplateGenericProjectFlagsExtensions
    {
        /// <summary>
        /// Gets options of TemplateGenericProjectFlags as Html option groups list.
        /// </summary>
        /// <param name="settings">TemplateGenericProjectFlags</param>
        /// <returns>Options as Html option groups list</returns>
        public static List<TemplateOptionGroup> GetOptionsAsHtml(this TemplateGenericProjectFlags settings)
        {
            // Both flags are always listed, rendered as true or false text.
            var nameAndMetaInformationAsHtml = new List<TemplateOptionAsHtml>(2)
                {
                    TemplateOptionAsHtml.WithTrickyLocalization(
                        "NameAndMetaInformation.RecordVersionHistoryOption",
                        settings.RecordVersionHistory),
                    TemplateOptionAsHtml.WithTrickyLocalization(
                        "NameAndMetaInformation.PublishToServer",
                        settings.PublishToServer)
                };

            var result = new List<TemplateOptionGroup>(1) { new TemplateOptionGroup("NameAndMetaInformation.Options", nameAndMetaInformationAsHtml) };
            return result;
        }
    }
}
