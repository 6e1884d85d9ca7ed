// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Xml.Linq;

namespace Aspose.Diagram
{
    public class ShapeText
    {
        internal ShapeText(XElement text)
        {
            Value = new FormatTxtCollection(text);
        }

        public FormatTxtCollection Value { get; }
    }
}
