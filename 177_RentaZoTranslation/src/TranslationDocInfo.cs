/*
 * Extends DocumentInfo with the source file path, import filter name, document kind, document and
 * workflow status, and handoff and synchronization flags. A static dictionary shared by every
 * instance maps filter names to document types. GetDocType looks this instance's filter name up
 * there and falls back to the base document type. RegisterDocEvents also subscribes to the
 * document's status-change and save events: status changes are mirrored into DocumentStatus, and
 * each save moves an in-progress workflow stage to its finished form.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Doc;

namespace RentaZo.Translation
{
    [Serializable]
    public class TranslationDocInfo : DocumentInfo
    {
        /// <summary>
        /// A null filter name or one with no registered mapping yields DocumentType, so every
        /// filter without its own type gets the default document type.
        /// </summary>
        public static Type GetDocTypeForFilterName(string filterName)
        {
            Type result;
            if (filterName == null || !filterNameToDocTypeMapping.TryGetValue(filterName, out result))
            {
                result = TranslationDocInfo.DocumentType;
            }
            return result;
        }

        /// <summary>
        /// Dictionary.Add throws for a null or already-registered filter name, so each filter can
        /// be mapped only once per process.
        /// </summary>
        public static void AddFilterNameToDocTypeMapping(string filterName, Type docType)
        {
            filterNameToDocTypeMapping.Add(filterName, docType);
        }

        public override Type GetDocType()
        {
            return TranslationDocInfo.GetDocTypeForFilterName(filterName);
        }

        /// <summary>
        /// Base subscriptions come first, so the same non-null Document precondition applies to the
        /// two extra events.
        /// </summary>
        public override void RegisterDocEvents()
        {
            base.RegisterDocEvents();
            this.document.DocumentStatusChanged += new TranslationDocData.OnDocumentStatusChange(this.document_DocumentStatusChanged);
            this.document.OnDocumentSaved += new TranslationDocument.SaveEventHandler(this.document_OnDocumentSaved);
        }

        public override void UnregisterDocEvents()
        {
            base.UnregisterDocEvents();
            if (this.Document != null)
            {
                this.document.DocumentStatusChanged -= new TranslationDocData.OnDocumentStatusChange(this.document_DocumentStatusChanged);
                this.document.OnDocumentSaved -= new TranslationDocument.SaveEventHandler(this.document_OnDocumentSaved);
            }
        }

        /// <summary>
        /// Only the new status is kept; the old status argument is not stored.
        /// </summary>
        private void document_DocumentStatusChanged(DocumentStatus newStatus, DocumentStatus oldStatus)
        {
            if (docStatus != newStatus)
                docStatus = newStatus;
        }

        /// <summary>
        /// One save advances at most one stage: Translating becomes Translated, Proofreading1
        /// becomes Proofread1, Proofreading2 becomes Proofread2. Any other status, including an
        /// already finished one, is left unchanged.
        /// </summary>
        private void document_OnDocumentSaved()
        {
            if (WorkflowStatus == DocWorkflowStatus.Translating)
            {
                WorkflowStatus = DocWorkflowStatus.Translated;
                return;
            }
            if (WorkflowStatus == DocWorkflowStatus.Proofreading1)
            {
                WorkflowStatus = DocWorkflowStatus.Proofread1;
                return;
            }
            if (WorkflowStatus == DocWorkflowStatus.Proofreading2)
            {
                WorkflowStatus = DocWorkflowStatus.Proofread2;
            }
        }

        public static TranslationDocInfo CreateNew(Guid documentGuid)
        {
			// The guid reaches the base constructor and is then assigned again by the initializer,
			// so both paths hold the same value.
			return new TranslationDocInfo(documentGuid) { DocumentGuid = documentGuid };
		}

		private TranslationDocInfo()
			: base(Guid.Empty)
        {
        }

        private TranslationDocInfo(Guid documentGuid)
            : base(documentGuid)
        {
        }

        /// <summary>
        /// DocumentGuid stays Guid.Empty here, so callers using this constructor must assign a guid
        /// themselves.
        /// </summary>
        public TranslationDocInfo(string name, LanguagePair languagePair, string translatorName, DocHandoffDeliveryStatus translatorHoStatus, string reviewer1Name, DocHandoffDeliveryStatus reviewer1HoStatus, string reviewer2Name, DocHandoffDeliveryStatus reviewer2HoStatus)
            : base(Guid.Empty)
        {
            this.Name = name;
            this.documentLanguagePair = languagePair;
            this.TranslatorName = translatorName;
            this.TranslatorHoStatus = translatorHoStatus;
            this.Reviewer1Name = reviewer1Name;
            this.Reviewer1HoStatus = reviewer1HoStatus;
            this.Reviewer2Name = reviewer2Name;
            this.Reviewer2HoStatus = reviewer2HoStatus;
        }

        private string sourceFilePath;
		public string SourceFilePath { get { return sourceFilePath; } set { sourceFilePath = value; } }
        private string filterName;
		public string FilterName { get { return filterName; } set { filterName = value; } }
        private static Dictionary<string, Type> filterNameToDocTypeMapping = new Dictionary<string, Type>();
        private bool isAbstractDocument;
        public override bool IsAbstractDocument { get { return isAbstractDocument; } set { isAbstractDocument = value; } }

        public override bool IsTransitDocument
        {
            // Exact, case-sensitive comparison against one converter's full type name; a null
            // filter name gives false.
            get { return filterName == "RentaZo.DocConverters.StarTransit.TransitConverter"; }
        }

        private byte translationDocumentType;
        public byte TranslationDocumentType
        {
            get
            {
                return translationDocumentType;
            }
            // The value is validated before it is stored, and it is copied to an attached document
            // so the info and the document report the same type.
            set
            {
                RentaZo.Common.Doc.TranslationDocumentType.AssertValidValue(value);
                this.translationDocumentType = value;
                if (Document != null)
                    Document.TranslationDocumentType = value;
            }
        }

        private DocumentStatus docStatus;
        public DocumentStatus DocumentStatus { get { return docStatus; } set { docStatus = value; } }
        private byte workflowStatus;
        public byte WorkflowStatus { get { return workflowStatus; } set { workflowStatus = value; } }
        private bool isHandoffDocument;
        public bool IsHandoffDocument { get { return isHandoffDocument; } set { isHandoffDocument = value; } }

        private bool synchronizationInProgress;
        public bool SynchronizationInProgress { get { return synchronizationInProgress; } set { synchronizationInProgress = value; } }

        public bool IsOnlineDocument
        {
            get { return TranslationDocumentType == RentaZo.Common.Doc.TranslationDocumentType.Online; }
            // Setting true goes through the TranslationDocumentType setter, so validation and the
            // copy to the attached document apply here too.
            set
            {
                // Don't allow to set it to false, because it's a one way conversion
                if (value)
                    TranslationDocumentType = RentaZo.Common.Doc.TranslationDocumentType.Online;
            }
        }
    }
}
