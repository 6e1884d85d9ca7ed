// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>Page size and margins of a section (w:sectPr), in points.</summary>
    public class PageSetup
    {
        private readonly W.SectionProperties sectPr;

        internal PageSetup(W.SectionProperties sectPr)
        {
            this.sectPr = sectPr;
        }

        private W.PageSize Size => Ox.Get<W.PageSize>(sectPr);

        private W.PageMargin Margin => Ox.Get<W.PageMargin>(sectPr);

        /// <summary>A4 is the only size the program uses (210 x 297 mm).</summary>
        public PaperSize PaperSize
        {
            get => PaperSize.A4;
            set
            {
                bool landscape = Orientation == Orientation.Landscape;
                Size.Width = landscape ? 16838U : 11906U;
                Size.Height = landscape ? 11906U : 16838U;
            }
        }

        public Orientation Orientation
        {
            get => Size.Orient?.Value == W.PageOrientationValues.Landscape ? Orientation.Landscape : Orientation.Portrait;
            set
            {
                var size = Size;
                uint w = size.Width ?? 11906U, h = size.Height ?? 16838U;
                bool landscape = value == Orientation.Landscape;
                size.Width = landscape ? System.Math.Max(w, h) : System.Math.Min(w, h);
                size.Height = landscape ? System.Math.Min(w, h) : System.Math.Max(w, h);
                size.Orient = landscape ? W.PageOrientationValues.Landscape : W.PageOrientationValues.Portrait;
            }
        }

        public Margins Margins
        {
            get => Margin.Left?.Value == 720U && Margin.Right?.Value == 720U && Margin.Top?.Value == 720 && Margin.Bottom?.Value == 720 ? Margins.Narrow : Margins.Normal;
            set
            {
                int twips = value == Margins.Narrow ? 720 : 1440;
                var margin = Margin;
                margin.Left = (uint)twips;
                margin.Right = (uint)twips;
                margin.Top = twips;
                margin.Bottom = twips;
            }
        }

        public double PageWidth => (Size.Width?.Value ?? 11906U) / 20.0;

        public double LeftMargin => (Margin.Left?.Value ?? 1440U) / 20.0;

        public double RightMargin => (Margin.Right?.Value ?? 1440U) / 20.0;
    }
}
