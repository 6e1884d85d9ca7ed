/*
 * XML-serializable record of a task that links each imported document id to its language pair, an
 * integer target id and an optional work unit id.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Project.LogicAndData.TransPDF
{
    public class TransPDFTask
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public List<DocumentReference> DocumentReferences { get; set; } = new List<DocumentReference>();

        /// <summary>
        /// XmlSerializer collects unrecognized elements here on read and writes them back on write,
        /// so unknown data survives a round trip.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        #region Nested types

        public class DocumentReference
        {
            public Guid ImportedDocumentId { get; set; }
            public string SourceLangCode { get; set; }
            public string TargetLangCode { get; set; }
            public int TransPDFTargetId { get; set; }
            #region WorkUnits integration - TransPDF integration
            public Guid? WorkUnitId { get; set; }
            #endregion
        }

        #endregion
    }
}
