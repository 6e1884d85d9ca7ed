using System;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// Maps an SDLXLIFF confirmation level and origin to a translation state (and whether the row
    /// counts as machine translated); saved to and loaded from a StateMapping element.
    /// </summary>
    [Serializable]
    internal class XliffStateRentaZoStateMapping
    {
        public string XliffState { get; set; }
        public string XliffOrigin { get; set; }
        public RentaZoState RentaZoState { get; set; }
        public bool MT { get; set; }

        private const string Tag_StateMapping = "StateMapping";

        public void SaveDataContent(XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_StateMapping);
            writer.WriteAttributeString("XliffState", XliffState);
            writer.WriteAttributeString("XliffOrigin", XliffOrigin);
            writer.WriteAttributeString("rentaZoState", RentaZoState.Identifier);
            writer.WriteAttributeString("MT", MT ? "yes" : "no");
            writer.WriteEndElement();
        }

        /// <summary>The reader must be on a StateMapping element; an unknown state throws.</summary>
        public static XliffStateRentaZoStateMapping LoadDataContent(XmlTextReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element || reader.Name != Tag_StateMapping)
                throw new ApplicationException("Unexpected element");
            return new XliffStateRentaZoStateMapping
            {
                XliffState = reader.GetAttribute("XliffState"),
                XliffOrigin = reader.GetAttribute("XliffOrigin"),
                RentaZoState = SDLXLIFFConfig.GetState(reader.GetAttribute("rentaZoState")),
                MT = reader.GetAttribute("MT") == "yes"
            };
        }
    }
}
