using System;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Describes an internal tag attribute.
    /// </summary>
    [Serializable]
    public sealed class ExAttr
    {
        /// <summary>
        /// Attribute name
        /// </summary>
        public string Name;
        /// <summary>
        /// Can be used by DC-s internally to associate (or disassociate, use -1) 
        /// an attribute with a text holder; it won't be exported to the target file.
        /// </summary>
        public int TextHolderSegment;
        /// <summary>
        /// Current attribute value.
        /// </summary>
        public string Value;
        /// <summary>
        /// Set to true to indicate that the contents of the attribute are filtered (and
        /// so should not be shown in the textedit).
        /// </summary>
        public bool Filtered;

        public ExAttr()
        {
        }

        /// <summary>
        /// TextHolderSegment stays 0 and Filtered stays false; they are not copied from the XML
        /// attribute.
        /// </summary>
        public ExAttr(Common.RentaZoXmlAttr att)
        {
            Name = att.Name;
            Value = att.Value;
        }

        /// <summary>
        /// Copies all four fields; the two strings are shared, which is fine because strings are
        /// immutable.
        /// </summary>
        public ExAttr Clone()
        {
            ExAttr result = new ExAttr();
            result.Value = this.Value;
            result.TextHolderSegment = this.TextHolderSegment;
            result.Name = this.Name;
            result.Filtered = this.Filtered;
            return result;
        }
    }
}
