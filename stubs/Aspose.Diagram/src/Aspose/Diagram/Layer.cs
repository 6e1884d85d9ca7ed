// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>A row of a page's Layer section.</summary>
    public class Layer
    {
        internal Layer(XElement row)
        {
            IX = (int?)row.Attribute("IX") ?? 0;
            Visible.Value = Vsdx.Flag(Vsdx.CellV(row, "Visible"));
            Lock.Value = Vsdx.Flag(Vsdx.CellV(row, "Lock"));
            Print.Value = Vsdx.Flag(Vsdx.CellV(row, "Print"));
        }

        public int IX { get; }

        public CellValue<BOOL> Visible { get; } = new CellValue<BOOL>(BOOL.Undef);

        public CellValue<BOOL> Lock { get; } = new CellValue<BOOL>(BOOL.Undef);

        public CellValue<BOOL> Print { get; } = new CellValue<BOOL>(BOOL.Undef);
    }
}
