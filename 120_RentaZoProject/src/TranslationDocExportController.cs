using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Translation;
using RentaZo.DocConverterFramework;
using System.IO;
using System.Globalization ;
using System.Text ;
using RentaZo.ApplicationFramework;
using RentaZo.Project.LogicAndData.BilingualImportExport;
// The older document records: a project document's record is ProjectTranslationDocumentInfo (its IsView tells a view).
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using ReadOnlyDocumentCore = RentaZo.Translation.ReadOnlyDocumentCore;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.TranslationDocImportExport;
using System.Linq;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
	public partial class TranslationDocExportController : RentaZo.Common.MultiFileAsyncProcessingBase<DocumentInfo>
	{
		/// <summary>
		/// How prepareTargetFilePaths finds non-bilingual target paths: StoredPath checks each
		/// record's ExportPath through the problem forms, and Dialog asks for each file with a save
		/// dialog; bilingual modes ignore this and take their paths from the bilingual options.
		/// </summary>
		public enum ExportPathMode
		{
			None,
			StoredPath,
			Dialog
		}

		public enum AskFileNameBegavior
		{
			Always,
			IfExists,
			Never
		}

		/// <summary>
		/// Bits combine: exportDocumentBilingualRTF can set both, createBilingRTFSegment tests each
		/// one, and only ExportTwItTags decides the tag handling handed to the converter.
		/// </summary>
		[Flags]
		public enum BilingualRTFTagHandling
		{
			None = 0,
			ExportTranslatableAttributesInline = ( int ) ( 1 << 0 ),
			ExportTwItTags = ( int ) ( 1 << 1 ),
		} ;

		/// <summary>
		/// One entry per item, indexed by the file index: processFile clears Success at its start
		/// and sets it only after the export returns, and keeps the exception when it fails.
		/// </summary>
		public struct DocumentExportResultInfo
		{
			public bool Success ;
			public bool HasTagErrors ;
			public List < int > TagErrorSegmentIndexes ;
			public Exception Exception ;
		}

		protected ProjectDocument projectDocument;
		protected AskFileNameBegavior askFileNameBegavior;
		protected ExportModeEnum exportMode;
		protected ExportPathMode exportPathMode;
		/// <summary>
		/// Target path per item; index i must name the export of items[i], because exportDocument
		/// reads it by the same index.
		/// </summary>
		protected string[] targetFilePaths;
		protected BiLingualExportOption bilingExportOption;
		/// <summary>
		/// Progress maximum per item, filled by calculateMaxProgress; getFileProgress reads it for
		/// the .mbd mode.
		/// </summary>
		protected long[] fileMaxProgresses;
		/// <summary>
		/// Document folder captured by the constructor and written back by
		/// finalizeOperationInMainThread; Dialog mode overwrites it with each chosen folder, so the
		/// write-back keeps the user's last choice.
		/// </summary>
		protected string tempUserAppDataDocPath;
		protected DocumentExportResultInfo[] exportResults ;

		public TranslationDocExportController.DocumentExportResultInfo[] ExportResults
		{
			get { return exportResults ; }
		}

		/// <summary>
		/// Static, so it holds for every controller: when true, the constructor does not capture
		/// the document folder and finalizeOperationInMainThread does not restore it.
		/// </summary>
		public static bool NoDocPathChanged;

		public static bool Execute ( Form ownerForm, ExportModeEnum exportMode, ProjectDocument projectDocument, List < DocumentInfo > translationDocInfos, AskFileNameBegavior askFileNameBegavior,
			ExportPathMode exportPathMode)
		{
			// Default options built from the mode alone; bilingual modes read their target paths
			// from these options.
			BiLingualExportOption bilingExportOption = new BiLingualExportOption(exportMode);
			TranslationDocExportController controller = new TranslationDocExportController (
				ownerForm,
				exportMode,
				projectDocument,
				translationDocInfos,
				askFileNameBegavior,
				exportPathMode,
				bilingExportOption) ;
			controller.run();
			// True when at least one file was counted as successful, even if others failed.
			return controller.successFileCount > 0 ;
		}

		/// <summary>
		/// Same as the other overload, but the caller supplies the options, including
		/// TargetFilePaths and the per-format switches the bilingual exporters read.
		/// </summary>
		public static bool Execute ( Form ownerForm, ExportModeEnum exportMode, ProjectDocument projectDocument, List < DocumentInfo > translationDocInfos, AskFileNameBegavior askFileNameBegavior,
			ExportPathMode exportPathMode, BiLingualExportOption o )
		{
			TranslationDocExportController controller = new TranslationDocExportController (
				ownerForm,
				exportMode,
				projectDocument,
				translationDocInfos,
				askFileNameBegavior,
				exportPathMode,
				o ) ;
			controller.run();
			return controller.successFileCount > 0 ;
		}

		protected TranslationDocExportController ( Form ownerForm, ExportModeEnum exportMode, ProjectDocument projectDocument, List < DocumentInfo > translationDocInfos,
			AskFileNameBegavior askFileNameBegavior,
			ExportPathMode exportPathMode,
			BiLingualExportOption bleo )
			: base ( ownerForm )
		{
			this.items=translationDocInfos ;

			// Sized from the list as passed in; the entries start with Success false and null
			// references.
			exportResults = new DocumentExportResultInfo [ this.items.Count ] ;
			exportResults.Initialize() ;
			this.askFileNameBegavior = askFileNameBegavior;
			this.exportMode = exportMode;
			this.exportPathMode = exportPathMode;
			if ( projectDocument == null )
				throw new ArgumentNullException ( "projectDocument" ) ;
			this.projectDocument = projectDocument;
			bilingExportOption = bleo;
			string progCap = string.Empty;
			// The caption key follows the mode (plain text, the four bilingual modes, or normal)
			// and is resolved through the resource manager below.
			if ( exportMode == ExportModeEnum.TXT )
			{
				progCap = "Project.Exporting.Caption.PlainText";
			}
			else if ( exportMode == ExportModeEnum.RentaZoBilingual || exportMode == ExportModeEnum.BilingualRTF || exportMode == ExportModeEnum.XLIFF || exportMode == ExportModeEnum.TwoColumnRTF )
			{
				progCap = "Project.Exporting.Caption.Bilingual";
			}
			else
			{
				progCap = "Project.Exporting.Caption.Normal";
			}
			progressCaption = RentaZo.Common.RentaZoResourceManager.Instance.GetString ( progCap );
			// The current document folder is saved here so the dialogs in prepareTargetFilePaths
			// can change it and finalizeOperationInMainThread can put it back.
			if (!NoDocPathChanged)
			{
				tempUserAppDataDocPath = RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath;
			}
		}

		protected override bool ProcessItemsInBatch()
		{
			// True only for XLIFF with several documents allowed, or two-column RTF into one file;
			// in every other case the method returns false at once and leaves items untouched.
			bool sucsessfullOperation = bilingExportOption.ExportMode == ExportModeEnum.XLIFF && bilingExportOption.BilingualXLIFFIncludeMultipleDocs
					|| bilingExportOption.ExportMode == ExportModeEnum.TwoColumnRTF && bilingExportOption.TwoColumnRTF_ExportAllDocToSingleRTF;
			if ( sucsessfullOperation )
			{
				string workingDirectory = items[0].DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory);
				List < TranslationDocumentScope > translationDocScopes = new List < TranslationDocumentScope > () ;
				try
				{
					List < DocumentInfo > _docInfos = new List < DocumentInfo > () ;

					// A scope is opened for each record so that its Document stays open while the
					// exporters read it; the finally block disposes all of them, also when an
					// export throws.
					for ( int i = 0 ; i < items.Count ; i++ )
					{
						translationDocScopes.Add ( new TranslationDocumentScope ( items [ i ] , projectDocument ) ) ;
						_docInfos.Add ( items [ i ] ) ;
					}
					// Clearing items leaves nothing for per-file processing, so the return below
					// is true after a completed batch.
					items.Clear();

					switch ( bilingExportOption.ExportMode )
					{
						case ExportModeEnum.XLIFF :
						{
							// exportDocumentBilingualXliff accepts exactly one record and throws
							// NotSupportedException for more, so this writes a file only when one
							// document is selected.
							if ( _docInfos.Count > 0 )
								exportDocumentBilingualXliff ( _docInfos , targetFilePaths[0] );
							break;
						}
						case ExportModeEnum.TwoColumnRTF :
						{
							exportDocumentTwoColumnRTF ( targetFilePaths [ 0 ] , _docInfos ) ;
							break;
						}

						default:
						return false;
					}
				}
				finally
				{
					foreach ( TranslationDocumentScope scope in translationDocScopes )
						scope.Dispose ( ) ;
				}
				
				successFileCount += this.items.Count;
				// Every entry is marked successful only after the single export returned without
				// throwing.
				for ( int i = 0 ; i < this.exportResults.Length ; i++ ) exportResults [ i ].Success = true ;
				return items.Count == 0;
			}
			else
			{
				return false;
			}
		}

		protected override bool prepareOperationInMainThread()
		{
			// True stops the operation: a dialog was cancelled, a path problem cannot be resolved,
			// or a folder could not be created.
			return prepareTargetFilePaths();
		}

		protected override void processFile(int fileIndex, DocumentInfo docInfo)
		{
			try
			{
				TranslationDocument tdoc = null;
				this.exportResults [ fileIndex ].Success = false ;
				// A record without an open Document is opened through the project; a missing
				// result throws only for real documents, not for views.
				if (docInfo.Document == null)
				{
					if (!docInfo.IsView)
					{
						tdoc = projectDocument.OpenTranslationDocument ( docInfo ) ;
                        if (tdoc == null)
                            throw new ApplicationException("The document" + docInfo.Name + " could not be opened.");
					}
					else if (docInfo.IsView)
					{
						tdoc = projectDocument.OpenTranslationDocument ( docInfo ) ;
					}
				}
				else
				{
					tdoc = docInfo.Document;
				}

				// The control's filter and sorting are reset through Invoke, which runs the call
				// on the control's own thread while processFile runs elsewhere.
				if (tdoc.DocumentControl != null)
				{
					tdoc.DocumentControl.Invoke(new SimpleDelegate((tdoc.DocumentControl as RentaZo.Translation.TranslationControl).ResetFilterAndSorting));
				}

				string checkError = null ;
				// The consistency check is skipped for the .mbd package mode only.
				if ( exportMode != ExportModeEnum.RentaZoBilingual )
				{
					CheckDocumentConsistency ( tdoc ) ;
				}
				exportDocument ( tdoc , docInfo , fileIndex ) ;
				if ( checkError != null )
					ProcessingNoncriticalException.Throw ( checkError ) ;

				this.exportResults [ fileIndex ].Success=true;
			}
			catch ( System.Exception ex )
			{
				// The exception is kept in the result for the caller and then rethrown, so the
				// failure still propagates.
				this.exportResults [ fileIndex ].Exception = ex ;
				throw ;
			}
		}

		protected override void finalizeOperationInMainThread()
		{
			// Only the non-bilingual modes go through prepareTargetFilePaths' dialogs and stored
			// paths, so only they put the saved folder back.
			if ( exportMode != ExportModeEnum.RentaZoBilingual &&
				exportMode != ExportModeEnum.BilingualRTF &&
				exportMode != ExportModeEnum.XLIFF &&
				exportMode != ExportModeEnum.TwoColumnRTF && !NoDocPathChanged )
			{
				RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath = tempUserAppDataDocPath;
			}
		}

		private static string CheckDocumentConsistency ( TranslationDocument tdoc )
		{
			return null;
		}


		/// <summary>
		/// Fills fileMaxProgresses per item and returns their sum; for example, two documents with
		/// 120 and 80 segments in XLIFF mode give {120, 80} and a total of 200.
		/// </summary>
		protected override long calculateMaxProgress()
		{
			long calc = 0;
			fileMaxProgresses  = new long [ items.Count ] ;
			int docCounter = 0 ;
			long fileProgress = 0 ;
			switch ( exportMode )
			{
				case ExportModeEnum.RentaZoBilingual :
				{
					foreach ( DocumentInfo docInfo in items )
					{
						// Bilingual MBD progress is estimated per file from the document's working
						// directory rather than from its segment count (BiLingExporter steps in buffer units).
						fileProgress = RentaZo.Translation.BiLingExporter.CalculateProgress ( projectDocument.ProjectDirectory + "\\" + AppBase.Instance.DocTypeManager.GetDocumentTypeMapping ( docInfo.GetDocType ( ).ToTypeName ( ) ).WorkingDirectory , docInfo.Name ) ;
						calc += fileProgress ;
						fileMaxProgresses [ docCounter++ ] = fileProgress;
					}
					break;
				}
				case ExportModeEnum.XLIFF :
				{
					foreach ( DocumentInfo docInfo in items )
					{
						fileProgress = docInfo.AllSegmentCount ;
						calc += fileProgress ;
						fileMaxProgresses [ docCounter++ ] = fileProgress;
					}
					break;
				}
				default :
				{
					foreach ( DocumentInfo docInfo in items )
					{
						calc+=docInfo.AllSegmentCount;
						this.fileMaxProgresses [ docCounter++ ] = docInfo.AllSegmentCount ;
					}
					break;
				}
			}
				
			return calc;
		}

		/// <summary>
		/// Throws NotSupportedException when the mode is missing from getSupportedExportFormats;
		/// the default list holds every enum value, so only an override can narrow it. Otherwise it
		/// returns false.
		/// </summary>
		protected override bool prepareOperationInMainThreadWithProgressFormShown()
		{
			ExportModeEnum[] exportModes ;
			String errorMessageIfNotSuported ;
			getSupportedExportFormats ( out exportModes , out errorMessageIfNotSuported ) ;
			if ( Array.IndexOf ( exportModes , exportMode ) == -1 )
				throw new NotSupportedException ( errorMessageIfNotSuported ) ;
			return false;
		}

		protected override long getFileProgress(int fileIndex, DocumentInfo item)
		{
			// Computes the maxima lazily when calculateMaxProgress has not run yet.
			if ( fileMaxProgresses == null )
			{
				calculateMaxProgress();
			}
			// Only the .mbd mode uses the stored estimate; the others return the segment count,
			// which is also what calculateMaxProgress stored for them.
			if ( exportMode == ExportModeEnum.RentaZoBilingual )
			{
				return fileMaxProgresses [ fileIndex ];
			}
			else
			{
				return item.AllSegmentCount ;
			}
		}

		protected override string footerTemplate
		{
			get { return RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.ExportedFiles"); }
		}

		protected override string summaryTemplate
		{
			get
			{
                return RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationDocExporter.SummaryTemplate");
			}
		}

		protected override void handleCancel()
		{
			// Cancellation also reaches the export that is running: its progress context reports this
			// controller's cancelled flag to the export worker and exporters.
			base.handleCancel();
		}

		/// <summary>
		/// The progress context the exports run with: reports the controller's cancellation.
		/// </summary>
		private class ExportProgressContext : EmptyProgressContext, Bridarix.Utils.ISimpleProgressContext
		{
			/// <summary>
			/// Read on every query, so a cancel set while an export is running is seen the next
			/// time the exporter asks.
			/// </summary>
			private readonly TranslationDocExportController controller;

			public ExportProgressContext ( TranslationDocExportController controller )
			{
				this.controller = controller;
			}

			/// <summary>
			/// Explicit interface implementation: the exporters see this value only through the
			/// interface, and it mirrors the controller's cancelled flag live.
			/// </summary>
			bool Bridarix.Utils.ISimpleProgressContext.IsCancelled
			{
				get { return controller.cancelled; }
			}
		}

		private void exportDocument ( TranslationDocument tdoc , DocumentInfo docInfo , int itemIndex )
		{
			// A cancel that arrives between files stops here, before any progress line or file is
			// written.
			if ( cancelled )
				throw new ProcessingCancelledException ( );

			// Relies on targetFilePaths having an entry for this item index.
			string path = targetFilePaths [ itemIndex ];
		    try
		    {
                string workingDirectory = docInfo.DocumentInfo.GetDocumentStorageDirectoryPath ( projectDocument.ProjectDirectory ) ;
                // The resource template takes the document name as {0} and the target path as {1}.
                base.appendProgressLine(string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationDocExporter.ExportingDocTo"), docInfo.Name, path));
                base.appendProgressLine(RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationDocExporter.Exporting"));
                switch ( exportMode )
				{
					case ExportModeEnum.XLIFF :
					{
						List < DocumentInfo > _docInfos = new List < DocumentInfo >();
						// The scope keeps the document open for the XLIFF export, which reads
						// docInfo.Document; it is disposed in the finally block even when the
						// export fails.
						TranslationDocumentScope scope = new TranslationDocumentScope ( docInfo , projectDocument ) ;
						try
						{
							_docInfos.Add ( docInfo ) ;
							long [] localMax = null;
							if ( fileMaxProgresses != null )
							{
								localMax = new long [ 1 ] ;
								localMax [ 0 ] = fileMaxProgresses [ itemIndex ] ;
							}
							exportDocumentBilingualXliff ( _docInfos , path );
						}
						finally
						{
							if ( scope != null )
								scope.Dispose ( ) ;
						}
						break;
					}
					case ExportModeEnum.BilingualRTF :
						exportDocumentBilingualRTF ( path , workingDirectory , tdoc , docInfo );
						break;

					case ExportModeEnum.RentaZoBilingual :
						exportDocumentBilingual ( path , docInfo );
						break;

					case ExportModeEnum.TwoColumnRTF :
					{
						// The same scope pattern as XLIFF: the two-column exporter reads each
						// record's open Document.
						TranslationDocumentScope scope = new TranslationDocumentScope ( docInfo , projectDocument ) ;
						try
						{
							exportDocumentTwoColumnRTF ( path , new DocumentInfo[] { docInfo } );
						}
						finally
						{
							if ( scope != null )
								scope.Dispose ( ) ;
						}
						break;
					}

					case ExportModeEnum.TXT :
						exportDocumentAsText ( path , workingDirectory , tdoc , docInfo ) ;
						break;

					default :
					{
						// Documents from the three listed converter filters go through
						// exportTTXDocument and all other filters through exportNormalDocument;
						// both end in runExportWorker with plain text off.
						if ( docInfo.FilterName == "RentaZo.DocConverters.TTX.TTXConverter" ||
							 docInfo.FilterName == "RentaZo.DocConverters.StarTransit.TransitConverter" ||
							 docInfo.FilterName == "RentaZo.DocConverters.XLIFF.XLIFFConverter" )
						{
							exportTTXDocument ( path , workingDirectory , tdoc , docInfo.FilterName , docInfo );
						}
						else
						{
							exportNormalDocument ( path , workingDirectory , tdoc , docInfo.FilterName , docInfo );
						}
						break;
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Builds a save dialog for one bilingual target and returns the chosen path, or null when
		/// the user cancels; OverwritePrompt makes the dialog ask before replacing an existing
		/// file.
		/// </summary>
		private string getFileNameFromUser ( string defTargetDir , string targetFileName )
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog() ;
			saveFileDialog.InitialDirectory = defTargetDir;
			saveFileDialog.DefaultExt =Path.GetExtension(targetFileName) ;
			saveFileDialog.FileName = Path.GetFileName(targetFileName);
			saveFileDialog.CheckFileExists =false;
			saveFileDialog.CheckPathExists=false;
			saveFileDialog.RestoreDirectory=true;
			saveFileDialog.ShowHelp=false;
			saveFileDialog.DereferenceLinks=true;
			saveFileDialog.OverwritePrompt=true;
			string ext = "*";
			// The extension comes from the proposed name: for "guide.docx.xlf", Path.GetExtension
			// gives ".xlf" and ext becomes "xlf", so the filter reads "<XLIFF text>
			// (*.xlf)|*.xlf".
			if ( targetFileName.Length > 1 )
			{
				ext = Path.GetExtension ( targetFileName ) ;
				if ( ext.Length > 1 ) ext = ext.Substring ( 1 ) ;
			}
			string firstPart;
			// The .mbd and bilingual RTF modes show a fixed pattern in the description, while the
			// pattern actually used is always "*." plus the extension of the proposed name.
			if ( exportMode == ExportModeEnum.RentaZoBilingual )
			{
				firstPart = RentaZo.Common.RentaZoResourceManager.Instance.GetString ( "Project.RentaZoBilingualDocuments.FilterText" ) + " (*.mbd)" ;
			}
			else if ( exportMode == ExportModeEnum.BilingualRTF )
			{
				firstPart = RentaZo.Common.RentaZoResourceManager.Instance.GetString ( "Project.BilingualRTFDocuments.FilterText" ) + " (*.doc)" ;
			}
			else if ( exportMode == ExportModeEnum.XLIFF )
			{
				firstPart = RentaZo.Common.RentaZoResourceManager.Instance.GetString ( "Project.BilingualXLIFFDocuments.FilterText" ) + " (*." + ext + ")" ;
			}
			else
			{
				firstPart = ext.ToUpper ( System.Globalization.CultureInfo.InvariantCulture ) + " Files (*." + ext + ")" ;
			}
			saveFileDialog.Filter = firstPart +
				"|*." + ext;
			if (saveFileDialog.ShowDialog() != DialogResult.OK)
			{
				return null;
			}
			else
			{
				return saveFileDialog.FileName;
			}
		}

		/// <summary>
		/// Gives a language subfolder next to docPath: for "...\a.docx" with langcode "de" it
		/// returns "...\de" and creates it if missing, setting dirCreated.
		/// </summary>
		private string prepereExportDir(string docPath,string langcode,out bool dirCreated)
		{	
			dirCreated = false;
			string baseDir = Path.GetDirectoryName(docPath);
			// If the base directory where the file chane to unaviable we return with Personal directory as default
			if(!Directory.Exists(baseDir))
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) ;
	
			string langDir= null;
			// A failed CreateDirectory is swallowed: the language path is still returned and
			// dirCreated stays false.
			try
			{
				langDir =baseDir + "\\" + langcode;
				if(!Directory.Exists(langDir))
				{
					Directory.CreateDirectory(langDir);
					dirCreated = true;
				}
			}
			catch(System.Exception)
			{	
			}
			return langDir;
		}

		private void exportNormalDocument(string exportFilePath,string workingDirectory,TranslationDocument tdoc,string filterName , DocumentInfo doccInfo )
		{
			// The export worker writes the document's rows (source and target, with their status) through its filter.
			runExportWorker ( exportFilePath , tdoc , filterName , doccInfo , false ) ;
			// A full collection is forced after the normal document export only, not after the
			// TTX-style or plain text paths.
			GC.Collect();
		}

		private void exportTTXDocument(string exportFilePath,string workingDirectory,TranslationDocument tdoc,string filterName , DocumentInfo doccInfo )
		{
			runExportWorker ( exportFilePath , tdoc , filterName , doccInfo , false ) ;
		}

		private void exportDocumentAsText( string exportFilePath , string workingDirectory , TranslationDocument tdoc , DocumentInfo doccInfo )
		{
			// Plain text export goes through the same worker with plainText set, which writes
			// UTF-8.
			runExportWorker ( exportFilePath , tdoc , doccInfo.FilterName , doccInfo , true ) ;
		}

		/// <summary>
		/// Export metadata: the project source language paired with the record's target language,
		/// empty font substitution, default comment behaviour, the document's comments, and tracked
		/// changes accepted.
		/// </summary>
		private DocumentExportInfo createExportInfo ( DocumentInfo doccInfo )
		{
			return new DocumentExportInfo ( doccInfo.Name , doccInfo.DocumentGuid , doccInfo.DocumentInfo.StaticInfo.BirthId ,
				new LanguagePair ( projectDocument.SourceLangCode , doccInfo.TargetLangCode ) ,
				new DocumentExportInfo.ExportAdditionalInfo ( RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData ( ) ,
					DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour , doccInfo.DocumentComments , DocumentExportInfo.TrackChangesExport.Accept ) )
			{
				// Views get no source file path; the user name is the project's creator.
				SourceFilePath = !doccInfo.IsView ? doccInfo.SourceFilePath : null,
				UserNameInProject = projectDocument.CreatedBy
			} ;
		}

		private void runExportWorker ( string exportFilePath , TranslationDocument tdoc , string filterName , DocumentInfo doccInfo , bool plainText )
		{
			// The worker reads the rows through a read-only view of the open document, writing
			// through the given filter into the document's storage folder.
			ReadOnlyDocumentCore doc = tdoc.AsReadonlyDocument ( ) ;
			ExportTask exportTask = new ExportTask ( doc.Rows , filterName , exportFilePath , doccInfo.DocumentInfo.GetDocumentStorageDirectoryPath ( projectDocument.ProjectDirectory ) ,
				createExportInfo ( doccInfo ) , doc.TagDefinition , ExportUnfinishedDocumentOptions.NoChange ( ) ) ;
			ExportWorker exportWorker = new ExportWorker ( exportTask , new ExportProgressContext ( this ) ) ;
			if ( plainText )
				exportWorker.ExportPlainText ( Encoding.UTF8 ) ;
			else
				exportWorker.Export ( ) ;
			// Any non-successful status fails the file: the task's own error is rethrown when
			// present, otherwise it is reported as a cancellation, such as one signalled through
			// ExportProgressContext.
			if ( exportTask.Status != ExportTask.ExportStatus.Successful )
			{
				if ( exportTask.ExportError != null )
					throw exportTask.ExportError ;
				throw new ProcessingCancelledException ( ) ;
			}
		}

		private void exportDocumentBilingual(string exportFilePath, DocumentInfo di)
		{
			// Decided before opening: only a document opened by this method is closed again in the
			// finally block, also when the writer throws.
			bool mustClose = di.Document == null;
			TranslationDocument doc = null;
			try
			{
				if (!di.IsView)
				{
					if (di.Document == null)
					{
						// A real document is opened only when none is open; a view is reopened
						// every time.
						di.Document = projectDocument.OpenTranslationDocument(di);
					}
				}
				else if (di.IsView)
				{
					di.Document = projectDocument.OpenTranslationDocument(di);
					doc = di.Document;
					// (The older package writer numbered a view's rows itself: it set every row's sequence
					// number to -1 for the export and wrote the saved numbers back afterwards.)
				}
				try
				{
					// The package writer is 120's BiLingExporter (the record it writes is 018's legacy one).
					RentaZo.Translation.BiLingExporter bLingExporter = new RentaZo.Translation.BiLingExporter();
					// The package writer gets the progress form, the project folder and the
					// record, and writes the file itself.
					bLingExporter.Execute(exportFilePath, this.progressForm, projectDocument.ProjectDirectory, di, true);
				}
				finally
				{
				}
			}
			finally
			{
				if (mustClose)
				{
					projectDocument.CloseDocument(di.Document);
					// Clearing Document leaves the record as it was before the call.
					di.Document = null;
				}
			}
		}

        protected void exportDocumentTwoColumnRTF(string targetFilePath, IList <DocumentInfo> docInfos)
        {
            // The documents are open (their scopes hold them) and are read as read-only documents.
            TwoColumnRTFExportOptions options = new TwoColumnRTFExportOptions
            {
                ExportAllDocToSingleRTF = bilingExportOption.TwoColumnRTF_ExportAllDocToSingleRTF,
                ExportComment = bilingExportOption.TwoColumnRTF_ExportComment,
                ExportSegStatus = bilingExportOption.TwoColumnRTF_ExportSegStatus,
                ExportLockedSegments = bilingExportOption.TwoColumnRTF_ExportLockedSegments,
                FormatTagsWithStyle = bilingExportOption.TwoColumnRTF_FormatTagsWithStyle,
                ExportITagsFullText = bilingExportOption.TwoColumnRTF_ExportITagsFullText,
                ExportTwoTargetColumn = bilingExportOption.TwoColumnRTF_ExportTwoTargetColumn,
                SecondTargetColumnEmpty = bilingExportOption.TwoColumnRTF_SecondTargetColumnEmpty
            };
            // Each record's Document must be open, because it is read here as a read-only
            // document; the exporter also receives the project source language and the product
            // version.
            TwoColumnRTFExporter exp = new TwoColumnRTFExporter(new ExportProgressContext(this), projectDocument.SourceLangCode,
                docInfos.Select(d => d.Document.AsReadonlyDocument()).ToArray(), options, targetFilePath, RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion());
            exp.Execute();
        }

        /// <summary>
        /// Writes the documents (open in their scopes) as bilingual XLIFF through the XLIFF export policy, one document a file.
        /// </summary>
        protected void exportDocumentBilingualXliff(IList<DocumentInfo> docInfos, string targetFilePath)
        {
            // The current exporter writes one document a file; the older multi-document writer (src/BilingXliffExporter.cs) is left out.
            if (docInfos.Count != 1)
                throw new NotSupportedException("Several documents cannot be exported into one bilingual XLIFF file.");
            // The single record left after the count check; its Document must be open.
            DocumentInfo docInfo = docInfos[0];
            // The policy receives the read-only document, the preview and storage folders under
            // the project, the project GUID and the product version.
            XliffExportPolicy exportPolicy = new XliffExportPolicy(docInfo.Document.AsReadonlyDocument(), projectDocument.SourceLangCode,
                docInfo.DocumentInfo.GetPreviewDirectoryPath(projectDocument.ProjectDirectory),
                docInfo.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory),
                null, new ExportProgressContext(this), projectDocument.ProjectGuid, RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion());
            BilingualXliffExportOptions options = new BilingualXliffExportOptions
            {
                Compressed = bilingExportOption.BilingualXLIFFSaveAsCompressed,
                IncludeSkeleton = bilingExportOption.BilingualXLIFFIncludeSkeleton,
                IncludePreview = bilingExportOption.BilingualXLIFFIncludePreview
            };
            // The using block disposes the exporter even when Export throws.
            using (BilingualXliffExporter exporter = new BilingualXliffExporter(targetFilePath, exportPolicy, options, new ExportProgressContext(this)))
            {
                exporter.Export();
            }
        }

		private void exportDocumentBilingualRTF(string exportFilePath , string workingDirectory , TranslationDocument tdoc , DocumentInfo docInfo )
		{
			BilingualRTFTagHandling bilingRTFtagHandling = BilingualRTFTagHandling.None;

			// Inline translatable attributes are chosen only for real documents from the two
			// listed converter filters, and only when simple formatting is off.
			if ( !docInfo.IsView )
			{
				if( docInfo.FilterName == "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter"
					|| docInfo.FilterName == "RentaZo.DocConverters.MSWord.MSWordConverter" )
				{
					if ( !bilingExportOption.BilingualRTFSimpleFormatting )
					{
						bilingRTFtagHandling |= BilingualRTFTagHandling.ExportTranslatableAttributesInline ;
					}
				}
			}

			// Views and simple formatting keep tw:it tags; for example, an MSWord document with
			// simple formatting off gets only the inline bit, so the converter below receives
			// Simple.
			if ( docInfo.IsView || bilingExportOption.BilingualRTFSimpleFormatting )
				bilingRTFtagHandling |= BilingualRTFTagHandling.ExportTwItTags ;

			// The bilingual RTF converter controller builds the bilingual segments from the document's rows
			// (source, match rate, target); tw:it tags kept means its simple formatting.
			ReadOnlyDocumentCore doc = tdoc.AsReadonlyDocument ( ) ;
			RentaZo.DocConverterFramework.BilingRtfConvertController.Export ( docInfo.DocumentInfo , doc.Rows , exportFilePath ,
				docInfo.DocumentInfo.GetDocumentStorageDirectoryPath ( projectDocument.ProjectDirectory ) , projectDocument.SourceLangCode , new ExportProgressContext ( this ) ,
				( bilingRTFtagHandling & BilingualRTFTagHandling.ExportTwItTags ) > 0
					? RentaZo.DocConverterFramework.BilingRtfConvertController.BilingualRTFTagHandling.SimpleFormatting
					: RentaZo.DocConverterFramework.BilingRtfConvertController.BilingualRTFTagHandling.Simple ,
				bilingExportOption.BilingualRTFExportEmptySegmented , bilingExportOption.BilingualRTFSupressContext , bilingExportOption.BilingualRTFSimpleFormatting ) ;
		}

		/// <summary>
		/// Builds one bilingual segment per source row; source, target and status must hold at
		/// least source.Count entries, indexed by the same row.
		/// </summary>
		private SegmentCollection PreprocessSegmentCollectionsBeforeBilingRTFExport ( SegmentCollection source , SegmentCollection target , TranslationStatusCollection status , BilingualRTFTagHandling tagHandling, BiLingualExportOption bilingExportOption)
		{
			SegmentCollection res = new SegmentCollection();
			for ( int row = 0; row < source.Count; row++ )
			{
				Segment bilingSegment ;
				// Rows with an empty target, meaning no text and no inline tags, become a plain
				// copy of the source unless empty segments are exported.
				if ( bilingExportOption.BilingualRTFExportEmptySegmented || target[ row ].Text.Length > 0 || target[ row ].ITags.Length > 0 )  
					bilingSegment = createBilingRTFSegment( source[ row ], target[ row ],
						bilingExportOption.BilingualRTFSupressContext ? Math.Min ( status [ row ].MatchRate , 100 ) : status[ row ].MatchRate,
						source ,
						target ,
						row ,
						tagHandling );
				else
					bilingSegment = source [ row ].Clone ( );

				// createBilingRTFSegment returns null for segmented rows with inline attributes,
				// so the result can have fewer rows than the source.
				if ( bilingSegment != null ) res.Add ( bilingSegment );
			}
			return res ;
		}

		/// <summary>
		/// The result is laid out as a BilingSegment start tag, the source, a Border tag carrying
		/// the match rate, the target, and a BilingSegment end tag; tag attributes that point at
		/// other rows are filled in on the way.
		/// </summary>
		private Segment createBilingRTFSegment( Segment s , Segment t, int matchRate , SegmentCollection source , SegmentCollection target , int segmentIndex , BilingualRTFTagHandling tagHandling )
		{
			bool isSourceOrTargetSegmented = false ;
			// A row counts as segmented when any source part ID contains "-1"; only the source is
			// tested, though the flag also drives the target handling.
			for ( int i = 0 ; i < s.SegmentParts.Length ; i ++ )
			{
				if ( s.SegmentParts[ i ].PartID.IndexOf ( "-1" ) >= 0 )
				{
					isSourceOrTargetSegmented = true ;
					break ;
				}
			}

			// Segmented rows are not written when attributes go inline.
			if ( isSourceOrTargetSegmented && ( tagHandling & BilingualRTFTagHandling.ExportTranslatableAttributesInline ) > 0 )
				return null ;

			Segment bilingSegment = new Segment();
			ITag startBilSeg = new ITag( ITagType.Start , 0 ) ;
			startBilSeg.Name = "BilingSegment";
			// The Border tag sits at the source text length, so it marks where the source ends
			// inside the combined text.
			ITag endBilSeg = new ITag( ITagType.OpenClose , s.Text.Length ) ;
			endBilSeg.Name = "Border";
			endBilSeg.Attributes = new Attr [ 1 ] ;
			Attr attrib = new Attr();
			attrib.Name="matchrate";
			attrib.Value = matchRate.ToString();
			attrib.TextHolderSegment = -1 ;
			endBilSeg.Attributes [ 0 ] = attrib ;
			bilingSegment.Tags.Add( startBilSeg ) ;
			// A placeholder at index 1, after the start tag; it is removed again once the segment
			// is complete.
			bilingSegment.Tags.Add( new SegmentPart( "Dumy" ) ) ;
			bilingSegment.HasFollowingObject = true ;

			Segment sourceOrig = s.Clone ( ) ; 
			if ( isSourceOrTargetSegmented )
			{
				int i = 0 ;
				string part ;
				// Part IDs are inserted from the second-to-last back to the first, so inserting
				// one does not shift the positions of the parts still to insert.
				for ( i = sourceOrig.SegmentParts.Length - 2; i >= 0 ; i-- )
				{
					sourceOrig.InsertString ( sourceOrig.SegmentParts[ i ].pos , sourceOrig.SegmentParts [ i ].PartID , false , false , false ) ;
				}

				// The last part ID must hold a '|' with at least two characters before it; for
				// "xyAB|CD" the ending whitespace gains "CD" and the starting whitespace gains
				// "AB".
				part = sourceOrig.SegmentParts [ sourceOrig.SegmentParts.Length - 1 ].PartID ;
				sourceOrig.EndingWS += part.Substring ( part.IndexOf ( '|' ) + 1 ) ;
				part = part.Remove ( part.IndexOf ( '|' ) ) ;
				sourceOrig.StartingWS += part.Substring ( 2 ) ;
			}
			// The source's outer whitespace is taken off before the source is added and set on the
			// combined segment instead: the start here and the end after the target.
			string s_ws = (string)sourceOrig.StartingWS.Clone();
			string e_ws = (string)sourceOrig.EndingWS.Clone();
			sourceOrig.StartingWS = "";
			sourceOrig.EndingWS = "";
			bilingSegment.AddSegment( sourceOrig, false );
			bilingSegment.StartingWS = s_ws;

			int o = 0 ;
			string txt ;
			Segment source_segment ;
			// o keeps its value after this loop, so the target loop below starts with the tags
			// added after the source.
			for ( ; o < bilingSegment.Tags.Count; o++ )
			{
				if ( bilingSegment.Tags[ o ] is ITag )
				{
					ITag atag = bilingSegment.Tags[ o ] as ITag;
					for( int j = 0; j < atag.Attributes.Length; j++ )
					{
						// An attribute whose TextHolderSegment is -1 or less has no text row to
						// fill in.
						if ( atag.Attributes[ j ].TextHolderSegment > -1 )
						{
							if ( ( tagHandling & BilingualRTFTagHandling.ExportTranslatableAttributesInline ) > 0 )
							{
								txt = "";
								// TextHolderSegment is an offset from this row: with offset 2 on
								// row 5, the text comes from source[7], rebuilt with its part IDs
								// and the last part's pieces around it.
								source_segment = source[atag.Attributes[j].TextHolderSegment + segmentIndex];
								txt = source_segment.Text ;
								int si;
								for ( si = source_segment.SegmentParts.Length - 2 ; si >= 0 ; si-- )
								{
									txt = txt.Insert ( source_segment.SegmentParts[ si ].pos , source_segment.SegmentParts [ si ].PartID  ) ;
								}
								string part = source_segment.SegmentParts [ source_segment.SegmentParts.Length - 1 ].PartID ;
								txt += part.Substring ( part.IndexOf ( '|' ) + 1 ) ;
								part = part.Remove ( part.IndexOf ( '|' ) ) ;
								txt = part.Substring ( 2 ) + txt ;
							
								atag.Attributes[ j ].Value = txt ;
								// Resetting to -1 keeps the attribute from being resolved again.
								atag.Attributes[ j ].TextHolderSegment = -1;
							}
							else
							{
								// Without inline attributes the value only records the offset, so
								// offset 2 becomes "@2".
								atag.Attributes[ j ].Value = "@" + atag.Attributes[ j ].TextHolderSegment.ToString();
								atag.Attributes[ j ].TextHolderSegment = -1;
							}
						}
					}
				}
			}

			bilingSegment.Tags.Add( endBilSeg ) ;

			Segment targetOrig = t.Clone ( );
			if ( isSourceOrTargetSegmented )
			{
				int i = 0 ;
				string part ;
				for ( i = targetOrig.SegmentParts.Length - 2; i >= 0 ; i-- )
				{
					targetOrig.InsertString ( targetOrig.SegmentParts[ i ].pos , targetOrig.SegmentParts [ i ].PartID , false , false , false ) ;
				}

				part = targetOrig.SegmentParts [ targetOrig.SegmentParts.Length - 1 ].PartID ;
				targetOrig.EndingWS += part.Substring ( part.IndexOf ( '|' ) + 1 ) ;
				part = part.Remove ( part.IndexOf ( '|' ) ) ;
				targetOrig.StartingWS += part.Substring ( 2 ) ;
			}
			// The target's own whitespace does not reach the combined segment; its outer
			// whitespace comes from the source values saved earlier.
			targetOrig.StartingWS = "";
			targetOrig.EndingWS = "";
			bilingSegment.AddSegment ( targetOrig , false ) ;
			bilingSegment.EndingWS = e_ws;
			for ( ; o < bilingSegment.Tags.Count; o++ )
			{
				if ( bilingSegment.Tags[ o ] is ITag )
				{
					ITag atag = bilingSegment.Tags[ o ] as ITag;
					for( int j = 0; j < atag.Attributes.Length; j++ )
					{
						if ( atag.Attributes[ j ].TextHolderSegment > -1 )
						{
							if ( ( tagHandling & BilingualRTFTagHandling.ExportTranslatableAttributesInline) > 0)
							{
								txt = "";
								// The same offset rule as for the source, but read from the target
								// collection.
								Segment target_segment = target[atag.Attributes[j].TextHolderSegment + segmentIndex];
								txt = target_segment.Text ;
								int si;
								for ( si = target_segment.SegmentParts.Length - 2 ; si >= 0 ; si-- )
								{
									txt = txt.Insert ( target_segment.SegmentParts[ si ].pos , target_segment.SegmentParts [ si ].PartID  ) ;
								}
								string part = target_segment.SegmentParts [ target_segment.SegmentParts.Length - 1 ].PartID ;
								txt += part.Substring ( part.IndexOf ( '|' ) + 1 ) ;
								part = part.Remove ( part.IndexOf ( '|' ) ) ;
								txt = part.Substring ( 2 ) + txt ;
							
								atag.Attributes[ j ].Value = txt ;
								atag.Attributes[ j ].TextHolderSegment = -1;
							}
							else
							{
								atag.Attributes[ j ].Value = "@" + atag.Attributes[ j ].TextHolderSegment.ToString();
								atag.Attributes[ j ].TextHolderSegment = -1;
							}
						}
					}
				}
			}

			// Placed at the end of the combined text, after the source and the target.
			ITag endBilingSeg = new ITag( ITagType.End , bilingSegment.Text.Length ) ;
			endBilingSeg.Name = "BilingSegment";
			bilingSegment.AddTag ( endBilingSeg ) ;

			// Index 1 still holds the placeholder added after the start tag, which this removes.
			bilingSegment.Tags.RemoveAt ( 1 ) ;

			// Without the tw:it bit, each tw:it tag is parsed into the inline tag its first
			// attribute holds, at the same position.
			if ( ( tagHandling & BilingualRTFTagHandling.ExportTwItTags ) == 0 )
			{
				List < Tag > newTags = new List < Tag > ( ) ;
				bool replaced = false ;
				foreach( Tag t1 in bilingSegment.Tags )
				{
					if ( t1 is ITag && ( t1 as ITag ).Name == "tw:it" )
					{
						newTags.Add ( resolveInline ( ( t1 as ITag ).Attributes [ 0 ].Value , ( t1 as ITag ).Position ) ) ;
						replaced = isSourceOrTargetSegmented ;
					}
					else
						newTags.Add ( t1 ) ;
				}
				// The rebuilt list is used only for segmented rows; for an unsegmented row the
				// tw:it tags stay as they are.
				if ( replaced )
				{
					bilingSegment.Tags = new List < Tag > ( ) ;
					foreach ( Tag t2 in newTags )
						bilingSegment.AddTag ( t2 ) ;
				}
			}

			return bilingSegment ;
		}

		/// <summary>
		/// The inline tag that a tw:it tag's markup holds, at the tw:it tag's position: 071's tag parser reads the markup,
		/// and the tag keeps its type, name and attributes.
		/// </summary>
		internal static ITag resolveInline ( string markup , int position ) // internal: BilingRTFUpdateImporter reads its tw:it markup the same way
		{
			RentaZo.CoreStructures.InlineTag inlineTag = new RentaZo.CoreStructures.XliffITagParser ( ).ResolveInline ( markup ) ;
			// Open and Close keep their type; any other parsed type becomes OpenClose.
			ITag tag = new ITag ( inlineTag.TagType == RentaZo.CoreStructures.InlineTagTypes.Open ? ITagType.Open
				: inlineTag.TagType == RentaZo.CoreStructures.InlineTagTypes.Close ? ITagType.Close : ITagType.OpenClose , position ) ;
			tag.Name = inlineTag.Name ;
			// Copied attributes get TextHolderSegment -1, so they are never taken for row
			// references.
			tag.Attributes = inlineTag.Attributes.Select ( a => new Attr { Name = a.Name , Value = a.ValueString , TextHolderSegment = -1 } ).ToArray ( ) ;
			return tag ;
		}

		protected virtual bool projectIsMultiLingual()
		{
			// Multilingual means more than one target language, and only then is the language code
			// added to proposed file names.
			return projectDocument.TargetLangCodes.Count > 1;
		}

		protected virtual bool prepareTargetFilePaths()
		{
            base.appendProgressLine(RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationDocExporter.GettingFileNames"));
			// Bilingual modes take the paths from the options as they are and skip the folder
			// creation below.
			if ( IsExportModeBilingual )
			{
				targetFilePaths = bilingExportOption.TargetFilePaths;
				return false;
			}
			else
			{
				RentaZo.Common.Interfaces.IExportableDocumentInfo[] docInfos = items.ToArray();
				if(exportPathMode ==ExportPathMode.StoredPath)
				{
					bool dialogIsShowed = false;
					RelativeExportPathProblemForm rptProb = new RelativeExportPathProblemForm(docInfos, exportMode, System.String.Empty);
					// An unresolvable problem in either form stops the export before any dialog is
					// shown.
					if (rptProb.HasUnresolvableProblems) return true;
					FileAlreadyExistsForm fiaeProb = new FileAlreadyExistsForm(docInfos, exportMode, System.String.Empty);
					if (fiaeProb.HasUnresolvableProblems) return true;

					bool overwrite = false;
					if (rptProb.HasRelativePathProblems)
					{
						if (rptProb.ShowDialog() != DialogResult.OK)
							return true;

						// The form supplies the resolved records and their target paths.
						RentaZo.Common.Interfaces.IExportableDocumentInfo[] newDocInfos = rptProb.GetResultingDocInfos(out targetFilePaths ,overwrite);
						List < string > originalPaths = new List<string>();

						foreach(string targetPath in targetFilePaths)
						{
							originalPaths.Add(targetPath);
						}
						targetFilePaths = originalPaths.ToArray();

						List < string > modifiedPaths = new List<string>();
						// Each record's current ExportPath is saved and replaced with its resolved
						// target, so the already-exists check built below sees the new paths;
						// rewritePaths restores the saved values on every way out of this block.
						for(int i = 0; i < newDocInfos.Length; i++)
						{
							modifiedPaths.Add(newDocInfos[i].ExportPath);
							newDocInfos[i].ExportPath = targetFilePaths[i];
						}

						if (rptProb.HasUnresolvableProblems || fiaeProb.HasUnresolvableProblems)
						{
							rewritePaths ( newDocInfos , modifiedPaths ) ;
							return true;
						}

						fiaeProb = new FileAlreadyExistsForm(docInfos, exportMode, System.String.Empty);
						if (fiaeProb.HasAlreadyExistsProblems)
						{
							if (fiaeProb.ShowDialog() != DialogResult.OK)
							{
								rewritePaths ( newDocInfos , modifiedPaths ) ;
								return true ;
							}
							else
							{
								// Remembered so the same form is not shown a second time below.
								dialogIsShowed = true;
							}
						}

						rewritePaths ( newDocInfos , modifiedPaths ) ;
					}

					if (!dialogIsShowed && fiaeProb.HasAlreadyExistsProblems)
					{
						if (fiaeProb.ShowDialog() != DialogResult.OK)
						{
							return true;
						}
					}

					if (fiaeProb.OverwriteChecked) overwrite  = true;

					bool excludeErrors = true; 
					string [ ] existingFilePaths ;
					string [ ] relativeProbPaths ;
					// The final lists merge both forms: paths from the already-exists form first,
					// then relative-path ones not yet present.
					RentaZo.Common.Interfaces.IExportableDocumentInfo[] fileAlreadyExists = fiaeProb.GetResultingDocInfos(out existingFilePaths);
					RentaZo.Common.Interfaces.IExportableDocumentInfo[] relativeProb = rptProb.GetResultingDocInfos(out relativeProbPaths,excludeErrors);
          
					List < string > ProbPaths = new List<string>();
          
					foreach(string targetPath in existingFilePaths)
					{
						ProbPaths.Add(targetPath);
					}

					foreach(string targetPath in relativeProbPaths)
					{
						if(!ProbPaths.Contains(targetPath))
							ProbPaths.Add(targetPath);
					}

					targetFilePaths = ProbPaths.ToArray();

					// items is rebuilt in the same order as the merged paths, with duplicate
					// records left out.
					items = new List < DocumentInfo > ( ) ;
					foreach ( RentaZo.Common.Interfaces.IExportableDocumentInfo docInfo in fileAlreadyExists )
						items.Add ( ( DocumentInfo )docInfo ) ;
					foreach ( RentaZo.Common.Interfaces.IExportableDocumentInfo docInfo in relativeProb )
					{
						if ( !items.Contains ( ( DocumentInfo ) docInfo ) )
							items.Add ( ( DocumentInfo ) docInfo );
					}
				}
				else if ( exportPathMode == ExportPathMode.Dialog )
				{
					// One save dialog is reused for all items; cancelling any of them stops the
					// whole export, including the paths already chosen.
					targetFilePaths = new string [ items.Count ] ;
					SaveFileDialog saveFileDialog = new SaveFileDialog() ;
					string defTargetDir = RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath;
					for (int i = 0; i < items.Count; i++)
					{
						DocumentInfo docInfo = items[i];
						saveFileDialog.InitialDirectory = defTargetDir;
						string fileNameBase = null;
						if ( !docInfo.IsView )
						{
							// The proposed name is the source file name without its extension, or
							// the view's name; for "manual.docx" with target "de" in a
							// multilingual project, the proposed name is "manual-de.docx".
							fileNameBase = Path.GetFileNameWithoutExtension ( docInfo.SourceFilePath );
						}
						else
						{
							fileNameBase = docInfo.Name;
						}
						string ext = null;
						if ( exportMode == ExportModeEnum.TXT )
						{
							ext = ".txt";
						}
						else
						{
							// Outside TXT mode the extension comes from the record's ExportPath,
							// and ".pdf" is turned into ".txt".
							ext = Path.GetExtension ( docInfo.ExportPath );
							if ( ext.ToLower( System.Globalization.CultureInfo.InvariantCulture) .Equals ( ".pdf" ) )
								ext = ".txt";
						}

						if (projectIsMultiLingual())
						{
							if (docInfo.TargetLangCode != null)
							{
								saveFileDialog.FileName = fileNameBase + "-" + docInfo.TargetLangCode + ext;
							}
							else
							{
								saveFileDialog.FileName = fileNameBase + ext;
							}
						}
						else
						{
							saveFileDialog.FileName = fileNameBase + ext;
						}
						saveFileDialog.DefaultExt = ext;
						saveFileDialog.Filter = "*" + ext + "|*" + ext ;
						saveFileDialog.RestoreDirectory=true;
						if (saveFileDialog.ShowDialog() == DialogResult.OK)
						{
							targetFilePaths[i] = saveFileDialog.FileName;
							// Each accepted folder becomes the stored document folder and the
							// value finalizeOperationInMainThread writes back.
							RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName ( saveFileDialog.FileName ) ;
							tempUserAppDataDocPath = RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath;
						}
						else
						{
							return true;
						}
					}
				}
				
				for (int  i = 0; i < items.Count; i++)
				{
					if (exportMode == ExportModeEnum.TXT)
					{
						// TXT targets always end in ".txt", whatever path was chosen or stored.
						targetFilePaths[i] = Path.ChangeExtension(targetFilePaths[i], ".txt");
					}
					string exportDir=Path.GetDirectoryName(targetFilePaths[i]);
					DirectoryInfo exportDirInfo = new DirectoryInfo(exportDir);
					// A missing target folder is created; on failure, a non-interactive run
					// rethrows, and an interactive one shows a message and stops.
					if(!exportDirInfo.Exists)
					{
						try
						{	
							exportDirInfo.Create ( ) ;
						}
						catch
						{	
							if ( RentaZo.Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
								throw;

							MessageBox.Show(ownerForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.Exporting.ExportPathCanNotBeCreated") + exportDirInfo.FullName, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.Exporting.ExportPathCanNotBeCreatedHeader") , MessageBoxButtons.OK,  MessageBoxIcon.Error);		
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Writes originalPaths[i] back to record i; the array must hold at least as many records
		/// as the list has paths.
		/// </summary>
		private static void rewritePaths(RentaZo.Common.Interfaces.IExportableDocumentInfo [ ] docInfos_rel , List < string > originalPaths )
		{
			for(int i = 0; i < originalPaths.Count; i++)
			{
				docInfos_rel[i].ExportPath = originalPaths[i];
			}
		}
	
		/// <summary>
		/// Gets bilingual targets interactively; returns true when the user cancels or a problem
		/// stays unresolved.
		/// </summary>
		protected virtual bool prepareTargetFilePathsForBilinguals(ExportModeEnum exportMode)
		{
			string extForBiling = GetExtensionForBilingual ( ) ;
			// One target file when there is a single record, or when XLIFF may hold several
			// documents; items[0] supplies the proposed name.
			if ( items.Count == 1 || ( bilingExportOption != null && bilingExportOption.BilingualXLIFFIncludeMultipleDocs && bilingExportOption.ExportMode == ExportModeEnum.XLIFF ) )
			{
				targetFilePaths = new string [ 1 ];
				DocumentInfo doc = items [ 0 ];
				string defTargetDir = RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath;
				string targetFileName = "";
                if (!doc.IsView)
                {
                    if (projectIsMultiLingual() && doc.TargetLangCode != null)
                    {
                        // For "guide.docx" with target "fr" in a multilingual project and
                        // compressed XLIFF, the proposed name becomes "guide-fr.docx.xlz".
                        targetFileName =
                            Path.GetFileNameWithoutExtension(doc.SourceFilePath) + 
                            "-" + doc.TargetLangCode + Path.GetExtension(doc.SourceFilePath);
                    }
                    else
                    {
                        targetFileName = Path.GetFileName(doc.SourceFilePath);
                    }
                }
                else if (doc.IsView)
                {
                    targetFileName = doc.Name;
                }
                targetFileName = targetFileName + "." + extForBiling;

				string targetPath = getFileNameFromUser (defTargetDir, targetFileName );
				if (targetPath == null)
					return true;
				targetFilePaths[0] = targetPath;

				RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(targetPath);
			}
			else if (items.Count > 1)
			{	
				// Several records: a folder is chosen once, and both problem forms check the
				// records against that folder.
				FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
				folderBrowserDialog.SelectedPath = RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath;
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{	
					RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath = folderBrowserDialog.SelectedPath;
						
					FileAlreadyExistsForm fileAlreadyEF =new FileAlreadyExistsForm( (RentaZo.Common.Interfaces.IExportableDocumentInfo[]) items.ToArray(),exportMode,  folderBrowserDialog.SelectedPath);
					RelativeExportPathProblemForm relativeProb = new RelativeExportPathProblemForm((RentaZo.Common.Interfaces.IExportableDocumentInfo[]) items.ToArray(), exportMode, folderBrowserDialog.SelectedPath);

					bool overwrite = false;
					if (fileAlreadyEF.HasAlreadyExistsProblems && !relativeProb.HasRelativePathProblems)
					{
						if (fileAlreadyEF.ShowDialog() != DialogResult.OK)
							return true;
						if (fileAlreadyEF.HasUnresolvableProblems) 
							return true;
					}
					if (relativeProb.HasRelativePathProblems && !fileAlreadyEF.HasAlreadyExistsProblems)
					{
						if ( relativeProb.ShowDialog()!= DialogResult.OK )
							return true;
						if ( relativeProb.HasUnresolvableProblems ) 
							return true;
					}
					// With both kinds of problems, the already-exists form is shown before the
					// relative-path form, and cancelling either one stops.
					if (fileAlreadyEF.HasAlreadyExistsProblems && relativeProb.HasRelativePathProblems)
					{
						if (fileAlreadyEF.ShowDialog() != DialogResult.OK)
							return true;
						if (relativeProb.ShowDialog()!=DialogResult.OK)
							return true;
						if (relativeProb.HasUnresolvableProblems || fileAlreadyEF.HasUnresolvableProblems)
							return true;
					}

					if (fileAlreadyEF.OverwriteChecked)
					{ 
						overwrite = true;
					}
					string [ ] excludeFileNames;
					RentaZo.Common.Interfaces.IExportableDocumentInfo[] fileAlreadyExists =	fileAlreadyEF.GetResultingDocInfos(out excludeFileNames);
					RentaZo.Common.Interfaces.IExportableDocumentInfo[] relativeProbDocs  = relativeProb.GetResultingDocInfos ( out targetFilePaths, overwrite );
            
					List < string > probPaths = new List<string>();
            
					// Paths from the already-exists form come first, then those from the
					// relative-path form, and items is rebuilt in the same order; unlike the
					// stored-path case, duplicates are not removed.
					foreach(string targetPath in excludeFileNames)
					{
						probPaths.Add(targetPath);
					}
            
					foreach(string targetPath in targetFilePaths)
					{
						probPaths.Add(targetPath);
					}
            
					targetFilePaths = probPaths.ToArray();
					items = new List < DocumentInfo > ( ) ;
					foreach ( RentaZo.Common.Interfaces.IExportableDocumentInfo exportableDocInfo in fileAlreadyExists )
						items.Add ( ( DocumentInfo ) exportableDocInfo ) ;
					foreach ( RentaZo.Common.Interfaces.IExportableDocumentInfo exportableDocInfo in relativeProbDocs )
						items.Add ( ( DocumentInfo ) exportableDocInfo ) ;
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		protected virtual void getSupportedExportFormats(out ExportModeEnum[] exportModes, out String errorMessageIfNotSuported)
		{
			// By default every value of the mode enum is supported, so the check before export
			// never fails unless an override narrows the list.
			exportModes = ( ExportModeEnum[] ) this.exportMode.GetType ( ).GetEnumValues ( ) ;
			errorMessageIfNotSuported = String.Empty;
		}

		protected bool IsExportModeBilingual
		{
			get
			{
				// The same four modes take bilingual captions in the constructor and skip the
				// folder restore in finalizeOperationInMainThread.
				return exportMode == ExportModeEnum.RentaZoBilingual ||
					exportMode == ExportModeEnum.BilingualRTF ||
					exportMode == ExportModeEnum.XLIFF ||
					exportMode == ExportModeEnum.TwoColumnRTF;
			}
		}

		protected string GetExtensionForBilingual()
		{
			return GetExtensionForBilingual( bilingExportOption );
		}

		/// <summary>
		/// Returns the extension without a dot; XLIFF gives "xlz" when saved compressed and "xlf"
		/// otherwise, and modes not listed give an empty string.
		/// </summary>
		public static string GetExtensionForBilingual ( BiLingualExportOption bilingExportOption )
		{
			switch ( bilingExportOption.ExportMode )
			{
				case ExportModeEnum.BilingualRTF:
					return "doc" ;
				case ExportModeEnum.RentaZoBilingual:
					return "mbd" ;
				case ExportModeEnum.XLIFF:
					if ( bilingExportOption != null && bilingExportOption.BilingualXLIFFSaveAsCompressed )
						return "xlz" ;
					return "xlf" ;
				case ExportModeEnum.TwoColumnRTF:
					return "rtf" ;
				default:
					return "";
			}
		}
	}
}
