/*
 * Holds the HTML formatting options passed to AutomatedActionInfo.GetSettingsAsHtml: a
 * line-wrapping flag and two CSS class names, fixed in readonly fields when the object is
 * constructed.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public class AutomatedActionHtmlRenderingParameters
    {
        public readonly string OptionClass;
        public readonly string ValueClass;
        public readonly bool WrapLines;

        /// <summary>
        /// The arguments come in the order wrapLines, optionClass, valueClass, which differs from
        /// the order of the fields.
        /// </summary>
        public AutomatedActionHtmlRenderingParameters(bool wrapLines, string optionClass, string valueClass)
        {
            OptionClass = optionClass;
            ValueClass = valueClass;
            WrapLines = wrapLines;
        }
    }
}
