// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;

namespace Aspose.Words
{
    /// <summary>The nodes found at the time of the call.</summary>
    public class NodeCollection<T> : IEnumerable<T> where T : Node
    {
        private readonly List<T> items;

        internal NodeCollection(IEnumerable<OpenXmlElement> elements, Document doc)
        {
            items = elements.Select(e => (T)Node.Wrap(e, doc)).ToList();
        }

        public int Count => items.Count;

        public T this[int index] => items[index];

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
