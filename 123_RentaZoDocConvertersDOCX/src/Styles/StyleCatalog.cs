using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>The styles and document defaults of styles.xml (no part held it; written from the DOCX converter's calls).</summary>
    public class StyleCatalog
    {
        private readonly List<Style> styles = new List<Style>();

        public RPr DefaultRPr { get; set; } = new RPr();
        public PPr DefaultPPr { get; set; } = new PPr();

        public Style DefaultParagraphStyle =>
            styles.FirstOrDefault(s => s.Type == StyleType.Paragraph && (s.IsDefault || s.DefaultsOn == OnOffType.On));

        public void AddStyle(Style style) => styles.Add(style);

        public Style GetStyle(string styleID, StyleType type) => styles.FirstOrDefault(s => s.StyleID == styleID && s.Type == type);

        /// <summary>The style that the style with this id links to (w:link), of any type.</summary>
        public Style GetLinkedStyle(string styleID)
        {
            string link = styles.FirstOrDefault(s => s.StyleID == styleID)?.Link;
            return link == null ? null : styles.FirstOrDefault(s => s.StyleID == link);
        }

        public void Clear()
        {
            styles.Clear();
            DefaultRPr = new RPr();
            DefaultPPr = new PPr();
        }

        /// <summary>Every style takes what it leaves unset from its base styles (w:basedOn), nearest first.</summary>
        public void UpdatePropertiesAccordingToInheritance()
        {
            foreach (Style style in styles)
            {
                var seen = new HashSet<string> { style.StyleID };
                for (Style b = GetStyle(style.BasedOn, style.Type); b != null && seen.Add(b.StyleID); b = GetStyle(b.BasedOn, b.Type))
                {
                    style.PPr.InheritParagraph(b.PPr);
                    style.RPr.Inherit(b.RPr);
                }
            }
        }
    }
}
