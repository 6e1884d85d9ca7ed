// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>The rows of a Character section.</summary>
    public class CharCollection : IEnumerable<Char>
    {
        private readonly List<Char> items;
        internal bool changed;

        internal CharCollection(XElement owner, List<string> fonts)
        {
            items = Vsdx.Section(owner, "Character").Select(row => new Char(row, fonts)).ToList();
        }

        public int Count => items.Count;

        public Char this[int index] => items[index];

        public void Add(Char item)
        {
            items.Add(item);
            changed = true;
        }

        public void Clear()
        {
            items.Clear();
            changed = true;
        }

        internal XElement ToSection(List<string> fonts)
        {
            return new XElement(Vsdx.V + "Section", new XAttribute("N", "Character"), items.Select(c => c.ToRow(fonts)));
        }

        public IEnumerator<Char> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
