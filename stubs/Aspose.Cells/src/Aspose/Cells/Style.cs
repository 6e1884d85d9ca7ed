// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Drawing;

namespace Aspose.Cells
{
    /// <summary>Formatting of a cell; a cell keeps its own copy of the style set on it.</summary>
    public class Style
    {
        public Font Font { get; private set; } = new Font();

        public string Name { get; set; }

        public Color ForegroundColor { get; set; }

        public BackgroundType Pattern { get; set; }

        public TextAlignmentType HorizontalAlignment { get; set; }

        public TextAlignmentType VerticalAlignment { get; set; }

        public bool IsTextWrapped { get; set; }

        internal Style Clone()
        {
            var copy = (Style)MemberwiseClone();
            copy.Font = Font.Over(null);
            return copy;
        }

        /// <summary>This style with the parts the flag names taken from the given style.</summary>
        internal Style Merge(Style style, StyleFlag flag)
        {
            var result = Clone();
            if (flag.CellShading)
            {
                result.ForegroundColor = style.ForegroundColor;
                result.Pattern = style.Pattern;
            }
            if (flag.FontName) result.Font.name = style.Font.name;
            if (flag.FontSize) result.Font.size = style.Font.size;
            if (flag.FontBold) result.Font.bold = style.Font.bold;
            if (flag.WrapText) result.IsTextWrapped = style.IsTextWrapped;
            if (flag.VerticalAlignment) result.VerticalAlignment = style.VerticalAlignment;
            if (flag.HorizontalAlignment) result.HorizontalAlignment = style.HorizontalAlignment;
            return result;
        }

        internal string Key => $"{Font.Key}|{ForegroundColor.ToArgb()}|{Pattern}|{HorizontalAlignment}|{VerticalAlignment}|{IsTextWrapped}";
    }
}
