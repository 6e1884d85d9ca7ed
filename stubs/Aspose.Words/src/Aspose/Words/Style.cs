// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class Style
    {
        internal readonly W.Style Element;
        private readonly Document doc;

        internal Style(W.Style element, Document doc)
        {
            Element = element;
            this.doc = doc;
        }

        public string Name => Element.StyleName?.Val;

        internal string StyleId => Element.StyleId;

        public Font Font => new Font(Ox.Get<W.StyleRunProperties>(Element), doc);

        public ParagraphFormat ParagraphFormat => new ParagraphFormat(Ox.Get<W.StyleParagraphProperties>(Element), doc, null);

        /// <summary>The name of the style this one is based on.</summary>
        public string BaseStyleName
        {
            set => Ox.Set(Element, new W.BasedOn { Val = doc.Styles.Find(value).StyleId });
        }
    }
}
