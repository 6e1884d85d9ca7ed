/*
 * Runs a local Word export of a document's changes over a minor-version range as a client job with
 * a progress form. The exporter gets a private data provider and this job's info for progress and
 * logging. The provider exposes the document core's rows and target language, the major version
 * info, and per-row version history read from the local project path. After the export, each
 * document-level comment is logged as a warning with its text in quotes. Callers build the job and
 * start it through one of the ExportToDocx overloads.
 */
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures.Versioning;
using System;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation
{
    public class DocxDiffExporterJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private string fileName;
        private int minorBegin;
        private int minorEnd;
        private DocxDiffExporter.TrackBases docxExportTrackBases;
        private TranslationDocumentCore documentCore;
        private string projectPath;
        private MajorVersionInfo majorVersionInfo;

        public DocxDiffExporterJob(string fileName, int minorBegin, int minorEnd, TranslationDocumentCore documentCore, string projectPath, MajorVersionInfo majorVersionInfo,
            DocxDiffExporter.TrackBases docxExportTrackBases)
        {
            this.fileName = fileName;
            this.minorBegin = minorBegin;
            this.minorEnd = minorEnd;
            this.documentCore = documentCore;
            this.docxExportTrackBases = docxExportTrackBases;
            this.projectPath = projectPath;
            this.majorVersionInfo = majorVersionInfo;
        }

        public override void DoJob()
        {
            try
            {
                DocxDiffExporter.ExporToDocx(
                fileName,
                minorBegin,
                minorEnd,
                new DocxDiffExporterDataProvider(documentCore, projectPath, majorVersionInfo),
                docxExportTrackBases,
                this.JobInfo);

                // The count check only guards the loop, so an empty comment list logs nothing; two
                // comments give two warnings.
                if (documentCore.DocumentInfo.DocumentComments.Comments.Count > 0)
                {
                    foreach (Comment comment in documentCore.DocumentInfo.DocumentComments.Comments)
                    {
                        this.jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("HistoryReportsForm.DocxExport.DocumentCommentSkipped"), "\"" + comment.Text + "\""));
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The Form overload wraps the WinForms owner as an IParentForm and defers to the other
        /// overload, which runs DoJob with both flags false.
        /// </summary>
        public void ExportToDocx(Form ownerForm)
        {
            ExportToDocx(ParentForm.CreateParentForm(ownerForm));
        }

        public void ExportToDocx(IParentForm ownerForm)
        {
            ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm, false, false);
        }

        /// <summary>
        /// Reads straight from the live document core on each call, so the row count and rows are
        /// whatever the core holds when the exporter asks.
        /// </summary>
        private class DocxDiffExporterDataProvider : IDocxDiffExporterDataProvider
        {
            private readonly TranslationDocumentCore documentCore;
            private readonly string projectPath;
            private readonly MajorVersionInfo majorVersionInfo;

            public DocxDiffExporterDataProvider(TranslationDocumentCore documentCore, string projectPath, MajorVersionInfo majorVersionInfo)
            {
                this.documentCore = documentCore;
                this.projectPath = projectPath;
                this.majorVersionInfo = majorVersionInfo;
            }

            public int AllRowCount
            {
                get { return documentCore.Rows.Count; }
            }

            public MajorVersionInfo DocVersion
            {
                get { return this.majorVersionInfo; }
            }

            public ReadOnlyRowCollection Rows
            {
                get { return documentCore.Rows; }
            }

            /// <summary>
            /// A row's history comes from the local versioning store under the project path, not
            /// from the core's current rows.
            /// </summary>
            public List<TranslationRow> GetRowVersionHistory(Guid rowId)
            {
                return Versioning.LocalVersionHandler.GetRowVersionHistory(projectPath, documentCore, rowId);
            }

            public string TargetLangCode
            {
                get { return documentCore.TargetLangCode; }
            }
        }
    }
}
