// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>The items of a shape's Text element in order.</summary>
    public class FormatTxtCollection : IEnumerable<FormatTxt>
    {
        private readonly List<FormatTxt> items = new List<FormatTxt>();
        internal bool changed;

        internal FormatTxtCollection(XElement text)
        {
            foreach (var node in text?.Nodes() ?? Enumerable.Empty<XNode>())
            {
                if (node is XText run)
                    items.Add(new Txt(run.Value));
                else if (node is XElement element)
                {
                    int ix = (int?)element.Attribute("IX") ?? 0;
                    switch (element.Name.LocalName)
                    {
                        case "cp": items.Add(new Cp(ix)); break;
                        case "pp": items.Add(new Pp(ix)); break;
                        case "tp": items.Add(new Tp(ix)); break;
                        case "fld": items.Add(new Txt(element.Value)); break;
                    }
                }
            }
        }

        public int Count => items.Count;

        public FormatTxt this[int index] => items[index];

        /// <summary>The shape's plain text, without the markers.</summary>
        public string Text => string.Concat(items.OfType<Txt>().Select(t => t.Text));

        public void Add(FormatTxt item)
        {
            items.Add(item);
            changed = true;
        }

        public void Clear()
        {
            items.Clear();
            changed = true;
        }

        internal XElement ToElement()
        {
            return new XElement(Vsdx.V + "Text", items.Select(item =>
                item is Txt ? new XText(item.Value ?? "")
                : (XNode)new XElement(Vsdx.V + (item is Cp ? "cp" : item is Pp ? "pp" : "tp"), new XAttribute("IX", item.Value))));
        }

        public IEnumerator<FormatTxt> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
