using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>The mapping of the confirmation level and origin, else of the level with the default origin.</summary>
        public static XliffStateRentaZoStateMapping Find(IEnumerable<XliffStateRentaZoStateMapping> mapping, string conf, string origin)
        {
            return mapping.FirstOrDefault(m => m.XliffState == conf && m.XliffOrigin == origin)
                ?? mapping.FirstOrDefault(m => m.XliffState == conf && m.XliffOrigin == "default");
        }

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
