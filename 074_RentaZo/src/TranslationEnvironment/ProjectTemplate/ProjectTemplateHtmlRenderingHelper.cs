/*
 * Turns a boolean into the localized Yes or No text used for template options. Each string is
 * fetched from the resource manager on first use and then cached in its own static field.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    using RentaZo.Common;

    public static class ProjectTemplateHtmlRenderingHelper
    {
        private static string localizedTrueOptionValue;

        private static string localizedFalseOptionValue;

        public static string GetTrueFalseOptionValue(bool value)
        {
            if (value)
            {
                // A null or empty result counts as not yet cached, so the lookup repeats on each
                // call until a non-empty string comes back.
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
