using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Describes the origin and mif attributes for a tagged inline tag, so this can be used for serialization sessions
    /// </summary>
    public class TagRepresentation
    {
        /// <summary>
        /// Plain public fields with defaults so XmlSerializer can round-trip the list. A blank
        /// AttributeName2 or AttributeValue2 means there is no second attribute.
        /// </summary>
        public bool Bold = false;
        public bool Italic = false;
        public bool Underline = false;
        public bool Subscipt = false;
        public bool Superscript = false;
        public string TagName = String.Empty;
        public string AttributeName = String.Empty;
        public string AttributeValue = String.Empty;
        public string AttributeName2 = String.Empty;
        public string AttributeValue2 = String.Empty;
        /// <summary>
        /// IEmpty is the default when no tag type has been set.
        /// </summary>
        public SectionTag.Types TagType = SectionTag.Types.Empty;
    }

    public class MifSerialization
    {
        public MifSerialization() { }
    }
}
