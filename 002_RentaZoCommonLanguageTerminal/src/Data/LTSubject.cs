/*
 * A subject given by an id and a text value, with unknown XML elements kept for round-tripping.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTSubject
    {
        public LTSubject()
        {
        }

        public LTSubject(Guid id, string value)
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
