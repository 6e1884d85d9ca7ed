namespace RentaZo.DocConverters.DOCX
{
    /// <summary>Paragraph properties of a style (no part held it; written from the DOCX converter's calls).</summary>
    public class PPr : PropertyBase
    {
        public string PStyle { get; set; }
        public string NumId { get; set; }
        public string Ilvl { get; set; }

        internal void InheritParagraph(PPr from)
        {
            Inherit(from);
            NumId = NumId ?? from.NumId;
            Ilvl = Ilvl ?? from.Ilvl;
        }
    }
}
