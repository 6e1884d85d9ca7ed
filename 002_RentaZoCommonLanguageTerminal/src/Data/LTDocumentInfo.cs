/*
 * Lists documents by id, each with the creation time of its last known report. The list starts
 * empty rather than null, so callers and XmlSerializer can add to it at once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTDocumentInfo
    {
        /// <summary>
        /// This nested LTDocument is a separate type from LTQuote.LTDocument, although the two
        /// share a name.
        /// </summary>
        public class LTDocument
        {
            public LTDocument()
            {
            }

            public LTDocument(Guid id, DateTime creationTimeOfLastKnownReport)
            {
                Id = id;
                CreationTimeOfLastKnownReport = creationTimeOfLastKnownReport;
            }

            public Guid Id { get; set; }
            public DateTime CreationTimeOfLastKnownReport { get; set; }

            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;
        }

        public List<LTDocument> Documents;

        public LTDocumentInfo()
        {
            Documents = new List<LTDocument>();
        }

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
