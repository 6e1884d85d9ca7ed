/*
 * Holds the identity shared by every handoff document record: the document Guid, name, view flag
 * and language short name. The setters are private, so a constructor fixes these values and they
 * are only read afterwards. Derived classes pass them up through one of the two constructors.
 */
using System;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    [Serializable]
    public class HandoffDocumentInfoBase
    {
        private Guid documentGuid;
        public Guid DocumentGuid
        {
            get
            {
                return documentGuid;
            }
            private set
            {
                documentGuid = value;
            }
        }

        private string documentName;
        public string DocumentName
        {
            get
            {
                return documentName;
            }
            private set
            {
                documentName = value;
            }
        }

        private bool documentIsView;
        public bool DocumentIsView
        {
            get
            {
                return documentIsView;
            }
            private set
            {
                documentIsView = value;
            }
        }

        private string languageShortName;
        public string LanguageShortName
        {
            get
            {
                return languageShortName;
            }
            private set
            {
                languageShortName = value;
            }
        }

        #region Constructors

        public HandoffDocumentInfoBase(Guid docId, string docName, bool docIsView, string langShortName)
        {
            DocumentGuid = docId;
            DocumentIsView = docIsView;
            DocumentName = docName;
            LanguageShortName = langShortName;
        }

        /// <summary>
        /// Copies the four values from another record of any derived type. Its extra data, such as
        /// per-role or assignment fields, is ignored.
        /// </summary>
        public HandoffDocumentInfoBase(HandoffDocumentInfoBase otherDocInfo)
            : this(otherDocInfo.DocumentGuid, otherDocInfo.DocumentName, otherDocInfo.DocumentIsView, otherDocInfo.LanguageShortName)
        {

        }

        #endregion
    }
}
