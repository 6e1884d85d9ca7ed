/*
 * A domain given by an id and a text value. Unmapped XML elements are held in
 * __forwardCompatibleElements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTDomain
    {
        public LTDomain()
        {
        }

        public LTDomain(Guid id, string value)
        {
            Id = id;
            Value = value;
        }

        public Guid Id { get; set; }
        public string Value { get; set; }

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
