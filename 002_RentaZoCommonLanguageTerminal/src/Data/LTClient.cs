/*
 * A client record with an id and a name, plus a store for unmapped XML elements. The empty
 * constructor lets XmlSerializer create instances.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTClient
    {
        public LTClient()
        {
        }

        public LTClient(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
