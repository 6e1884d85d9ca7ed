/*
 * Runs X-translate over a list of project documents as a job. Each document is opened in a
 * TranslationDocumentScope, processed by xtranslateDocument, saved through the project and closed
 * again, and the base class's result is published at the end. loadXTransSource supplies an earlier
 * major version of a document.
 */
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Translation.Versioning;
using RentaZo.CoreStructures;
using System.Windows.Forms;
using RentaZo.Common.Job;

namespace RentaZo.Project
{
    public partial class ClientXTranslateController : XTranslateControllerBase<IGuiContextOwnerForm>
    {
        readonly ProjectDocument projDoc;
        readonly IList<ProjectTranslationDocumentInfo> documents;

        public ClientXTranslateController(ProjectDocument projectDoc, IList<ProjectTranslationDocumentInfo> documents, XTranslateParams param) : base(param)
        {
            this.projDoc = projectDoc;
            this.documents = documents;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.InProgress");
            // Global progress counts one unit per document.
            this.JobInfo.MaxGlobalProgress = documents.Count;
        }

        public override void DoJob()
        {
            foreach (ProjectTranslationDocumentInfo docInfo in documents)
            {
                using (TranslationDocumentScope docscope = new TranslationDocumentScope(docInfo, projDoc, false))
                {
                    xtranslateDocument(docscope.Document.Accessor);
                    // The save goes through InvokeHelper.SyncInvoke on the project's
                    // DocumentControl and happens inside the using block, while the document is
                    // still open.
                    Bridarix.Utils.InvokeHelper.SyncInvoke(projDoc.DocumentControl, () => { projDoc.SaveDocument(docscope.Document); });
                }
            }
            base.Result = this.result;
        }

        /// <summary>
        /// -1 selects the major version before the current one, e.g. current 3 loads 2; current 1
        /// gives 0, so null is returned. Minor version -1 is requested for that major version.
        /// </summary>
        private TranslationDocumentCore loadXTransSource(IDocumentAccessor docAccessor, int sourceMajorVersion)
        {
            if (sourceMajorVersion == -1)
                sourceMajorVersion = docAccessor.DocumentInfo.MajorVersion - 1;

            if (sourceMajorVersion <= 0)
                return null;

            VersionedDocumentData versionedDocument = LocalVersionHandler.LoadMinorVersion(docAccessor.ProjectDirectory, docAccessor.DocumentGuid, sourceMajorVersion, -1);
            return versionedDocument.DocumentCore;
        }
    }
}
