/*
 * Bundles a document's name, target language code and assignment collection for reimport; all
 * three stay writable public fields after construction.
 */
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    public class DocumentPropertiesForReimport
    {
        public string Name;

        public string TargetLangCode;

        public DocumentAssignmentInfoCollection2 DocumentAssignments;

        public DocumentPropertiesForReimport(string docName, string targetLangCode, DocumentAssignmentInfoCollection2 documentAssignments)
        {
            // The docName argument is stored as Name.
            this.Name = docName;
            this.TargetLangCode = targetLangCode;
            this.DocumentAssignments = documentAssignments;
        }
    }
}
