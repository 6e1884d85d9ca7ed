// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>Paragraph formatting held in one paragraph-properties element (of a style or the builder).</summary>
    public class ParagraphFormat
    {
        private readonly OpenXmlCompositeElement pPr;
        private readonly Document doc;
        private readonly Action changed;

        internal ParagraphFormat(OpenXmlCompositeElement pPr, Document doc, Action changed)
        {
            this.pPr = pPr;
            this.doc = doc;
            this.changed = changed;
        }

        public ParagraphAlignment Alignment
        {
            get => pPr.GetFirstChild<W.Justification>()?.Val?.Value == W.JustificationValues.Center ? ParagraphAlignment.Center : ParagraphAlignment.Left;
            set => Change(() => Ox.Set(pPr, new W.Justification { Val = value == ParagraphAlignment.Center ? W.JustificationValues.Center : W.JustificationValues.Left }));
        }

        /// <summary>Paragraph style by name; the Normal style when none is set.</summary>
        public string StyleName
        {
            get => doc.Styles.ById(pPr.GetFirstChild<W.ParagraphStyleId>()?.Val)?.Name ?? doc.Styles[StyleIdentifier.Normal].Name;
            set => Change(() => Ox.Set(pPr, new W.ParagraphStyleId { Val = doc.Styles.Find(value).StyleId }));
        }

        /// <summary>Right-to-left paragraph.</summary>
        public bool Bidi
        {
            set => Change(() => Ox.Set(pPr, value ? new W.BiDi() : null));
        }

        private void Change(Action set)
        {
            set();
            changed?.Invoke();
        }
    }
}
