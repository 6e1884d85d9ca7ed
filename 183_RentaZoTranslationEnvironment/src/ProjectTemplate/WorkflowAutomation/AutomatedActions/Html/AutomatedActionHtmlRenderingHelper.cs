/*
 * Builds the HTML for automated-action settings summaries. Every option becomes a label span and a
 * value span with the CSS classes from the rendering parameters, and the options are joined into
 * one string. The GetLocalizedOptionAsHtml overloads turn a string key, a bool or a key list into
 * display text. All of them end in the three-argument GetOptionAsHtml, which localizes the label
 * and escapes both parts.
 */
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.WebTools;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

internal static class AutomatedActionHtmlRenderingHelper
{
    internal static string ConcatOptions( List<string> options, AutomatedActionHtmlRenderingParameters renderingParameters )
    {
        // With WrapLines each option goes on its own line; otherwise the options share one line
        // with bullet separators. An empty list gives an empty string.
        string optionSeparator = renderingParameters.WrapLines ? "<br/>" : " • ";

        return string.Join(optionSeparator, options);
    }

    internal static string GetLocalizedOptionAsHtml( string option, string value, AutomatedActionHtmlRenderingParameters renderingParameters ) =>
        GetOptionAsHtml(option, RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(value), renderingParameters);

    internal static string GetLocalizedOptionAsHtml( string option, bool value, AutomatedActionHtmlRenderingParameters renderingParameters ) =>
        GetOptionAsHtml(option, ProjectTemplateHtmlRenderingHelper.GetTrueFalseOptionValue(value), renderingParameters);

    internal static string GetLocalizedOptionAsHtml( string option, IReadOnlyList<string> values, AutomatedActionHtmlRenderingParameters renderingParameters ) =>
        GetOptionAsHtml(option, string.Join(", ", values.Select(value => RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(value))), renderingParameters);

    /// <summary>
    /// valueKey names a localized format string whose placeholder receives the localized values
    /// joined by commas.
    /// </summary>
    internal static string GetLocalizedOptionAsHtml( string option, string valueKey, IReadOnlyList<string> values, AutomatedActionHtmlRenderingParameters renderingParameters ) =>
        GetOptionAsHtml(option, string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(valueKey), string.Join(", ", values.Select(value => RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(value)))), renderingParameters);

    internal static string GetOptionAsHtml( string option, string valueKey, object[] value, AutomatedActionHtmlRenderingParameters renderingParameters ) =>
        GetOptionAsHtml(option, string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(valueKey), value), renderingParameters);

    /// <summary>
    /// The value is only escaped here, not localized, so callers pass finished text. Escaping
    /// happens once, here, so inputs should not be escaped beforehand.
    /// </summary>
    internal static string GetOptionAsHtml( string option, string value, AutomatedActionHtmlRenderingParameters renderingParameters ) =>
        $"<span class=\"{renderingParameters.OptionClass}\">{HTMLEncodingHelper.EscapeHtml( RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(option)) } </span><span class=\"{ renderingParameters.ValueClass}\">{ HTMLEncodingHelper.EscapeHtml(value) }</span>";
}
