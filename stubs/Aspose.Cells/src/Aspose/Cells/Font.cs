// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Drawing;

namespace Aspose.Cells
{
    /// <summary>
    /// Font of a style or of a run of characters. A run's font keeps unset what the caller did not
    /// set, and takes that from the cell's font when written.
    /// </summary>
    public class Font
    {
        internal string name;
        internal int? size;
        internal bool? bold, italic, superscript, subscript;
        internal FontUnderlineType? underline;
        internal Color? color;

        public string Name { get => name ?? "Calibri"; set => name = value; }

        public int Size { get => size ?? 11; set => size = value; }

        public bool IsBold { get => bold ?? false; set => bold = value; }

        public bool IsItalic { get => italic ?? false; set => italic = value; }

        public bool IsSuperscript { get => superscript ?? false; set { superscript = value; if (value) subscript = false; } }

        public bool IsSubscript { get => subscript ?? false; set { subscript = value; if (value) superscript = false; } }

        public FontUnderlineType Underline { get => underline ?? FontUnderlineType.None; set => underline = value; }

        public Color Color { get => color ?? Color.Empty; set => color = value; }

        /// <summary>This font with whatever it leaves unset taken from the given one.</summary>
        internal Font Over(Font baseFont)
        {
            return new Font
            {
                name = name ?? baseFont?.name, size = size ?? baseFont?.size, bold = bold ?? baseFont?.bold,
                italic = italic ?? baseFont?.italic, superscript = superscript ?? baseFont?.superscript,
                subscript = subscript ?? baseFont?.subscript, underline = underline ?? baseFont?.underline,
                color = color ?? baseFont?.color,
            };
        }

        internal string Key => $"{Name}|{Size}|{IsBold}|{IsItalic}|{IsSuperscript}|{IsSubscript}|{Underline}|{Color.ToArgb()}|{color.HasValue}";
    }
}
