/*
 * Builds the automated actions section of a project template view as option groups, one group per
 * trigger key. Standard automated actions come first and are filtered by view mode, so only
 * actions that the current mode supports are listed. Each row pairs the encoded action name and
 * scope with settings HTML produced by the action itself. Custom code execution entries follow,
 * with one row per script and no filtering. Both loops share a single set of rendering parameters
 * and a single rendering context. A trigger with an empty list produces no group.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using System;
    using System.Collections.Generic;
    using RentaZo.Common;
    using RentaZo.Common.Utils.PlaceholderResolver;
    using System.Web;
    using WorkflowAutomation.AutomatedActions.Html;

    /// <summary>
    /// Template AutomatedActionInfo extension for Html namespace
    /// </summary>
    internal static class TemplateAutomatedActionsExtensions
    {
        #region AutomatedAction
        /// <summary>
        /// Gets automated actions options as list of Html option groups.
        /// </summary>
        /// <param name="settings">Template Settings</param>
        /// <param name="viewMode">View Mode</param>
        /// <param name="templateVersion">Project Template version</param>
        /// <param name="placeholderResolver">Placeholderresolver</param>
        /// <returns>List of Html option groups</returns>
        public static List<TemplateOptionGroup> GetOptionsAsHtml(
            this TemplateAutomatedActions settings,
            PlaceholderResolver placeholderResolver,
            ProjectTemplateViewModes viewMode,
            int templateVersion)
        {
            var result = new List<TemplateOptionGroup>();
            // Created once and passed to every row's rendering, custom code rows included, so all
            // settings HTML is produced with the same parameters.
            var renderingParameters = new AutomatedActionHtmlRenderingParameters(false, "automation-option", "automation-option-value");
            var renderingContext = new AutomatedActionHtmlRenderingContext(placeholderResolver, viewMode);

            foreach (var keyValuePair in settings.Actions)
            {
                // A trigger with no actions is skipped before any list is built, so it gets no
                // empty group.
                if (keyValuePair.Value.Count == 0)
                {
                    continue;
                }

                var options = new List<TemplateOptionAsHtml>();
                foreach (var info in keyValuePair.Value)
                {
                    // Export actions are always hidden in online mode, even before the support
                    // checks below run.
                    if (info.Type == AutomatedActionTypes.Export && viewMode == ProjectTemplateViewModes.Online)
                    {
                        continue;
                    }

                    // Local mode keeps only types that report local support, and online mode keeps
                    // only types supported on the server; any other mode value passes both checks.
                    if (viewMode == ProjectTemplateViewModes.Local && !info.Type.SupportedLocally())
                    {
                        continue;
                    }

                    if (viewMode == ProjectTemplateViewModes.Online && !info.Type.SupportedOnServer())
                    {
                        continue;
                    }

                    // The label joins the encoded action name, a literal line break and the
                    // localized scope text in parentheses, giving "Name<br/>(scope text)". The
                    // scope name is lowercased before it is formatted in, and the format result is
                    // not encoded here.
                    options.Add(
                        new TemplateOptionAsHtml(
                            HttpUtility.HtmlEncode(info.Type.LocalizedName()) + "<br/>(" + string.Format(
                                RentaZoResourceManager.Instance.GetTrickyString("AutomatedActionScope.ForScope"),
                                info.Settings.Scope.LocalizedName().ToLower()) + ")",
                            info.GetSettingsAsHtml(renderingParameters, renderingContext)));
                }

                // If filtering removed every action for this trigger, no group is added, so an
                // empty group never appears.
                if (options.Count != 0)
                {
                    // The dictionary key is cast to the trigger enum, and that trigger's localized
                    // name becomes the group name.
                    result.Add(TemplateOptionGroup.WithAutomatedActionTrigger((AutomatedActionTriggers)keyValuePair.Key, options));
                }
            }

            foreach (var keyValuePair in settings.CustomCodeExecutionSettings)
            {
                if (keyValuePair.Value.Count == 0)
                {
                    continue;
                }

                var options = new List<TemplateOptionAsHtml>();
                foreach (var info in keyValuePair.Value)
                {
                    // Only the script name is encoded here; the value is the HTML that
                    // CustomCodeExecutionSettingsExtensions builds with the shared rendering
                    // parameters.
                    options.Add(
                        new TemplateOptionAsHtml(
                            HttpUtility.HtmlEncode(info.ScriptName), info.GetOptionsAsHtml(renderingParameters)));
                }

                // Unlike the loop above, no view-mode filtering applies, so every non-empty custom
                // code list yields a group.
                result.Add(TemplateOptionGroup.WithAutomatedActionTrigger((AutomatedActionTriggers)keyValuePair.Key, options));
            }

            return result;
        }

        #endregion
    }
}
