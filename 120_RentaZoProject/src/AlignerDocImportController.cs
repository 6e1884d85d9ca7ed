/*
 * Opens an existing alignment document, or builds a new one from a source file and a target file,
 * as a processing run over a list of one or two file names. Execute checks which of the two modes
 * the arguments select and builds the controller, whose constructor stores the arguments, fills
 * items and calls run. Execute then reports success by reading successFileCount. In Import mode,
 * prepareOperationInMainThread creates the new document before any file is processed, and
 * processFile converts item 0 into its Source and item 1 into its Target.
 * finalizeOperationInMainThread then saves the document, registers it in the project and finishes
 * the alignment. The newDocument, convertController and progress-form fields carry state between
 * these steps.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using RentaZo.Common;
using RentaZo.ActivatorGUI;
using RentaZo.DocConverterFramework.Sdk;
using AlignmentDocument = RentaZo.ReferenceDocuments.GUI.AlignmentDocument;

namespace RentaZo.Project
{
	internal class AlignerDocImportController : MultiFileAsyncProcessingBase<string>
	{
		#region -- class ImportModeEnum ---

		public enum ImportModeEnum
		{
			Normal, ImportAs
		}

		#endregion -- class ImportModeEnum ---


		#region --- class OpenOrImportEnum ---

		public enum OpenOrImportEnum
		{
			Open,	// Open an existing aligner document
			Import	// Import a bilingual doc and convert it's source and target documents to an aligner document
		}

		#endregion --- class OpenOrImportEnum ---
		#region -- AlignerDocImportController factory method ---

		/// <summary>
		/// Exactly two argument shapes are accepted. A non-null alignmentDocName with both file
		/// names null opens that document. A null alignmentDocName with both file names set imports
		/// them. Any other shape throws.
		/// </summary>
		public static bool Execute(
			Form ownerForm,
			ImportModeEnum importMode,
			ProjectDocument projectDocument,
			LanguagePair languagePair,
			string alignmentDocName,
			string fileName1, IDocumentConverter docConverter1,
			string fileName2, IDocumentConverter docConverter2)
		{

			if (alignmentDocName == null)
			{
				if (fileName1 == null || fileName2 == null)
				{
					throw new ArgumentNullException("fileName1 and fileName2 can not be null if alignmentDocName is null");
				}

			}

			if (alignmentDocName != null)
			{
				if (fileName1 != null || fileName2 != null)
				{
					throw new ArgumentNullException("fileName1 and fileName2 has to be null if alignmentDocName is not null");
				}
			}

			AlignerDocImportController ctrl = new AlignerDocImportController(ownerForm, importMode, projectDocument, languagePair, alignmentDocName, fileName1, docConverter1, fileName2, docConverter2);

			// The expected count equals the number of items the constructor builds: one for Open
			// and two for Import. So an import where only the source converted, with a
			// successFileCount of 1, returns false.
			return (alignmentDocName != null && ctrl.successFileCount == 1) || (alignmentDocName == null && ctrl.successFileCount == 2);
			
		}

		#endregion -- AlignerDocImportController factory method ---




		#region -- Con-/Destructor ---

		private AlignerDocImportController(
			Form ownerForm,
			ImportModeEnum importMode,
			ProjectDocument projectDocument,
			LanguagePair languagePair,
			string alignmentDocName,
			string fileName1, IDocumentConverter docConverter1,
			string fileName2, IDocumentConverter docConverter2)
			: base(ownerForm)
		{
			if (languagePair == null)
			{
				throw new ArgumentNullException("languagePair");
			}

			stopOnNoncriticalError = true; // stop on a corrupt doc
			isLastOperation = false; // not the last operation


			this.importMode = importMode;
			this.projectDocument = projectDocument;

			
			this.alignmentDocName = alignmentDocName;


			this.fileName1 = fileName1;
			this.docConverter1 = docConverter1;
			
			this.fileName2 = fileName2;
			this.docConverter2 = docConverter2;
			
			this.currentLanguagePair = languagePair;

			// The caption resource key depends only on importMode.
			progressCaption = RentaZoResourceManager.Instance.GetString
				((importMode == ImportModeEnum.Normal)
					? "Project.ImportingDoc"
					: "Project.ImportingDocAs");

			// The order of items matters: index 0 is fileName1, imported as the source, and index
			// 1 is fileName2, imported as the target.
			if (alignmentDocName != null)
			{
				openOrImport = OpenOrImportEnum.Open;
				items = new List<string>(new string[] { alignmentDocName });
			}
			else
			{
				openOrImport = OpenOrImportEnum.Import;
				items = new List<string>(new string[] { fileName1, fileName2 });
			}

			// The run starts from inside the constructor, which is why Execute can read
			// successFileCount right after construction.
			run();
		}

		#endregion -- Con-/Destructor ---



		#region --- Attributes ---

		private ImportModeEnum importMode;
		private ProjectDocument projectDocument;
		/// <summary>
		/// Holds the importer for the file currently being converted. A new importer is created for
		/// each file, and handleCancel forwards cancellation to it.
		/// </summary>
		private RentaZo.ReferenceDocuments.Alignment.AlignerUnitImporter convertController;
		private string alignmentDocName;

		private string fileName1;
		private IDocumentConverter docConverter1;
		private string fileName2;
		private IDocumentConverter docConverter2;

		/// <summary>
		/// In Import mode this is created by prepareOperationInMainThread; in Open mode it is
		/// assigned by OnOpenDocument in addTranslationDocumentCore.
		/// </summary>
		private AlignmentDocument newDocument;
		private OpenOrImportEnum openOrImport;
		/// <summary>
		/// Captured in the background finalize step so the main-thread finalize can pass it to
		/// ImportFinished.
		/// </summary>
		private ProgressForm progressFormForAligning;
		private LanguagePair currentLanguagePair;

		#endregion --- Attributes ---




		/// <summary>
		/// In Open mode this only opens the named document. In Import mode it converts one file
		/// into the new document's Source or Target, and it raises noncritical errors for formats
		/// the aligner refuses.
		/// </summary>
		private void addTranslationDocumentCore(int fileIndex, string fileName)
		{
			appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("Aligner.ImportingFile"), fileName));
			appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Preparing"));

			if (openOrImport == OpenOrImportEnum.Open)
			{
				this.newDocument = (AlignmentDocument)RentaZoApp.Instance.WindowManager.OnOpenDocument(fileName);
			}
			else
			{
				// Only indexes 0 and 1 exist in Import mode, matching the two items.
				if (fileIndex > 1)
				{
					throw new InvalidOperationException("AlignerDocImportController: addTranslationDocumentCore: fileIndex > 1");
				}

				IDocumentConverter docConverter = (fileIndex == 0) ? this.docConverter1 : this.docConverter2;
				// The target is given a distinct document name; for a new document named "a-b",
				// the source uses "a-b" and the target uses "a-b2".
				string document = newDocument.Name;
				if (fileIndex == 1)
				{
					document += "2"; // for the target doc (it would create the same doc, otherwise)
				}
				// The importer uses the segmentation handler of the document's translation
				// environment. That environment is the one prepared in
				// prepareOperationInMainThreadWithProgressFormShown.
				this.convertController = new RentaZo.ReferenceDocuments.Alignment.AlignerUnitImporter(
					fileName,
					newDocument.WorkingDirectory,
					document,
					currentLanguagePair,
					newDocument.TranslationEnv.SegmentationHandler,
					false,
					this,
					docConverter,
					null,
					null,
					false
				);

				if (convertController.NotSupportedFile)
				{
					AsyncProcessingBase.ProcessingNoncriticalException.ThrowWithResID("DocConverterFramework.ConvertController.ConverterNotFound.Caption");
				}

				// The extension is compared in upper case with the invariant culture, so
				// "file.ttx" yields ".TTX" and is rejected.
				if (Path.GetExtension(fileName).ToUpper(CultureInfo.InvariantCulture) == ".TTX")
				{
					AsyncProcessingBase.ProcessingNoncriticalException.ThrowWithResID("Alignment.TTXNotSupported");
				}
				else if (fileIndex == 0)
				{
					// A false result from ImportDocument is treated as a user cancellation, not as
					// an error. The boolean argument is true for the source and false for the
					// target.
					if (!convertController.ImportDocument(fileName, newDocument.Source, true))
					{
						throw new AsyncProcessingBase.ProcessingCancelledException();
					}
				}
				else
				{
					if (!convertController.ImportDocument(fileName, newDocument.Target, false))
					{
						throw new AsyncProcessingBase.ProcessingCancelledException();
					}
				}
			}


			// These converter checks run after the import and compare the converter's ToString
			// text. In Open mode convertController is never assigned, so they are skipped.
			if (convertController != null && convertController.DocumentConverter.ToString() == "Bilingual DOC/RTF Filter")
			{
				AsyncProcessingBase.ProcessingNoncriticalException.ThrowWithResID("Alignment.BilingRTFNotSupported");
			}

			if (convertController != null && convertController.DocumentConverter.ToString() == "XLIFF Filter")
			{
				AsyncProcessingBase.ProcessingNoncriticalException.ThrowWithResID("Alignment.XLIFFNotSupported");
			}
		}

		/// <summary>
		/// The project is autosaved first. In Import mode the new document is named from both file
		/// base names joined by a hyphen: "src.docx" and "tgt.docx" give "src-tgt", which the
		/// project then makes unique.
		/// </summary>
		protected override bool prepareOperationInMainThread()
		{
			projectDocument.AutoSave();

			if (openOrImport == OpenOrImportEnum.Import)
			{
				string name = Path.GetFileNameWithoutExtension(fileName1) + "-" + Path.GetFileNameWithoutExtension(fileName2);
				this.newDocument = (AlignmentDocument)RentaZoApp.Instance.WindowManager.OnNewDocument(AlignmentDocInfo.DocumentType, projectDocument.UniqueAlignmentDocumentName(name));
				if (this.newDocument == null)
				{
					AsyncProcessingBase.ProcessingNoncriticalException.ThrowWithResID("Aligner.DocCouldNotBeCreated");
				}
				// The environment is looked up by the target language code. The working directory
				// is the folder of the document's path inside the project directory.
				this.newDocument.TranslationEnv = projectDocument.TranslationEnvironments[currentLanguagePair.Target.LangCode];
				this.newDocument.WorkingDirectory = Path.GetDirectoryName(DocTypeManager.GetDocumentPath(this.newDocument as Document, projectDocument.ProjectDirectory));

				this.newDocument.OriginalSourceDocPath = fileName1;
				this.newDocument.OriginalTargetDocPath = fileName2;
			}


			return false;
		}

		protected override void finalizeOperationInBackgroundThread()
		{
			progressFormForAligning = progressForm;
			// Releases the segmentation handler loaded in
			// prepareOperationInMainThreadWithProgressFormShown, once all files have been
			// processed.
			projectDocument.TranslationEnvironments[currentLanguagePair.Target.LangCode].DisposeSegmentationHandler();
		}

		protected override void finalizeOperationInMainThread()
		{
			// Only a completed, error-free import registers and finishes the new document; an
			// opened document is left as it is.
			if (!cancelled && !hasError && openOrImport == OpenOrImportEnum.Import && newDocument != null)
			{
				string docPath = DocTypeManager.GetDocumentPath(this.newDocument as Document, projectDocument.ProjectDirectory);
				newDocument.OnCleanup(Path.GetDirectoryName(docPath));
				RentaZoApp.Instance.WindowManager.OnSaveDocument(this.newDocument as Document, projectDocument.ProjectDirectory);

				AlignmentDocInfo docInfo = AlignmentDocInfo.CreateNew(Guid.NewGuid());
				// The second argument is the length of the first file's base name. For "src.docx"
				// it is 3, the length of the "src" part of "src-tgt".
				docInfo.SetName(newDocument.Name, Path.GetFileNameWithoutExtension(fileName1).Length);
				docInfo.documentLanguagePair = currentLanguagePair;

				projectDocument.AlignmentInfos.Add(docInfo);

				projectDocument.AutoSave();

				int warningCount;
				this.newDocument.ImportFinished(this.progressFormForAligning, true, false, RentaZo.ReferenceDocuments.Alignment.AlignmentOptions.Load(), out warningCount);

				// The document is saved a second time so that what ImportFinished produced is
				// written to disk.
				RentaZoApp.Instance.WindowManager.OnSaveDocument(this.newDocument as Document, projectDocument.ProjectDirectory);
			}
		}

		/// <summary>
		/// The result is inverted, so this returns true when preparing the segmentation handler
		/// returns false.
		/// </summary>
		protected override bool prepareOperationInMainThreadWithProgressFormShown()
		{
			// Loading segmentation handler here optimizes progress display
			return !projectDocument.TranslationEnvironments[currentLanguagePair.Target.LangCode].PrepareSegmentationHandlerForSourceAndTarget(projectDocument.SegmentationRuleResources);
		}

		protected override void processFile(int fileIndex, string fileName)
		{
			addTranslationDocumentCore(fileIndex, fileName);
		}

		protected override string summaryTemplate
		{
			get { return RentaZoResourceManager.Instance.GetString("Aligner.SummaryTemplate"); }
		}

		protected override string footerTemplate
		{
			get { return RentaZoResourceManager.Instance.GetString("Project.ImportedFiles"); }
		}

		protected override void handleCancel()
		{
			// After base cancellation, the current importer, if any, is also cancelled so that a
			// conversion in progress can stop.
			base.handleCancel();

			if (convertController != null)
			{
				convertController.HandleCancel();
			}
		}
	}
}
