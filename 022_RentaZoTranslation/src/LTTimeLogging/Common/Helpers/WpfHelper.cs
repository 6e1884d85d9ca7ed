using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Text.RegularExpressions;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Translation.LTTimeLogging.Common.Helpers
{
    /// <summary>
    /// Visual-tree and style look-ups of the logging windows (written from their callers; no part holds it).
    /// </summary>
    public static class WpfHelper
    {
        public static T FindVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
            => ExtensionMethods.FindVisualChild<T>(depObj);

        public static T FindVisualParent<T>(this DependencyObject depObj) where T : DependencyObject
            => ExtensionMethods.FindVisualParent<T>(depObj);

        /// <summary>The value the style (or a style it is based on) sets for the named property; default when none.</summary>
        public static T FindSetterValueInStyle<T>(Style style, string propertyName)
        {
            for (var s = style; s != null; s = s.BasedOn)
            {
                var setter = s.Setters.OfType<Setter>().FirstOrDefault(it => it.Property != null && it.Property.Name == propertyName);
                if (setter != null)
                    return (T)setter.Value;
            }
            return default(T);
        }
    }

    /// <summary>
    /// Fills a text block from a template whose placeholders are shown bold (written from its caller,
    /// RoleInput; no part holds it).
    /// </summary>
    public static class PartialStyleTextBlockHelper
    {
        /// <summary>
        /// Replaces <paramref name="inlines"/> with the template's text, each placeholder matching
        /// <paramref name="placeholderPattern"/> (such as "{0}") replaced by its argument in bold.
        /// </summary>
        public static void FillPartiallyBold(InlineCollection inlines, string template, string[] arguments, string placeholderPattern)
        {
            inlines.Clear();
            int pos = 0;
            foreach (Match m in Regex.Matches(template ?? string.Empty, placeholderPattern))
            {
                if (m.Index > pos)
                    inlines.Add(new Run(template.Substring(pos, m.Index - pos)));
                string text = m.Value;
                if (int.TryParse(m.Value.Trim('{', '}'), out int ix) && ix >= 0 && ix < arguments.Length)
                    text = arguments[ix];
                inlines.Add(new Bold(new Run(text)));
                pos = m.Index + m.Length;
            }
            if (template != null && pos < template.Length)
                inlines.Add(new Run(template.Substring(pos)));
        }
    }
}
