using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Documents;

namespace RentaZo.Controls.WPF.Common.InlinesLocalization
{
    /// <summary>
    /// Turns an Inlines collection into one marked-up string and back, so its text can be localized as a whole:
    /// runs give their text, line breaks a new line, and the n-th link is written {n:link text}; the links' command
    /// bindings are handed back separately. Written from its callers (LocalizableInlinesTextBlock and the dialogs).
    /// </summary>
    public static class InlinesLocalizationHelper
    {
        private static readonly Regex linkMark = new Regex(@"\{(\d+):([^}]*)\}|\r?\n");

        public static string GetMarkedText(this InlineCollection inlines, out List<Binding> linkCommandBindings)
        {
            linkCommandBindings = new List<Binding>();
            var sb = new StringBuilder();
            foreach (Inline inline in inlines)
            {
                if (inline is Run run)
                {
                    sb.Append(run.Text);
                }
                else if (inline is LineBreak)
                {
                    sb.Append('\n');
                }
                else if (inline is Hyperlink link)
                {
                    sb.Append('{').Append(linkCommandBindings.Count).Append(':').Append(new TextRange(link.ContentStart, link.ContentEnd).Text).Append('}');
                    linkCommandBindings.Add(BindingOperations.GetBinding(link, Hyperlink.CommandProperty));
                }
            }
            return sb.ToString();
        }

        public static void SetMarkedText(this InlineCollection inlines, string markedText, List<Binding> linkCommandBindings = null)
        {
            inlines.Clear();
            markedText = markedText ?? string.Empty;
            int pos = 0;
            foreach (Match m in linkMark.Matches(markedText))
            {
                if (m.Index > pos)
                {
                    inlines.Add(new Run(markedText.Substring(pos, m.Index - pos)));
                }
                if (!m.Groups[1].Success)
                {
                    inlines.Add(new LineBreak());
                }
                else
                {
                    var link = new Hyperlink(new Run(m.Groups[2].Value));
                    int index = int.Parse(m.Groups[1].Value);
                    if (linkCommandBindings != null && index < linkCommandBindings.Count && linkCommandBindings[index] != null)
                    {
                        link.SetBinding(Hyperlink.CommandProperty, linkCommandBindings[index]);
                    }
                    inlines.Add(link);
                }
                pos = m.Index + m.Length;
            }
            if (pos < markedText.Length)
            {
                inlines.Add(new Run(markedText.Substring(pos)));
            }
        }
    }
}
