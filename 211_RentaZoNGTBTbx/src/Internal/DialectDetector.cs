using System.Xml;

namespace RentaZo.NGTB.Tbx.Internal
{
    /// <summary>
    /// Pairs the detected dialect with the schema URI; Detect always leaves the URI empty.
    /// </summary>
    internal readonly struct DetectedDialect
    {
        public DetectedDialect(TbxDialect dialect, string xcsUri)
        {
            Dialect = dialect;
            XcsUri = xcsUri;
        }

        public TbxDialect Dialect { get; }
        public string XcsUri { get; }
    }

    internal static class DialectDetector
    {
        /// <summary>
        /// Detects the dialect from the root element. V2 is <c>&lt;martif type="TBX"&gt;</c>;
        /// V3 is <c>&lt;tbx type="TBX-Basic|TBX-Min|TBX-Core" xmlns="urn:iso:std:iso:30042:ed-2"&gt;</c>.
        /// The optional <paramref name="hint"/> can force a branch when the document is ambiguous.
        /// </summary>
        public static DetectedDialect Detect(XmlReader reader, TbxDialectHint hint)
        {
            reader.MoveToContent();
            // With no root element there is nothing to inspect, so the result defaults to V3
            // Basic.
            if (reader.NodeType != XmlNodeType.Element)
            {
                return new DetectedDialect(TbxDialect.V3Basic, string.Empty);
            }

            string local = reader.LocalName;
            // A V2 hint wins over any root name, while a V3 root without that hint is chosen by
            // its type attribute alone.
            if (hint == TbxDialectHint.V2 || local == "martif")
            {
                return new DetectedDialect(TbxDialect.V2, string.Empty);
            }

            string? typeAttr = reader.GetAttribute("type");
            switch (typeAttr)
            {
                case "TBX-Min": return new DetectedDialect(TbxDialect.V3Min, string.Empty);
                case "TBX-Core": return new DetectedDialect(TbxDialect.V3Core, string.Empty);
                // A missing or unrecognised type attribute is read as TBX-Basic, matching how
                // TbxWriter labels dialects.
                default: return new DetectedDialect(TbxDialect.V3Basic, string.Empty);
            }
        }
    }
}
