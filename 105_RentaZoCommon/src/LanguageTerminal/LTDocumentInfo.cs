/*
 * Per-project list of Language Terminal documents, each recording its Guid and the creation time
 * of its last known report. The constructor starts with an empty list rather than null, and the
 * nested parameterless constructor serves XML deserialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTDocumentInfo
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public LTDocumentInfo()
        {
            Documents = new List<LTDocument>();
        }

        public List<LTDocument> Documents;

        public class LTDocument
        {
            [XmlAnyElement]
            public System.Xml.XmlElement[] __forwardCompatibleElements;

            public LTDocument() { }

            public LTDocument(Guid id, DateTime creationTimeOfLastKnownReport)
            {
                Id = id;
                CreationTimeOfLastKnownReport = creationTimeOfLastKnownReport;
            }

            public Guid Id { get; set; }

            public DateTime CreationTimeOfLastKnownReport { get; set; }
        }
    }
}
