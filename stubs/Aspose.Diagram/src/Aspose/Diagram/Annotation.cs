// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>A reviewer's comment on a shape (a CommentEntry of the document's comments part).</summary>
    public class Annotation
    {
        private readonly XElement entry;

        internal Annotation(XElement entry)
        {
            this.entry = entry;
            PageID = (long?)entry.Attribute("PageID") ?? long.MinValue;
            ShapeID = (long?)entry.Attribute("ShapeID") ?? long.MinValue;
            Comment.Value = entry.Value;
        }

        internal long PageID { get; }

        public long ShapeID { get; }

        public CellValue<string> Comment { get; } = new CellValue<string>("");

        internal void Sync()
        {
            if (entry.Value != Comment.Value)
                entry.Value = Comment.Value ?? "";
        }
    }
}
