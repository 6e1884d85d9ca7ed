// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    public class Page
    {
        internal Page(Diagram diagram, XElement page, string contents)
        {
            ID = (long?)page.Attribute("ID") ?? long.MinValue;
            PageSheet = new PageSheet(page.Element(Vsdx.V + "PageSheet"), diagram.annotations.Where(a => a.PageID == ID));
            var shapes = diagram.package.Part(contents)?.Root.Element(Vsdx.V + "Shapes")?.Elements(Vsdx.V + "Shape");
            foreach (var shape in shapes ?? Enumerable.Empty<XElement>())
                Shapes.Add(new Shape(diagram, shape, this, null));
        }

        public long ID { get; }

        public PageSheet PageSheet { get; }

        /// <summary>The page's top-level shapes; groups hold their own.</summary>
        public ShapeCollection Shapes { get; } = new ShapeCollection();
    }
}
