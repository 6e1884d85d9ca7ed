// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    /// <summary>Names the parts of a style that are applied.</summary>
    public class StyleFlag
    {
        public bool CellShading { get; set; }

        public bool FontName { get; set; }

        public bool FontSize { get; set; }

        public bool FontBold { get; set; }

        public bool WrapText { get; set; }

        public bool VerticalAlignment { get; set; }

        public bool HorizontalAlignment { get; set; }
    }
}
