// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>A shape of a page or of a master, read from its ShapeSheet (local cells only).</summary>
    public class Shape
    {
        private readonly Diagram diagram;
        private readonly XElement element;
        private readonly string masterId;
        private readonly string originalName;
        private readonly string originalComment;
        private Shape masterShape;
        private bool masterResolved;

        internal Shape(Diagram diagram, XElement element, Page page, string parentMasterId)
        {
            this.diagram = diagram;
            this.element = element;
            Page = page;
            masterId = (string)element.Attribute("Master") ?? parentMasterId;
            ID = (long?)element.Attribute("ID") ?? long.MinValue;
            UniqueID = Guid.TryParse((string)element.Attribute("UniqueID"), out var unique) ? unique : Guid.Empty;
            Type = Enum.TryParse((string)element.Attribute("Type"), true, out TypeValue type) ? type : TypeValue.Shape;
            Name = originalName = (string)element.Attribute("Name");
            Del = Vsdx.Flag((string)element.Attribute("Del"));
            Misc.Comment.Value = originalComment = Vsdx.CellV(element, "Comment") ?? "";
            LayerMem.LayerMember.Value = Vsdx.CellV(element, "LayerMember") ?? "";
            Chars = new CharCollection(element, diagram.fonts);
            Text = new ShapeText(element.Element(Vsdx.V + "Text"));
            foreach (var child in element.Element(Vsdx.V + "Shapes")?.Elements(Vsdx.V + "Shape") ?? Enumerable.Empty<XElement>())
                Shapes.Add(new Shape(diagram, child, page, masterId));
            if (page != null)
                diagram.shapes.Add(this);
        }

        public long ID { get; }

        public Guid UniqueID { get; }

        public TypeValue Type { get; }

        public string Name { get; set; }

        public BOOL Del { get; }

        public Page Page { get; }

        public Misc Misc { get; } = new Misc();

        public LayerMem LayerMem { get; } = new LayerMem();

        public CharCollection Chars { get; }

        public ShapeText Text { get; }

        public ShapeCollection Shapes { get; } = new ShapeCollection();

        /// <summary>The style the shape's TextStyle attribute names (empty when none).</summary>
        public StyleSheet TextStyle => diagram.StyleSheet((string)element.Attribute("TextStyle"));

        /// <summary>The master's shape this one is an instance of, or null.</summary>
        public Shape MasterShape
        {
            get
            {
                if (!masterResolved)
                {
                    masterResolved = true;
                    var contents = diagram.MasterContents(masterId);
                    string id = (string)element.Attribute("MasterShape");
                    var source = id != null ? contents?.Descendants(Vsdx.V + "Shape").FirstOrDefault(s => (string)s.Attribute("ID") == id)
                        : element.Attribute("Master") != null ? contents?.Element(Vsdx.V + "Shapes")?.Elements(Vsdx.V + "Shape").FirstOrDefault() : null;
                    if (source != null)
                        masterShape = new Shape(diagram, source, null, null);
                }
                return masterShape;
            }
        }

        /// <summary>Writes changed text, character rows, screen tip and name back into the XML.</summary>
        internal void Sync()
        {
            if (Text.Value.changed)
                Put(element.Element(Vsdx.V + "Text"), Text.Value.ToElement());
            if (Chars.changed)
                Put(element.Elements(Vsdx.V + "Section").FirstOrDefault(s => (string)s.Attribute("N") == "Character"), Chars.ToSection(diagram.fonts));
            if (Misc.Comment.Value != originalComment)
            {
                var cell = Vsdx.Cell(element, "Comment");
                if (cell == null)
                    Put(null, cell = new XElement(Vsdx.V + "Cell", new XAttribute("N", "Comment")));
                cell.SetAttributeValue("V", Misc.Comment.Value);
                cell.SetAttributeValue("F", null);
            }
            if (Name != originalName)
                element.SetAttributeValue("Name", Name);
        }

        /// <summary>Replaces the old child, or adds the new one where the ShapeSheet order wants it.</summary>
        private void Put(XElement old, XElement added)
        {
            if (old != null)
            {
                old.ReplaceWith(added);
                return;
            }
            string[] order = { "Cell", "Trigger", "Section", "Text", "Data1", "Data2", "Data3", "ForeignData", "Shapes" };
            int rank = Array.IndexOf(order, added.Name.LocalName);
            var next = element.Elements().FirstOrDefault(e => Array.IndexOf(order, e.Name.LocalName) > rank);
            if (next != null)
                next.AddBeforeSelf(added);
            else
                element.Add(added);
        }
    }
}
