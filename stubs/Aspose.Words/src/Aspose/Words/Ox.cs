// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>Small Open XML helpers shared by the stand-in's classes.</summary>
    internal static class Ox
    {
        /// <summary>Replaces the parent's child of type T by the given one (none when null), in schema order.</summary>
        internal static void Set<T>(OpenXmlCompositeElement parent, T child) where T : OpenXmlElement
        {
            parent.RemoveAllChildren<T>();
            if (child != null)
                parent.AddChild(child);
        }

        /// <summary>The parent's child of type T, added in schema order when missing.</summary>
        internal static T Get<T>(OpenXmlCompositeElement parent) where T : OpenXmlElement, new()
        {
            T child = parent.GetFirstChild<T>();
            if (child == null)
                parent.AddChild(child = new T());
            return child;
        }

        internal static bool On(W.OnOffType value) => value != null && (value.Val == null || value.Val.Value);

        /// <summary>
        /// Text as Word shows it: tabs as \t, line breaks as \v, page breaks as \f, the end of a
        /// paragraph as \r, or \a for the last paragraph of a cell, and \a after each table row.
        /// Field codes and phonetic guide text are left out.
        /// </summary>
        internal static string Text(OpenXmlElement element)
        {
            var sb = new StringBuilder();
            AppendText(element, sb);
            return sb.ToString();
        }

        private static void AppendText(OpenXmlElement e, StringBuilder sb)
        {
            switch (e)
            {
                case W.Text t: sb.Append(t.Text); return;
                case W.DeletedText t: sb.Append(t.Text); return;
                case W.TabChar _: sb.Append('\t'); return;
                case W.Break b: sb.Append(b.Type != null && b.Type.Value == W.BreakValues.Page ? '\f' : '\v'); return;
                case W.CarriageReturn _: sb.Append('\v'); return;
                case W.RubyContent _: return;
            }
            foreach (OpenXmlElement child in e.ChildElements)
                AppendText(child, sb);
            if (e is W.Paragraph)
                sb.Append(e.Parent is W.TableCell && !e.ElementsAfter().OfType<W.Paragraph>().Any() ? '\a' : '\r');
            else if (e is W.TableRow)
                sb.Append('\a');
        }
    }
}
