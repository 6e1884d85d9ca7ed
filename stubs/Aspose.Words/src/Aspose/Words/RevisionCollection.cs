// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    /// <summary>The tracked changes of the document, in document order (those added while tracking come last).</summary>
    public class RevisionCollection : IEnumerable<Revision>
    {
        private readonly Document doc;

        internal RevisionCollection(Document doc)
        {
            this.doc = doc;
        }

        public int Count => Current().Count;

        public void AcceptAll() => Current().ForEach(r => r.Resolve(true));

        public void RejectAll() => Current().ForEach(r => r.Resolve(false));

        public IEnumerator<Revision> GetEnumerator() => Current().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private List<Revision> Current()
        {
            doc.Marks.RemoveAll(m => !new Revision(m, doc).Attached);
            return doc.Marks.Select(m => new Revision(m, doc)).ToList();
        }
    }
}
