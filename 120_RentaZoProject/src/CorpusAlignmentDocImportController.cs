/*
 * Imports pairs of source and target files into a corpus as alignment documents, or opens one
 * existing alignment document, as a multi-file asynchronous job with a progress form. Execute
 * checks the arguments and builds the controller, whose constructor lays the work out as an item
 * list and starts the base run. In import mode the items alternate source, target, source, target.
 * An even item creates a fresh AlignmentDocument and imports the source into it, and the odd item
 * after it imports the target, finishes the alignment and hands it to the corpus document adder.
 * newDocument carries state from one item to the next, so each pair must be processed in order;
 * docAdder is created in prepareOperationInMainThread and completed in
 * finalizeOperationInMainThread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GenuineChannels.DotNetRemotingLayer;
using GenuineChannels.TransferSpecification;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using static RentaZo.Common.AsyncProcessingBase;
using RentaZo.Common.Data;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Utils;
using IOHelper = Bridarix.Utils.IOHelper;
using TempPathHelper = Bridarix.Utils.TempPathHelper;
using RentaZo.DocConverterFramework;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Alignment;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.DocConverterFramework.Sdk;
using ProjectSettingInfos = RentaZo.Controls.ProjectSettingInfos;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Project
{
    internal class CorpusAlignmentDocImportController : MultiFileAsyncProcessingBase<string>
    {
        /// <summary>
        /// Open means items holds one existing alignment document name; Import means items holds
        /// interleaved source and target file paths.
        /// </summary>
        public enum OpenOrImportEnum
        {
            Open,
            Import
        }
        /// <summary>
        /// Only used to pick the progress caption resource in the constructor.
        /// </summary>
        private RefDocImportModeEnum importMode;
        private CorpusInfo myCorpus;


        /// <summary>
        /// Non-null only while addTranslationDocumentCore is importing one file, so handleCancel
        /// can forward a cancel to it; the finally block there clears it again.
        /// </summary>
        RentaZo.ReferenceDocuments.Alignment.AlignerUnitImporter convertController;

        private string alignmentDocName;
        private string[] fileNames1;
        private IDocumentConverter[] docConverters1;
        private string[] fileNames2;
        private IDocumentConverter[] docConverters2;

        /// <summary>
        /// The alignment being built for the current pair. CreateNewRefDoc creates it on the even
        /// item, the source goes in, then the target on the odd item, and it is set to null once
        /// added to the corpus. In Open mode it holds the opened document.
        /// </summary>
        private AlignmentDocument newDocument;

        private OpenOrImportEnum openOrImport;
        private LanguagePair currentLanguagePair;
        private List<string> keyWords;
        private bool structuralAlignment;
        private AlignmentOptions alignmentOptions;
        protected ProjectSettingInfos activeProjectSettings;

        // stuff needed for updating the corpus
        private IDocumentAdder docAdder;


        /// <summary>
        /// Exactly one of two modes must be requested. A non-null alignmentDocName with both file
        /// arrays null opens that document. A null name needs two equally long file arrays, whose
        /// entries at the same index form a pair; the converter arrays are indexed the same way.
        /// Returns true only if every item succeeded: one item for Open, two per pair for Import,
        /// so three pairs need successFileCount 6.
        /// </summary>
        public static bool Execute(
            Form ownerForm,
            RefDocImportModeEnum importMode,
            CorpusInfo corpus,
            LanguagePair languagePair,
            string alignmentDocName,
            string[] fileNames1,
            IDocumentConverter[] docConverters1,
            string[] fileNames2,
            IDocumentConverter[] docConverters2,
            List<string> keyWords,
            bool structuralAlignment,
            AlignmentOptions alignOptions,
            ProjectSettingInfos activeProjectInfos)
        {
            if (alignmentDocName == null)
            {
                if (fileNames1 == null || fileNames2 == null)
                {
                    throw new ArgumentNullException("fileNames1 and fileNames2 can not be null if alignmentDocName is null");
                }
            }
            else
            {
                if (fileNames1 != null || fileNames2 != null)
                {
                    throw new ArgumentNullException("fileNames1 and fileNames2 has to be null if alignmentDocName is not null");
                }
            }

            if (fileNames1 != null && fileNames2 != null && fileNames1.Length != fileNames2.Length)
            {
                throw new Exception("length of fileNames1 and fileNames2 are different");
            }

            // The constructor itself runs the whole job, so all items have been processed by the
            // time the next line runs.
            CorpusAlignmentDocImportController controller =
                new CorpusAlignmentDocImportController(
                    ownerForm,
                    importMode,
                    corpus,
                    languagePair,
                    alignmentDocName,
                    fileNames1,
                    docConverters1,
                    fileNames2,
                    docConverters2,
                    keyWords,
                    structuralAlignment,
                    alignOptions,
                    activeProjectInfos);
            controller.waitForClosingProgressForm();

            return
                (alignmentDocName != null && controller.successFileCount == 1) ||
                (alignmentDocName == null && controller.successFileCount == 2 * fileNames1.Length);
        }

        private CorpusAlignmentDocImportController(
            Form ownerForm,
            RefDocImportModeEnum importMode,
            CorpusInfo corpus,
            LanguagePair languagePair,
            string alignmentDocName,
            string[] fileNames1,
            IDocumentConverter[] docConverters1,
            string[] fileNames2,
            IDocumentConverter[] docConverters2,
            List<string> keyWords,
            bool strAlignment,
            AlignmentOptions alignOptions,
            ProjectSettingInfos activeProjectInfos) : base(ownerForm)
        {
            if (languagePair == null)
            {
                throw new ArgumentNullException("languagePair");
            }

            // The unsupported-format rejections in addTranslationDocumentCore are
            // ProcessingNoncriticalExceptions, so this flag decides how they affect the rest of
            // the run.
            stopOnNoncriticalError = true;
            this.isLastOperation = false;

            this.importMode = importMode;
            this.myCorpus = corpus;
            this.alignmentDocName = alignmentDocName;
            this.fileNames1 = fileNames1;
            this.docConverters1 = docConverters1;
            this.fileNames2 = fileNames2;
            this.docConverters2 = docConverters2;

            this.currentLanguagePair = languagePair;
            this.keyWords = keyWords;
            this.structuralAlignment = strAlignment;
            this.activeProjectSettings = activeProjectInfos;
            this.alignmentOptions = alignOptions;

            this.progressCaption = RentaZoResourceManager.Instance.GetString(
                importMode == RefDocImportModeEnum.Normal ? "Project.ImportingDoc" : "Project.ImportingDocAs");

            // Items are interleaved so that the pair at array index i sits at items 2i and 2i+1;
            // for example, sources [a, b] and targets [a2, b2] give [a, a2, b, b2].
            if (alignmentDocName != null)
            {
                this.openOrImport = OpenOrImportEnum.Open;
                this.items = new List<string>(new string[] { alignmentDocName });
            }
            else
            {
                this.openOrImport = OpenOrImportEnum.Import;
                List<string> fileNames = new List<string>();
                for (int i = 0; i < fileNames1.Length; i++)
                {
                    fileNames.Add(fileNames1[i]);
                    fileNames.Add(fileNames2[i]);
                }
                this.items = fileNames;
            }

            base.run();
            corpus = CorpusFunctions.GetUptoDateCorpusInfo(corpus);
            // The progress form is closed here in two cases: auto-close is set, or the run ended
            // without cancel, error or warnings and the form itself asks to close on finish.
            // Otherwise it stays open with its log.
            if (this.autoProgressFormCloseOnFinish ||
                (!this.cancelled &&
                !this.hasError &&
                this.progressForm.CloseOnFinish &&
                this.warningCount == 0))
            {
                ((Form)this.progressForm).Close();
                this.progressForm = null;
            }
        }

        /// <summary>
        /// Imports one item into newDocument. fileIndex / 2 picks the pair and its converter, and
        /// fileIndex % 2 picks the side. For item 3, pair 1 uses docConverters2[1] and writes under
        /// the document name plus "2", which gives the target a name distinct from the source.
        /// </summary>
        private void addTranslationDocumentCore(int fileIndex, string fileName)
        {
            int index = fileIndex / 2;
            int type = fileIndex % 2;
            appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("Aligner.ImportingFile"), System.IO.Path.GetFileName(fileName)));
            appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Preparing"));

            // Open mode only loads the document through the window manager; none of the import
            // steps below apply to it.
            if (openOrImport == OpenOrImportEnum.Open)
            {
                newDocument = (AlignmentDocument)RentaZoApp.Instance.WindowManager.OnOpenDocument(fileName);
                return;
            }

            if (type > 1)
            {
                throw new InvalidOperationException("CorpusAlignmentDocImportController: addTranslationDocumentCore: fileIndex > 1");
            }

            IDocumentConverter docConverter = type == 0 ? this.docConverters1[index] : this.docConverters2[index];

            string targetName = newDocument.Name;
            if (type == 1) targetName = targetName + "2";

            this.convertController = new RentaZo.ReferenceDocuments.Alignment.AlignerUnitImporter(
                fileName,
                newDocument.WorkingDirectory,
                targetName,
                this.currentLanguagePair,
                newDocument.TranslationEnv.SegmentationHandler,
                false,
                this,
                docConverter,
                null,
                null,
                false,
                true);

            try
            {
            // Formats the aligner cannot take are rejected before any import: a missing converter,
            // the .TTX extension in any letter case, and the bilingual DOC/RTF and XLIFF
            // converters, which are recognised by their ToString names.
            if (this.convertController.NotSupportedFile)
            {
                ProcessingNoncriticalException.ThrowWithResID("DocConverterFramework.ConvertController.ConverterNotFound.Caption");
            }

            if (Path.GetExtension(fileName).ToUpper(CultureInfo.InvariantCulture) == ".TTX")
            {
                ProcessingNoncriticalException.ThrowWithResID("Alignment.TTXNotSupported");
            }

            if (this.convertController.DocumentConverter.ToString() == "Bilingual DOC/RTF Filter")
            {
                ProcessingNoncriticalException.ThrowWithResID("Alignment.BilingRTFNotSupported");
            }

            if (this.convertController.DocumentConverter.ToString() == "XLIFF Filter")
            {
                ProcessingNoncriticalException.ThrowWithResID("Alignment.XLIFFNotSupported");
            }

            // The source side goes into newDocument.Source and the target into newDocument.Target,
            // with the third argument true only for the source. A false result is reported as a
            // cancellation, not as an error.
            if (type == 0)
            {
                if (!convertController.ImportDocument(fileName, newDocument.Source, true))
                {
                    throw new ProcessingCancelledException();
                }
            }
            else
            {
                if (!convertController.ImportDocument(fileName, newDocument.Target, false))
                {
                    throw new ProcessingCancelledException();
                }
            }

            }
            finally
            {
                // Releases the converter whether the import succeeded or not.
                docConverter = null;
                if (this.convertController != null)
                {
                    this.convertController.ClearAndReleaseDocConverter();
                    this.convertController = null;
                }
            }
        }

        /// <summary>
        /// Returns a newly made unique "corp" subfolder under the temporary path, creating it if it
        /// does not exist yet; processFile deletes it recursively once the pair is finished.
        /// </summary>
        private static string getWorkingDirectory(RefDocInfo rdi)
        {
            string workingdir = TempPathHelper.GetTempPathC();

            workingdir = IOHelper.GetUniqueSubfolder(workingdir, "corp");

            if (!Directory.Exists(workingdir))
            {
                Directory.CreateDirectory(workingdir);
            }
            return workingdir;
        }

        /// <summary>
        /// The document adder is only needed for Import; returning true lets the run go on (the base
        /// stops it on false).
        /// </summary>
        protected override bool prepareOperationInMainThread()
        {
            if (this.openOrImport == OpenOrImportEnum.Import)
            {
                docAdder = CorpusFunctions.GetCorpus(myCorpus).GetDocumentAdder();
            }
            return true;
        }

        /// <summary>
        /// Builds the corpus entry and the in-memory AlignmentDocument for pair j, and stores the
        /// document in newDocument. The name joins both file names without their extensions, so
        /// a.docx and a_de.docx give "a-a_de". Each call gets a new GUID, so importing the same
        /// pair twice yields two separate entries.
        /// </summary>
        private RefDocInfo CreateNewRefDoc(int j)
        {
            RefDocInfo newRefDoc = new RefDocInfo();

            newRefDoc.Name = Path.GetFileNameWithoutExtension(fileNames1[j]) + "-" + Path.GetFileNameWithoutExtension(fileNames2[j]);

            newRefDoc.ID = Guid.NewGuid();
            newRefDoc.DocType = RefDocType.Alignment;
            newRefDoc.MyCorpusInfo = this.myCorpus;
            newRefDoc.SourceLangCode = this.currentLanguagePair.Source.LangCode;
            newRefDoc.TargetLangCode = this.currentLanguagePair.Target.LangCode;
            newRefDoc.KeyWords = this.keyWords;
            newRefDoc.OriginalExtension = ".Alignment";
            newRefDoc.StructuralAlignment = this.structuralAlignment;

            this.newDocument = new AlignmentDocument(newRefDoc);

            TranslationEnvironment.TranslationEnvironment computedTranslationEnvironment = new TranslationEnvironment.TranslationEnvironment(currentLanguagePair, false);
            ProjectResourceRegistry segmentationRules = null;
            // The current project's segmentation rules are used only when project settings were
            // passed in and no online project is open. In every other case, or when there is no
            // current project, the application or default SegRules resources for both languages
            // are loaded.
            if (this.activeProjectSettings != null && ManageOnlineProjectManager.Instance.OpenedOnlineProject == null)
            {
                var project = RentaZoApp.Instance.CurrentProject;
                if (project != null)
                    segmentationRules = project.SegmentationRuleResources;
            }
            if (segmentationRules == null)
                segmentationRules = ProjectResourceRegistry.LoadAndOpenApplicationOrDefaultResources("SegRules", new List<string>() { currentLanguagePair.Source.LangCode, currentLanguagePair.Target.LangCode });

            // addTranslationDocumentCore passes this environment's segmentation handler to
            // AlignerUnitImporter for both sides, and processFile disposes it after the target
            // item.
            computedTranslationEnvironment.PrepareSegmentationHandlerForSourceAndTarget(segmentationRules);

            newDocument.TranslationEnv = computedTranslationEnvironment;

            newDocument.WorkingDirectory =
                CorpusAlignmentDocImportController.getWorkingDirectory(newRefDoc);
            newDocument.OriginalSourceDocPath = fileNames1[j];
            newDocument.OriginalTargetDocPath = fileNames2[j];

            return newRefDoc;
        }

        protected override void finalizeOperationInMainThread()
        {
            if (docAdder != null)
            {
                docAdder.Finish();
            }
            docAdder = null;
        }

        /// <summary>
        /// Even items start a new pair, through CreateNewRefDoc in Import mode, before importing.
        /// Odd items import the target and then complete the pair.
        /// </summary>
        protected override void processFile(int fileIndex, string fileName)
        {
            bool newAlignmentFile = (fileIndex & 1) == 0;
            if (newAlignmentFile && this.openOrImport == OpenOrImportEnum.Import)
            {
                CreateNewRefDoc(fileIndex / 2);
            }
            addTranslationDocumentCore(fileIndex, fileName);
            if (!newAlignmentFile)
            {
                // The segmentation handler is disposed after every target item, even when the run
                // was cancelled or has failed.
                if (newDocument != null) newDocument.TranslationEnv.DisposeSegmentationHandler();

                if (this.openOrImport == OpenOrImportEnum.Import && !this.cancelled &&
                  !this.hasError && newDocument != null)
                {
                    // The progress maximum is reset to the pair's combined byte length, for
                    // example 100 + 80 = 180, before ImportFinished, which is given the progress
                    // form. Convert.ToInt32 throws OverflowException if the two files together
                    // exceed int.MaxValue bytes.
                    setMaxProgress(Convert.ToInt32(new FileInfo(this.items[fileIndex - 1]).Length + new FileInfo(fileName).Length));

                    // Cleanup and deletion of the temporary working directory come before
                    // ImportFinished; the corpus data is then taken from storageData().
                    newDocument.OnCleanup(newDocument.WorkingDirectory);

                    Directory.Delete(newDocument.WorkingDirectory, true);

                    int newWarnings;

                    // Warnings from finishing are added to warningCount, which also keeps the
                    // progress form open in the constructor's close check.
                    newDocument.ImportFinished(this.progressForm, false, this.structuralAlignment, this.alignmentOptions, out newWarnings);
                    this.warningCount += newWarnings;

                    this.progressForm.SafeAppendLine(Environment.NewLine);

                    // The corpus receives the document info and a list of its storage data. The
                    // document is then closed and dropped, so the next even item starts with no
                    // document.
                    this.docAdder.AddDocument(new AlignmentDocumentCore(newDocument.DocInfo, newDocument.storageData().ToList()));

                    newDocument.OnCloseDocument();
                    newDocument = null;
                }
            }
        }



        protected override string summaryTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString("Aligner.SummaryTemplate"); }
        }

        protected override string footerTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString("Project.ImportedFiles"); }
        }

        /// <summary>
        /// Cancels the base run and also the importer of the file currently being converted, if one
        /// is active.
        /// </summary>
        protected override void handleCancel()
        {
            base.handleCancel();

            if (this.convertController != null)
            {
                this.convertController.HandleCancel();
            }
        }

        /// <summary>
        /// Calculate and return with the maximum progress value
        /// </summary>
        protected override long calculateMaxProgress()
        {
            // Even items are sources because the items are interleaved. Each source byte counts
            // twice and each target byte once, so one pair of 100 and 80 bytes gives 100 * 2 + 80
            // = 280.
            long source_size = 0;
            long target_size = 0;

            for (int i = 0; i < this.items.Count; i++)
            {
                if (i % 2 == 0)
                {
                    source_size += new System.IO.FileInfo(this.items[i]).Length;
                }
                else
                {
                    target_size += new System.IO.FileInfo(this.items[i]).Length;
                }
            }

            return source_size * 2 + target_size;
        }

        /// <summary>
        /// Each item contributes its own byte length, the same file sizes that calculateMaxProgress
        /// sums.
        /// </summary>
        protected override long getFileProgress(int fileIndex, string item)
        {
            //calculate proportional progress
            return new System.IO.FileInfo(item).Length;
        }

    }
}
