/*
 * A Language Terminal client identified by Guid and name; the parameterless constructor exists
 * because XML deserialization requires one.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTClient
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public LTClient() { }

        public LTClient(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; set;  }
        public string Name { get; set; }
    }
}
