/*
 * Holds the metadata of one server project report as a serializable object whose fields are set
 * only in a constructor. Callers give either a document count alone, which leaves Documents null,
 * or a document list whose count becomes NumberOfDocuments. WithCreationMethodAndCreatedBy builds
 * a changed copy through whichever constructor matches the current shape, so the copy passes the
 * same argument checks.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class ServerProjectReportInfo
    {
        readonly Guid id;
        readonly byte reportType;
        readonly byte createMethod;
        readonly DateTime created;
        readonly string createdBy;
        readonly string note;
        readonly string[] languages;
        readonly int numberOfDocuments;
        /// <summary>
        /// Null when the count-only constructor was used; otherwise holds one entry per counted
        /// document.
        /// </summary>
        readonly Guid[] documents;

        // Uniquely identifies the report
        public Guid ID
        {
            get { return this.id; }
        }

        public byte ReportType
        {
            get { return this.reportType; }
        }

        public byte CreateMethod
        {
            get { return this.createMethod; }
        }

        public DateTime Created
        {
            get { return this.created; }
        }

        public string CreatedBy
        {
            get { return this.createdBy; }
        }

        public string Note
        {
            get { return this.note; }
        }

        public string[] Languages
        {
            get { return this.languages; }
        }

        public int NumberOfDocuments
        {
            get { return this.numberOfDocuments; }
        }

        public Guid[] Documents
        {
            get { return this.documents; }
        }

        public ServerProjectReportInfo(Guid id, DateTime created, string createdBy, string note, 
            IEnumerable<string> languages, byte reportType, byte createMethod, int numberOfDocuments)
        {
            // An empty creator string is rejected with ArgumentNullException as well, not only a
            // null one.
            if (String.IsNullOrEmpty(createdBy))
                throw new ArgumentNullException("createdBy");
            if (languages == null)
                throw new ArgumentNullException("languages");
            // An empty sequence fails here, so a constructed instance always has at least one
            // language.
            if (languages.Count() == 0)
                throw new ArgumentException("No languages specified.");

            this.id = id;
            this.created = created;
            this.createdBy = createdBy;
            // A null note is stored as an empty string, so Note never returns null.
            this.note = note ?? "";
            this.languages = languages.ToArray();
            this.reportType = reportType;
            this.createMethod = createMethod;
            this.numberOfDocuments = numberOfDocuments;
        }

        public ServerProjectReportInfo(Guid reportID,DateTime created, string createdBy, string note, 
            IEnumerable<string> languages, byte reportType,byte createMethod, IEnumerable<Guid> documents)
            : this(reportID, created, createdBy, note, languages, reportType, createMethod, documents.Count())
        {
            // The count passed to the chained constructor matches this array's length; for
            // example, three Guids give NumberOfDocuments 3.
            this.documents = documents.ToArray();
        }

        // Returns a new report info with method and created by. 
        public ServerProjectReportInfo WithCreationMethodAndCreatedBy(byte newCreateMethod, string newCreatedBy)
        {
            // Checking documents chooses the constructor, so a count-only report stays count-only
            // and a listed one keeps its Guids. newCreatedBy is validated again, so a null or
            // empty value throws here.
            if (documents == null)
            {
                return new ServerProjectReportInfo(id, created, newCreatedBy, note, languages, reportType, newCreateMethod, numberOfDocuments);
            }
            else
            {
                return new ServerProjectReportInfo(id, created, newCreatedBy, note, languages, reportType, newCreateMethod, documents);
            }
        }

    }

}
