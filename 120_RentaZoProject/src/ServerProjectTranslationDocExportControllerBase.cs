using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using IOHelper = Bridarix.Utils.TempPathHelper;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Translation;
// The older document records: a project document's record is ProjectTranslationDocumentInfo.
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;

namespace RentaZo.Project
{
	/// <summary>
	/// A document export controller for documents of Server Projects.
	/// </summary>
	/// <remarks>
	/// Subclasses should create the translated mbd files in <see cref="PrepareMbdFiles"/>
	/// and implement the data retrieval.
	/// </remarks>
	public abstract class ServerProjectTranslationDocExportControllerBase : TranslationDocExportController, RentaZo.Common.IProgressListener
	{
		/// <summary>
		/// The controller is the progress listener of the .mbd importer it runs (it hands itself in): each reported step
		/// advances the current file's progress, and a status text is shown on the progress form's last line.
		/// </summary>
		public void HandleProgressChange(int taskId, int value)
		{
			stepProgressValue(false);
		}

		public void HandleStatusChange(string text)
		{
			setProgressLastLineText(text);
		}

		/// <summary>
		/// Each controller exports into its own GUID-named subfolder of this shared temp root, so
		/// parallel exports never write into the same directory.
		/// </summary>
		private static readonly string exportDirectory = Path.Combine(IOHelper.GetTempPathC(),
			@"SPExports\");

		#region Protected fields

		protected ServerProjectInfo serverProjectInfo;

		protected ServerProjectDocument serverProjectDocument;

		protected List<ServerProjectTranslationDocInfo> serverTranslationDocInfos;

		protected string directoryOfMbdFiles;

		protected System.Collections.Specialized.StringCollection fileNamesOfMbdFiles;

		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerProjectTranslationDocExportControllerBase"/> class.
		/// </summary>
		/// <param name="ownerForm">The owner form.</param>
		/// <param name="documents">The documents of TranslationDocExportController base class.</param>
		/// <param name="spInfo">The server project info.</param>
		/// <param name="exportMode">The export mode.</param>
		/// <param name="exportPathMode">The export path mode.</param>
		/// <param name="askFileNameBehvior">The ask file name begavior.</param>
		/// <param name="serverProjectDocument">The server project document.</param>
		/// <param name="bilingExportOptions"> bilingual options</param>
		protected ServerProjectTranslationDocExportControllerBase(Form ownerForm, ServerProjectTranslationDocInfoCollection documents,
			ServerProjectInfo spInfo, ServerProjectDocument serverProjectDocument, ExportModeEnum exportMode,
			ExportPathMode exportPathMode, AskFileNameBegavior askFileNameBehvior, BiLingualExportOption bilingExportOptions)
			: base(ownerForm, exportMode, new ProjectDocument(), new List<DocumentInfo>(), askFileNameBehvior, exportPathMode,
				bilingExportOptions ?? new BiLingualExportOption(exportMode))
		{
			// Fill up individual server project tranlsation docs and info
			this.serverProjectInfo = spInfo;
			this.serverProjectDocument = serverProjectDocument;
			// The dummy project document gets a fresh per-export directory, which
			// importMbdUpdateDocPrepareExport uses as the importer's working area.
			projectDocument.ProjectDirectory = Path.Combine(exportDirectory,
				string.Concat(Guid.NewGuid()));

			// These are the _converted_ documents from the CA that we are going to export.
			this.items = new List<DocumentInfo>();
			this.serverTranslationDocInfos = new List<ServerProjectTranslationDocInfo>();

			// items and serverTranslationDocInfos are filled in the same order, so a file index
			// means the same document in both lists and in fileNamesOfMbdFiles.
			foreach (ServerProjectTranslationDocInfo serverTranslationDocInfo in documents)
			{
				// Copy the server project translation docinfo.
				serverTranslationDocInfos.Add(serverTranslationDocInfo);

				// The record is built from the current document info's parts (ServerProjectDocumentRecord): the target
				// language from each document, the source language stays the project's (serverProjectInfo.SourceLangCode),
				// so one export can span several target languages.
				TranslationDocInfo info = ServerProjectDocumentRecord.Create(serverTranslationDocInfo.DocumentGuid, serverTranslationDocInfo,
					serverTranslationDocInfo.NumOfRows);

				this.items.Add(info);
			}

			// One result slot per item, indexed by the same file index that processFile and
			// ProcessItemsInBatch use.
			this.exportResults = new DocumentExportResultInfo[this.items.Count];
			this.exportResults.Initialize();
		}

		#endregion

		#region Overrides of TranslationDocExportController
	
		protected override bool prepareOperationInMainThread()
		{
			ExportModeEnum[] supportedExportModes;
			string formatsStringInEnglish;
			getSupportedExportFormats(out supportedExportModes, out formatsStringInEnglish);

			// An export mode the subclass does not list fails here, before any progress form or
			// file work starts.
			if (Array.IndexOf(supportedExportModes, exportMode) == -1)
			{
				throw new NotSupportedException(formatsStringInEnglish);
			}

			return base.prepareOperationInMainThread();

		}

		protected override bool prepareOperationInMainThreadWithProgressFormShown()
		{
			// A true return from these preparation steps stops the operation; the base result,
			// cancellation and PrepareMbdFiles are checked in that order.
			if (base.prepareOperationInMainThreadWithProgressFormShown())
				return true;

			if (cancelled)
				return true;

			// Must fill directoryOfMbdFiles and fileNamesOfMbdFiles with one file per item, in
			// item order, before any processFile call.
			PrepareMbdFiles();

			if (cancelled)
				return true;

			return false;
		}

		protected abstract void PrepareMbdFiles();

		protected override void processFile(int fileIndex, DocumentInfo docInfo)
		{
			try
			{
				TranslationDocInfo convertedDocInfo = importMbdUpdateDocPrepareExport(fileIndex, docInfo);

				base.processFile(fileIndex, convertedDocInfo);
			}
			catch (Exception ex)
			{
				// The exception is recorded for this file's result and then rethrown, so the base
				// loop still sees the failure.
				this.exportResults[fileIndex].Exception = ex;
				throw;
			}
		}

		#endregion

		#region Protected methods
		
		/// <summary>Import MBD, update, document, and prepare export</summary>
		/// <remarks>This method is a bit of a misnomer: it does all these four things without saving to the
		/// database. Nothing else is done besides those four things.</remarks>
		/// <param name="fileIndex">File index in this loop.</param>
		/// <param name="docInfo">Source document to export.</param>
		/// <returns>The document prepared for export</returns>
		private TranslationDocInfo importMbdUpdateDocPrepareExport(int fileIndex, DocumentInfo docInfo)
		{

			TranslationDocInfo convertedDocInfo;
			// The importer only supplies the document structure and filter settings; segment data
			// is replaced from the server below.
			using (BiLingImporter importer = new BiLingImporter(Path.Combine(this.directoryOfMbdFiles,
				this.fileNamesOfMbdFiles[fileIndex]), projectDocument.ProjectDirectory, this))
			{
				importer.ImportLang = docInfo.TargetLangCode;

				importer.Import();

				convertedDocInfo = importer.TranslationDocInfo;
				// The older record's language pair copied from the item is dropped: the current record holds the target
				// language only (the importer's ImportLang, the item's), the source language is the project's.

				// Both the info and its document take the server GUID and export path of the
				// original item, not the ones the import produced.
				convertedDocInfo.DocumentGuid = convertedDocInfo.Document.DocumentGuid = this.items[fileIndex].DocumentGuid;
				convertedDocInfo.ExportPath = this.items[fileIndex].ExportPath;

				importer.FinishImport();  // no real need from this point: no more run.
			}

			ServerProjectTranslationDocExportControllerBase.TranslationDocDataParts data 
				= this.GetTranslationDocDataForExport(fileIndex, this.items[fileIndex].DocumentGuid);

			// Source, target and status are swapped in directly, and ResetAccessor then drops any
			// accessor still bound to the imported data.
			convertedDocInfo.Document._data._source = data.SourceSegments;
			convertedDocInfo.Document._data._target = data.TargetSegments;
			convertedDocInfo.Document._data._translationStatusCollection = data.TranslationStatusCollection;
			convertedDocInfo.Document.ResetAccessor();

			// Can not use document.UpdateDocument here - for the multiple filter support!		

			prepareDocumentForExport(convertedDocInfo.Document, fileIndex);
			
			return convertedDocInfo;
		}

		/// <summary>
		/// Prepares the document for export.
		/// </summary>
		/// <param name="doc">The doc.</param>
		/// <param name="fileIndex">Index of the file.</param>
		protected virtual void prepareDocumentForExport(TranslationDocument doc, int fileIndex)
		{
			// Only normal export copies source into empty targets; bilingual modes keep empty
			// targets empty.
			if (this.exportMode != ExportModeEnum.Normal)
				return;
			//Only fill where target is empty
			for (int i = 0; i < doc.FullRowCount; i++)
			{
				if (doc.Accessor[i].Target.IsEmpty)
				{
					RentaZo.CoreStructures.Segment segment = doc.Accessor[i].Source;
					doc.Accessor.SetTarget(i, segment);
				}
			}
		}

		/// <summary>
		///  Method is differnt with common file export, fill data at first
		/// </summary>
		/// <returns>The translation doc info.</returns>
		/// <param name="fileIndex">Index of the file in serverTranslationDocInfos</param>
		/// <param name="documentGuid">The guid of the document.</param>
		protected abstract TranslationDocDataParts GetTranslationDocDataForExport(int fileIndex, Guid documentGuid);

		/// <summary>
		/// Holds the server-side segment data for one document: source and target segments and
		/// their translation statuses.
		/// </summary>
		protected class TranslationDocDataParts
		{
			public readonly SegmentCollection SourceSegments;
			public readonly SegmentCollection TargetSegments;
			public readonly TranslationStatusCollection TranslationStatusCollection;

			public TranslationDocDataParts(SegmentCollection sourceSegments,
				SegmentCollection targetSegments,
				TranslationStatusCollection translationStatusCollection)
			{
				this.SourceSegments = sourceSegments;
				this.TargetSegments = targetSegments;
				this.TranslationStatusCollection = translationStatusCollection;
			}
		}

		#endregion

		#region Concat MultiFile to a single file

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override bool ProcessItemsInBatch()
		{
			// Both flags must be set before all documents are merged into one file at
			// targetFilePaths[0]; otherwise each file is processed on its own.
			bool exportingToRTF = this.bilingExportOption.ExportMode == ExportModeEnum.TwoColumnRTF
				&& this.bilingExportOption.TwoColumnRTF_ExportAllDocToSingleRTF;
			bool exportTO1Xliff = this.bilingExportOption.ExportMode == ExportModeEnum.XLIFF
				&& this.bilingExportOption.BilingualXLIFFIncludeMultipleDocs;
			if (exportTO1Xliff || exportingToRTF)
			{//Concatenating into a single file

				// items[0] is read without a count check, so this path needs at least one item.
				string ephemeralWorking = items[0].DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory);

				List<DocumentInfo> convertedDocList = new List<DocumentInfo>();
				// Every document is converted up front, so one failing conversion stops the whole
				// single-file export before anything is written.
				for (int i = 0; i < this.items.Count; i++)
				{
					convertedDocList.Add(importMbdUpdateDocPrepareExport(i, items[i]));
				}

				switch (bilingExportOption.ExportMode)
				{
					case ExportModeEnum.XLIFF:
						if (convertedDocList.Count > 0)
						{
							this.exportDocumentBilingualXliff(convertedDocList, targetFilePaths[0]);
						}
						break;
					case ExportModeEnum.TwoColumnRTF:
						this.exportDocumentTwoColumnRTF(this.targetFilePaths[0], convertedDocList);
						break;
					default:
						// For a mode not handled here, false means the per-file path is used,
						// though every document has already been converted.
						return false;
				}
				this.successFileCount += items.Count;
				for (int i = 0; i < this.exportResults.Length; i++)
				{
					this.exportResults[i].Success = true;
				}
				// Clearing items marks the batch as fully handled, so the base class runs no
				// per-file pass after it.
				this.items.Clear();
				return this.items.Count == 0;
			}
			else
				return false;
		}
		#endregion

        #region Virtual
        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override long calculateMaxProgress()
        {
            return this.items.Count;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override long getFileProgress(int fileIndex, DocumentInfo item)
        {
            return 1;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override bool projectIsMultiLingual()
        {
            // With more than one target language in the project, the export is treated as
            // multilingual.
            return serverProjectDocument.TargetLangList.Count > 1;
        }
        #endregion
	}
}
