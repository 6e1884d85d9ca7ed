// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Drawing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// The builder's cell formatting: a change applies to the cell the builder is in and to the
    /// cells it inserts after that.
    /// </summary>
    public class CellFormat
    {
        private readonly DocumentBuilder builder;
        private CellMerge merge;
        private PreferredWidth width = PreferredWidth.Auto;
        internal Color Background;

        internal CellFormat(DocumentBuilder builder)
        {
            this.builder = builder;
        }

        public CellMerge HorizontalMerge
        {
            set => Change(() => merge = value);
        }

        public Shading Shading => new Shading(this);

        public PreferredWidth PreferredWidth
        {
            get => width;
            set => Change(() => width = value);
        }

        internal void Change(Action set)
        {
            set();
            if (builder.Cell != null)
                ApplyTo(builder.Cell);
        }

        internal void ApplyTo(W.TableCell cell)
        {
            var tcPr = Ox.Get<W.TableCellProperties>(cell);
            Ox.Set(tcPr, width.Points == null
                ? new W.TableCellWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" }
                : new W.TableCellWidth { Type = W.TableWidthUnitValues.Dxa, Width = ((int)Math.Round(width.Points.Value * 20)).ToString() });
            Ox.Set(tcPr, Background.IsEmpty ? null : new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = Document.Hex(Background) });
            builder.Merges[cell] = merge;
        }
    }
}
