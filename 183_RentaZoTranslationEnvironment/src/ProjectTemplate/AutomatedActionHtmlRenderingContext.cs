/*
 * Carries the placeholder resolver and project template view mode passed to
 * AutomatedActionInfo.GetSettingsAsHtml; the constructor sets both once, and readonly fields keep
 * a context from changing afterwards.
 */
using RentaZo.Common.Utils.PlaceholderResolver;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public class AutomatedActionHtmlRenderingContext
    {
        public readonly IPlaceholderResolver PlaceholderResolver;
        public readonly ProjectTemplateViewModes ViewMode;

        public AutomatedActionHtmlRenderingContext( IPlaceholderResolver placeholderResolver,
                                                    ProjectTemplateViewModes viewMode)
        {
            PlaceholderResolver = placeholderResolver;
            ViewMode = viewMode;
        }
    }
}
