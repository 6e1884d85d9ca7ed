/*
 * Refreshes a list of local translation documents as a background multi-file job. For each
 * document it scans the rows, takes the latest row modification time, stores that as the record's
 * last-saved time, and saves the document. The constructor rejects any non-local document and an
 * empty list, and Execute starts the base class's run. Main-thread preparation sets the project's
 * block flag on translation document info updates; finalization clears it and then refreshes the
 * translation list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Application;
using RentaZo.Translation;
using RentaZo.CoreStructures;
using Bridarix.Utils;

using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
namespace RentaZo.Project
{
	public class RefreshDocumentController : MultiFileAsyncProcessingBase<TranslationDocInfo>
	{
		private ProjectDocument projectDoc;

		public RefreshDocumentController(ProjectDocument projectDoc, Form ownerForm, List<TranslationDocInfo> docs)
			: base(ownerForm)
		{
			// Every document is checked before any field is set, so one non-local entry makes the
			// whole construction fail.
			foreach ( TranslationDocInfo tdi in docs )
			{
				if ( tdi.TranslationDocumentType != DocumentTypes.Local )
					throw new ArgumentException("Document is not a local document; cannot be refreshed.");
			}

			this.projectDoc = projectDoc;
			this.items = new List<TranslationDocInfo>(docs);

			// The empty check runs on the copied list.
			if ( items.Count == 0 )
				throw new InvalidOperationException("No documents to refresh.");
		}

		public void Execute()
		{
			run();
		}

		protected override string summaryTemplate
		{
			get { return RentaZoResourceManager.Instance.GetString("RefreshDocumentController.SummaryTemplate"); }
		}

		protected override string footerTemplate
		{
			get { return RentaZoResourceManager.Instance.GetString("RefreshDocumentController.FooterTemplate"); }
		}

		protected override bool prepareOperationInMainThread()
		{
			projectDoc.blockTranslationDocInfoUpdate = true;

			return false;
		}

		protected override void finalizeOperationInMainThread()
		{
			projectDoc.blockTranslationDocInfoUpdate = false;
			projectDoc.DocumentControl.UpdateTranslationList();
		}

		protected override void processFile(int fileIndex, TranslationDocInfo tdi)
		{
			appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("RefreshDocumentController.StatusMsg1"), tdi.Name));

			using ( TranslationDocumentScope tds = new TranslationDocumentScope(tdi, projectDoc) )
			{
				// Starting from MinValue, a document with no rows stores MinValue as its
				// last-saved time.
				TimeStamp lastModified = TimeStamp.MinValue;

				// Rows are read through GetRowNoFilterSort for every index up to FullRowCount.
				for ( int i = 0; i < tds.Document.FullRowCount; i++ )
				{
					RowDecoration status = tds.Document.GetRowNoFilterSort(i).Decoration;
					if ( status.LastModified > lastModified )
						lastModified = status.LastModified;
				}

				// The document's last change is its record's last saved time; the status counts
				// are kept by the document's accessor as rows change, so nothing is recounted.
				((IDocumentDynamicInfoStorageService)tdi.DocumentInfo.DynamicInfo).LastSaved = lastModified;
				
				projectDoc.SaveDocument(tdi.Document);
			}
		}

		protected override long calculateMaxProgress()
		{
			return items.Count;
		}

		protected override long getFileProgress(int fileIndex, TranslationDocInfo item)
		{
			// One step per document, which matches calculateMaxProgress returning items.Count.
			return 1L;
		}
	}
}
