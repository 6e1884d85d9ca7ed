using System;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Translation;

namespace RentaZo.Project
{
    /// <summary>
    /// Contains the data of a translation document whose
    /// source and target lists are to be compared
    /// </summary>
    public class EditDistanceDocumentDiffItem
    {
        /// <summary>
        /// GUID of the translation document, or empty (GUID_EMPTY) if the
        /// target document is not in a project (TM compare case)
        /// </summary>
        public readonly Guid DocumentGuid;
        /// <summary>
        /// Name of the document. In the document compare case, this is the name of the
        /// document file without directory name.
        /// In the tm compare case this is the name of the tm file
        /// </summary>
        public readonly string DocumentName;
        /// <summary>
        /// Major version number of the document that is the source of the diff item. 
        /// Major version counts the number of user edit sessions. Minor version counts
        /// the saves.
        /// In the document compare case, this info is left over from the first target
        /// list creation, or it is -1.
        /// </summary>
        public readonly int MajorVersion;
        /// <summary>
        /// Minor version number should generally be the number of times
        /// the document is saved.
        /// </summary>
        public readonly int MinorVersion;

        /// <summary>
        /// Extra minor version info: who created this minor version and why
        /// </summary>
        public readonly MinorCreationReason VersionCreateReason;
        /// <summary>
        /// User and comment stay null for items built from DocumentInfo, so readers must allow for
        /// null.
        /// </summary>
        public readonly string VersionCreatorUser;
        public readonly string VersionComment;

        /// <summary>
        /// The rows coming from edit distance target (ref) list
        /// </summary>
        public readonly ReadOnlyRowCollection Rows;

        private readonly TranslationDocumentCore docCore;
        private readonly IDocumentAccessor accessor;

        /// <summary>
        /// Copies the versioned identity and the minor version's creation details from a saved
        /// document version; Rows is the document's own collection, held read-only.
        /// </summary>
        public EditDistanceDocumentDiffItem(TranslationDocumentCore doc, MinorVersionInfo minorVersionInfo)
        {
            this.DocumentGuid = doc.DocumentGuid;
            this.DocumentName = doc.DocumentName;
            this.MajorVersion = doc.MajorVersion;
            this.MinorVersion = doc.MinorVersion;

            this.VersionCreateReason = minorVersionInfo.CreateReason;
            this.VersionCreatorUser = minorVersionInfo.CreatorUser;
            this.VersionComment = minorVersionInfo.Comment;

            this.Rows = doc.Rows;
            this.docCore = doc;
        }

        public EditDistanceDocumentDiffItem(DocumentInfo doc, IDocumentAccessor acc)
        {
            this.DocumentGuid = doc.DocumentGuid;
            this.DocumentName = doc.Name;
            // The DocumentInfo constructors have no version data, so both version numbers are -1
            // and the reason is NotApplicable; callers can test -1 to tell these items from
            // versioned ones.
            this.MajorVersion = -1;
            this.MinorVersion = -1;
            this.VersionCreateReason = MinorCreationReason.NotApplicable;
            this.VersionCreatorUser = null;
            this.VersionComment = null;

            // Rows come from the accessor, not from a loaded document core, so docCore stays null
            // and GetTargetLanguage returns an empty string for items built this way.
            this.Rows = acc.Rows;
            this.accessor = acc;
        }

        public EditDistanceDocumentDiffItem(DocumentInfo doc, TranslationDocumentCore trDocCore)
        {
            this.DocumentGuid = doc.DocumentGuid;
            this.DocumentName = doc.Name;
            this.MajorVersion = -1;
            this.MinorVersion = -1;
            this.VersionCreateReason = MinorCreationReason.NotApplicable;
            this.VersionCreatorUser = null;
            this.VersionComment = null;

            // Keeps the core so GetJoinedRows and GetPath can read from it; accessor stays null
            // here.
            this.Rows = trDocCore.Rows;
            this.docCore = trDocCore;
        }

        /// <summary>
        /// Falls back to an empty string when the item was built from an accessor, since only a
        /// document core carries the target language.
        /// </summary>
        public string GetTargetLanguage
        {
            get
            {
                if (docCore != null)
                    return docCore.TargetLangCode;
                return "";
            }
        }

        /// <summary>
        /// Prefers the document core over the accessor; each constructor sets exactly one of them,
        /// so the throw is reached only if that one was passed as null.
        /// </summary>
        public TranslationRow GetJoinedRows(int start, int length)
        {
            if (docCore != null)
                return docCore.GetJoinedRows(start, length);
            if (accessor != null)
                return accessor.GetJoinedRows(start, length);

            throw new ApplicationException("Either docCore or accessor must be initialized");
        }

        /// <summary>
        /// Reads only docCore, so for an item built from an accessor this dereferences null and
        /// throws NullReferenceException.
        /// </summary>
        public string GetPath()
        {
            return docCore.DocumentInfo.SourceFilePath;
        }
    }
}
