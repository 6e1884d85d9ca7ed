// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Drawing;
using System.Globalization;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Character formatting held in one run-properties element (of a run, a style or the builder).
    /// Getters report what is set there; a size that is not set reads as Word's default of 10 pt.
    /// </summary>
    public class Font
    {
        private readonly OpenXmlCompositeElement rPr;
        private readonly Document doc;

        internal Font(OpenXmlCompositeElement rPr, Document doc)
        {
            this.rPr = rPr;
            this.doc = doc;
        }

        public string Name
        {
            get => rPr.GetFirstChild<W.RunFonts>()?.Ascii;
            set { var f = Ox.Get<W.RunFonts>(rPr); f.Ascii = value; f.HighAnsi = value; }
        }

        public string NameBi
        {
            get => rPr.GetFirstChild<W.RunFonts>()?.ComplexScript;
            set => Ox.Get<W.RunFonts>(rPr).ComplexScript = value;
        }

        public double Size
        {
            get => HalfPoints(rPr.GetFirstChild<W.FontSize>()?.Val);
            set => Ox.Set(rPr, new W.FontSize { Val = ((int)System.Math.Round(value * 2)).ToString(CultureInfo.InvariantCulture) });
        }

        public double SizeBi
        {
            get => HalfPoints(rPr.GetFirstChild<W.FontSizeComplexScript>()?.Val);
            set => Ox.Set(rPr, new W.FontSizeComplexScript { Val = ((int)System.Math.Round(value * 2)).ToString(CultureInfo.InvariantCulture) });
        }

        public bool Bold
        {
            get => Ox.On(rPr.GetFirstChild<W.Bold>());
            set => Ox.Set(rPr, value ? new W.Bold() : null);
        }

        public bool BoldBi
        {
            get => Ox.On(rPr.GetFirstChild<W.BoldComplexScript>());
            set => Ox.Set(rPr, value ? new W.BoldComplexScript() : null);
        }

        public bool Italic
        {
            get => Ox.On(rPr.GetFirstChild<W.Italic>());
            set => Ox.Set(rPr, value ? new W.Italic() : null);
        }

        public bool ItalicBi
        {
            get => Ox.On(rPr.GetFirstChild<W.ItalicComplexScript>());
            set => Ox.Set(rPr, value ? new W.ItalicComplexScript() : null);
        }

        public Underline Underline
        {
            get
            {
                var u = rPr.GetFirstChild<W.Underline>();
                return u == null || u.Val != null && u.Val.Value == W.UnderlineValues.None ? Underline.None : Underline.Single;
            }
            set => Ox.Set(rPr, value == Underline.None ? null : new W.Underline { Val = W.UnderlineValues.Single });
        }

        public bool Superscript
        {
            get => VerticalAlignment == W.VerticalPositionValues.Superscript;
            set => SetVerticalAlignment(W.VerticalPositionValues.Superscript, value);
        }

        public bool Subscript
        {
            get => VerticalAlignment == W.VerticalPositionValues.Subscript;
            set => SetVerticalAlignment(W.VerticalPositionValues.Subscript, value);
        }

        public bool NoProofing
        {
            get => Ox.On(rPr.GetFirstChild<W.NoProof>());
            set => Ox.Set(rPr, value ? new W.NoProof() : null);
        }

        /// <summary>Right-to-left text.</summary>
        public bool Bidi
        {
            get => Ox.On(rPr.GetFirstChild<W.RightToLeftText>());
            set => Ox.Set(rPr, value ? new W.RightToLeftText() : null);
        }

        public Color Color
        {
            set => Ox.Set(rPr, value.IsEmpty ? null : new W.Color { Val = Document.Hex(value) });
        }

        /// <summary>Character style by name; empty or null takes the run back to the default character style.</summary>
        public string StyleName
        {
            get => Style.Name;
            set => Ox.Set(rPr, string.IsNullOrEmpty(value) ? null : new W.RunStyle { Val = doc.Styles.Find(value).StyleId });
        }

        /// <summary>The run's character style, or the document's default character style.</summary>
        public Style Style => doc.Styles.Character(rPr.GetFirstChild<W.RunStyle>()?.Val);

        public int LocaleId
        {
            set => Ox.Get<W.Languages>(rPr).Val = CultureInfo.GetCultureInfo(value).Name;
        }

        public int LocaleIdBi
        {
            set => Ox.Get<W.Languages>(rPr).Bidi = CultureInfo.GetCultureInfo(value).Name;
        }

        public int LocaleIdFarEast
        {
            set => Ox.Get<W.Languages>(rPr).EastAsia = CultureInfo.GetCultureInfo(value).Name;
        }

        private static double HalfPoints(string value) => value == null ? 10 : double.Parse(value, CultureInfo.InvariantCulture) / 2;

        private W.VerticalPositionValues? VerticalAlignment => rPr.GetFirstChild<W.VerticalTextAlignment>()?.Val?.Value;

        private void SetVerticalAlignment(W.VerticalPositionValues position, bool on)
        {
            if (on)
                Ox.Set(rPr, new W.VerticalTextAlignment { Val = position });
            else if (VerticalAlignment == position)
                Ox.Set<W.VerticalTextAlignment>(rPr, null);
        }
    }
}
