using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Run formatting that a style or the document defaults set (no part held it; written from the DOCX
    /// converter's calls). Values not set stay Undetermined and are inherited.
    /// </summary>
    public abstract class PropertyBase
    {
        public string RStyle { get; set; }
        public OnOffType Bold { get; set; } = OnOffType.Undetermined;
        public OnOffType BoldComplexScript { get; set; } = OnOffType.Undetermined;
        public OnOffType Italics { get; set; } = OnOffType.Undetermined;
        public OnOffType ItalicsComplexScript { get; set; } = OnOffType.Undetermined;
        public OnOffType Rtl { get; set; } = OnOffType.Undetermined;
        public OnOffType Vanish { get; set; } = OnOffType.Undetermined;
        public UnderlineType Underline { get; set; }
        public VerticalAlignmentType VerticalAlignment { get; set; }
        public ParagraphFontTypeContainer RFonts { get; } = new ParagraphFontTypeContainer();

        public void OverwriteRfontsBasedOnTag(OpenXMLTag tag)
        {
            foreach (OpenXMLAttribute a in tag.Attributes)
                switch (a.LocalName)
                {
                    case "ascii": RFonts.Ascii.FontName = a.Value; break;
                    case "hAnsi": RFonts.HAnsi.FontName = a.Value; break;
                    case "eastAsia": RFonts.EA.FontName = a.Value; break;
                    case "cs": RFonts.CS.FontName = a.Value; break;
                    case "asciiTheme": RFonts.AsciiTheme.FontName = a.Value; break;
                    case "hAnsiTheme": RFonts.HAnsiTheme.FontName = a.Value; break;
                    case "eastAsiaTheme": RFonts.EATheme.FontName = a.Value; break;
                    case "cstheme": RFonts.CSTheme.FontName = a.Value; break;
                }
        }

        /// <summary>Applies the values this level sets; absolute for conditional table formatting.</summary>
        public void GetSimpleFormatings(ToggleValueWrapper bold, ToggleValueWrapper italic, ref bool rtl, ref bool underline,
            ref bool subscript, ref bool superscript, ref bool hidden, bool absolute = false)
        {
            bold.Apply(Bold, absolute);
            italic.Apply(Italics, absolute);
            if (Rtl != OnOffType.Undetermined)
                rtl = Rtl == OnOffType.On;
            if (Underline != UnderlineType.Undetermined)
                underline = Underline != UnderlineType.None;
            if (VerticalAlignment != VerticalAlignmentType.Undetermined)
            {
                subscript = VerticalAlignment == VerticalAlignmentType.Subscript;
                superscript = VerticalAlignment == VerticalAlignmentType.Superscript;
            }
            if (Vanish != OnOffType.Undetermined)
                hidden = Vanish == OnOffType.On;
        }

        /// <summary>Takes the values this level leaves Undetermined from the base level.</summary>
        internal void Inherit(PropertyBase from)
        {
            RStyle = RStyle ?? from.RStyle;
            if (Bold == OnOffType.Undetermined) Bold = from.Bold;
            if (BoldComplexScript == OnOffType.Undetermined) BoldComplexScript = from.BoldComplexScript;
            if (Italics == OnOffType.Undetermined) Italics = from.Italics;
            if (ItalicsComplexScript == OnOffType.Undetermined) ItalicsComplexScript = from.ItalicsComplexScript;
            if (Rtl == OnOffType.Undetermined) Rtl = from.Rtl;
            if (Vanish == OnOffType.Undetermined) Vanish = from.Vanish;
            if (Underline == UnderlineType.Undetermined) Underline = from.Underline;
            if (VerticalAlignment == VerticalAlignmentType.Undetermined) VerticalAlignment = from.VerticalAlignment;
            ParagraphFontTypeContainer.OverwriteNotDeterminedFontTypes(RFonts, from.RFonts);
        }
    }
}
