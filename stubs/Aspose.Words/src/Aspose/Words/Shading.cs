// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Drawing;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    /// <summary>Shading of the cells the builder inserts.</summary>
    public class Shading
    {
        private readonly CellFormat format;

        internal Shading(CellFormat format)
        {
            this.format = format;
        }

        /// <summary>Cell fill colour; Color.Empty for none.</summary>
        public Color BackgroundPatternColor
        {
            get => format.Background;
            set => format.Change(() => format.Background = value);
        }
    }
}
