// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Aspose.Cells
{
    /// <summary>Collects the distinct fonts, fills and cell formats of a workbook being written.</summary>
    internal class StyleTable
    {
        private readonly List<Font> fonts = new List<Font> { new Font() };
        private readonly List<string> fontKeys = new List<string> { new Font().Key };
        private readonly List<System.Drawing.Color> fills = new List<System.Drawing.Color>();
        private readonly List<Style> formats = new List<Style> { new Style() };
        private readonly List<string> formatKeys = new List<string> { new Style().Key };

        internal uint IndexOf(Style style)
        {
            int index = formatKeys.IndexOf(style.Key);
            if (index < 0)
            {
                formatKeys.Add(style.Key);
                formats.Add(style);
                index = formats.Count - 1;
            }
            return (uint)index;
        }

        internal X.Stylesheet Build()
        {
            var cellFormats = new X.CellFormats();
            foreach (var style in formats)
            {
                int font = fontKeys.IndexOf(style.Font.Key);
                if (font < 0)
                {
                    fontKeys.Add(style.Font.Key);
                    fonts.Add(style.Font);
                    font = fonts.Count - 1;
                }
                int fill = 0;
                if (style.Pattern == BackgroundType.Solid)
                {
                    if (!fills.Contains(style.ForegroundColor))
                        fills.Add(style.ForegroundColor);
                    fill = fills.IndexOf(style.ForegroundColor) + 2;
                }
                var format = new X.CellFormat { FontId = (uint)font, FillId = (uint)fill, BorderId = 0, FormatId = 0, ApplyFont = true, ApplyFill = fill > 0 };
                var alignment = new X.Alignment();
                if (style.HorizontalAlignment == TextAlignmentType.Center) alignment.Horizontal = X.HorizontalAlignmentValues.Center;
                if (style.VerticalAlignment == TextAlignmentType.Center) alignment.Vertical = X.VerticalAlignmentValues.Center;
                if (style.VerticalAlignment == TextAlignmentType.Top) alignment.Vertical = X.VerticalAlignmentValues.Top;
                if (style.IsTextWrapped) alignment.WrapText = true;
                if (alignment.HasAttributes)
                {
                    format.Append(alignment);
                    format.ApplyAlignment = true;
                }
                cellFormats.Append(format);
            }
            var fontList = new X.Fonts();
            foreach (var font in fonts)
                fontList.Append(AppendFont(new X.Font(), font, false));
            var fillList = new X.Fills(new X.Fill(new X.PatternFill { PatternType = X.PatternValues.None }),
                new X.Fill(new X.PatternFill { PatternType = X.PatternValues.Gray125 }));
            foreach (var color in fills)
                fillList.Append(new X.Fill(new X.PatternFill(new X.ForegroundColor { Rgb = Hex(color) }, new X.BackgroundColor { Indexed = 64 }) { PatternType = X.PatternValues.Solid }));
            return new X.Stylesheet(fontList, fillList, new X.Borders(new X.Border()),
                new X.CellStyleFormats(new X.CellFormat()), cellFormats,
                new X.CellStyles(new X.CellStyle { Name = "Normal", FormatId = 0, BuiltinId = 0 }));
        }

        /// <summary>Writes the font's properties into a style font or a run's properties.</summary>
        internal static T AppendFont<T>(T target, Font font, bool run) where T : OpenXmlElement
        {
            if (font.IsBold) target.Append(new X.Bold());
            if (font.IsItalic) target.Append(new X.Italic());
            if (font.Underline == FontUnderlineType.Single) target.Append(new X.Underline());
            if (font.IsSuperscript || font.IsSubscript)
                target.Append(new X.VerticalTextAlignment { Val = font.IsSuperscript ? X.VerticalAlignmentRunValues.Superscript : X.VerticalAlignmentRunValues.Subscript });
            target.Append(new X.FontSize { Val = font.Size });
            if (!font.Color.IsEmpty) target.Append(new X.Color { Rgb = Hex(font.Color) });
            target.Append(run ? (OpenXmlElement)new X.RunFont { Val = font.Name } : new X.FontName { Val = font.Name });
            return target;
        }

        private static HexBinaryValue Hex(System.Drawing.Color color) => color.ToArgb().ToString("X8");
    }
}
