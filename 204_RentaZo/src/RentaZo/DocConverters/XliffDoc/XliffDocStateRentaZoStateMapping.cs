/*
 * One import rule: an XLIFF state and the RentaZo states it becomes for an empty or non-empty
 * target. It is saved to and loaded from the attributes of one StateMapping element, and cloned so
 * that lists of rules can be deep-copied.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.XliffDoc
{
	[Serializable]
	class XliffDocStateRentaZoStateMapping : ICloneable
	{
		public string XliffDocState { get; set; }
        public string RentaZoStateEmpty { get; set; }
        public string RentaZoStateNonEmpty { get; set; }

        internal const String Tag_StateMapping = "StateMapping";
        const string Att_XliffDocState = "XliffDocState";
        const string Att_RentaZoStateEmpty = "rentaZoStateEmpty";
        /// <summary>
        /// The attribute for the non-empty state is named rentaZoStateNotEmpty, not after its
        /// property; loading matches these exact names.
        /// </summary>
        const string Att_RentaZoStateNonEmpty = "rentaZoStateNotEmpty";
        internal void SaveDataContent(XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_StateMapping);
            writer.WriteAttributeString(Att_XliffDocState, this.XliffDocState);
            writer.WriteAttributeString(Att_RentaZoStateEmpty, this.RentaZoStateEmpty);
            writer.WriteAttributeString(Att_RentaZoStateNonEmpty, this.RentaZoStateNonEmpty);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Throws ApplicationException unless the reader is on a StateMapping start element. It
        /// reads the three attributes and leaves the reader on an attribute, which the caller's
        /// next Read moves past.
        /// </summary>
        internal static XliffDocStateRentaZoStateMapping LoadDataContent(XmlTextReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element || reader.Name != XliffDocStateRentaZoStateMapping.Tag_StateMapping)
                throw new ApplicationException("Unexpected element");

            XliffDocStateRentaZoStateMapping result = new XliffDocStateRentaZoStateMapping();
            reader.MoveToAttribute(Att_XliffDocState);
            result.XliffDocState = reader.Value;
            reader.MoveToAttribute(Att_RentaZoStateEmpty);
            result.RentaZoStateEmpty = reader.Value;
            reader.MoveToAttribute(Att_RentaZoStateNonEmpty);
            result.RentaZoStateNonEmpty = reader.Value;
            return result;
        }

        #region ICloneable Members

        /// <summary>
        /// Copying the three strings gives an independent copy, since strings are immutable.
        /// </summary>
        public object Clone()
        {
            return new XliffDocStateRentaZoStateMapping()
            {
                XliffDocState = this.XliffDocState,
                RentaZoStateEmpty = this.RentaZoStateEmpty,
                RentaZoStateNonEmpty = this.RentaZoStateNonEmpty
            };
        }

        #endregion
    }
}
