// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using Aspose.Cells.Drawing.Texts;

namespace Aspose.Cells
{
    /// <summary>A run of characters of a cell's text with its own font.</summary>
    public class FontSetting
    {
        internal FontSetting(int startIndex, int length, Font font)
        {
            StartIndex = startIndex;
            Length = length;
            Font = font;
        }

        public int StartIndex { get; }

        public int Length { get; }

        public TextNodeType Type => TextNodeType.TextRun;

        public Font Font { get; }
    }
}
