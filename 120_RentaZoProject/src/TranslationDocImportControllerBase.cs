/*
 * Imports files into a project's document store in one of two ways. Ordinary files are converted
 * through a document converter. Bilingual MBD, RTF and XLIFF files either create new documents or
 * update existing ones. The constructor fixes the language pair and, when file names are given,
 * the per-file arrays. prepareOperationInMainThreadWithProgressFormShown gathers files, converters
 * and overwrite answers on the main thread. ProcessItemsInBatch sorts bilingual files and records
 * a target language, guid or skip per file. processFile handles one file at a time, and run adds
 * copies for further target languages. In ordinary imports items, importResult,
 * documentImportTasks and overwrittenDocInfos share one file index; subclasses supply storage
 * through the abstract members.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Collections;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Data;
using RentaZo.Common.Interfaces;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverters.XLIFF;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;

using RentaZo.Project.Dialogs;
using RentaZo.Project.Dialogs.BiLingImportExport;
using RentaZo.Project.LogicAndData.BilingualImportExport;
// The older document records: a project document's record is ProjectTranslationDocumentInfo (its IsView tells a view),
// read through 071's IDocumentInfo; the older RentaZo.Common.Language is 001's.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TranslationViewInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using IDocumentConverter = RentaZo.DocConverterFramework.Sdk.IDocumentConverter;
using DocumentConverterConfigurationBase = RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase;
using Language = RentaZo.Languages.Language;
using ConvertController = RentaZo.Project.ImportTaskConvertController; // 082's older ConvertController: one file converted on the built path (an ImportTask through the import worker)
using Log = Bridarix.Utils.Log;

namespace RentaZo.Project
{
    /// <summary>
    /// Base class that contains the common import logic that is used
    /// both when importing documents into a project and when preparing
    /// referece documents.
    /// </summary>
    public abstract class TranslationDocImportControllerBase : MultiFileAsyncProcessingBase<string>, IProgressListener
    {
        #region Inner struct

        /// <summary>
        /// One slot of importResult. In ordinary imports the slot index equals the file's index in
        /// items. In bilingual imports importBilingual fills slots in the order the importers yield
        /// documents, so a file holding three documents fills three consecutive slots.
        /// ProcessAlternativeTargetLangs reads Success and TranslationDocInfo to decide which
        /// documents get copies in further target languages.
        /// </summary>
        public struct DocumentImportResult
        {
            /// <summary>
            /// Cleared at the start of addTranslationDocumentCore and set only after the document
            /// has been stored and recorded, so an exception thrown part way leaves it false. In
            /// bilingual imports it is set per document slot through resultIndex when an update or
            /// a new document completes.
            /// </summary>
            public bool Success;

            /// <summary>
            /// For example if we have a multi-file bilingual difference feature.
            /// </summary>
            public bool UpdateWasPerformed;

            /// <summary>
            /// Filled only when the converter used for an ordinary import implements
            /// IDocumentConverterSupportsUpdateDoc. Otherwise they keep Guid.Empty and zero, the
            /// defaults of a freshly allocated struct array.
            /// </summary>
            public Guid OriginalDocumentGuid;
            public byte OriginalDocumentType;
            
            /// <summary>
            /// Record of the stored, updated or newly added document. ProcessAlternativeTargetLangs
            /// reads its TargetLangCode, and AddDocForTargetLang casts it to
            /// ProjectTranslationDocumentInfo, so for successful ordinary imports it must be that
            /// type.
            /// </summary>
            public IDocumentInfo TranslationDocInfo;
            
            /// <summary>
            /// Set by the catch blocks of addTranslationDocumentCore and importBilingual before
            /// they rethrow. ProcessItemsInBatch also sets it with a plain Exception when an RTF
            /// file is skipped in automatic mode. This lets callers tell failures apart from files
            /// the user chose to skip.
            /// </summary>
            public Exception exception;

            /// <summary>
            /// Set by CreateMultipleXliffImportSettings on the slot of each XLIFF file when some
            /// document was found more than once among the XLIFF files; the import itself still
            /// goes on.
            /// </summary>
            public string Warning;

            /// <summary>
            /// Sized to targetLangCodes.Count wherever a result array is built. The import paths
            /// write the new document's guid into slot 0. AddDocForTargetLang writes each extra
            /// copy into the slot at its language's position in targetLangCodes; with targets {de,
            /// fr}, for example, the fr copy goes to index 1.
            /// </summary>
            public Guid[] DocumentGuids; // an array, because in doc langs mode we have to create each doc in all langs
        }

        /// <summary>
        /// Per-file import settings, kept in documentImportTasks at the same index as the file in
        /// items. The dialogs in prepareOperationInMainThreadWithProgressFormShown fill the
        /// converter fields; ProcessItemsInBatch sets IsBilingual, BilingualUpdater and Skip.
        /// addTranslationDocumentCore reads them all. Because this is a struct, a local copy taken
        /// from the array must be written back through the array for a change to persist.
        /// </summary>
        public struct DocumentImportTask
        {
            // client code should set this before calling import
            public bool IsOverwrittenDoc;

            // client code should set this before calling import
            public bool IsBilingual;

            // client code should set this before calling import (only used if currentDocFileName is bilingual rtf)
            public IBilingualImporterSupportsUpdate BilingualUpdater;

            /// <summary>
            /// Filter name of the converter. When it is null, addTranslationDocumentCore stores the
            /// filter the convert controller chose by itself. AddDocForTargetLang later passes the
            /// same name to GetExportPath, which treats the Transit and PDF plain-text filters
            /// specially.
            /// </summary>
            public string ConverterName;
            
            /// <summary>
            /// Converter already configured in a settings or converter dialog; it is handed to the
            /// ConvertController together with ConverterName.
            /// </summary>
            public IDocumentConverter ConfiguredConverter;
            /// <summary>
            /// Per-file converter configuration. When non-null it is applied through an 'as
            /// DocumentConverterConfigurationBase' cast and wins over filterXmlConfigString. A
            /// value of another type is therefore applied as null.
            /// </summary>
            public object FilterConfig;

            /// <summary>
            /// When true, addTranslationDocumentCore does not import the file. It takes one off
            /// successFileCount and disposes the file's bilingual updater, because importBilingual,
            /// which otherwise disposes it, is never reached for the file.
            /// </summary>
            public bool Skip;
        }

        #endregion Inner struct

        #region Fields

        /// <summary>
        /// Chooses the progress caption, the file-selection path in
        /// prepareOperationInMainThreadWithProgressFormShown and the branch taken in
        /// ProcessItemsInBatch. Only Bilingual mode may run with a null ImportResourceContainer.
        /// </summary>
        protected ImportModeEnum importMode;
        /// <summary>
        /// Converter wrapper for the file being converted by addTranslationDocumentCore. A new one
        /// is created per ordinary file and its converter is released after storing. The reference
        /// is dropped on cancel and in finalizeOperationInMainThread.
        /// </summary>
        protected ConvertController convertController;
        /// <summary>
        /// True when the constructor received no file list.
        /// prepareOperationInMainThreadWithProgressFormShown then shows the open-file dialog and
        /// builds every per-file array from the picked files.
        /// </summary>
        protected bool askFilesFromUser;
        /// <summary>
        /// Results that callers read through ImportResults. ProcessItemsInBatch may replace this
        /// array with a longer one when bilingual files contain several documents, so a reference
        /// taken before batch processing can point at the old array.
        /// </summary>
        protected DocumentImportResult[] importResult;
        /// <summary>
        /// Number of result slots beyond one per file. Example: two files, one of them an XLIFF
        /// holding three documents, give totalStep 2 + 2 = 4, and this field becomes 4 - 2 = 2.
        /// </summary>
        protected int extraDocCountInMultiFileBilingFiles;
        /// <summary>
        /// When true, questions about bilingual documents not yet in the project are answered yes
        /// without a message box: MBDs with a guid go to all target languages, and matching XLIFFs
        /// are imported. For Two-Column RTF documents not in the project, it picks the first target
        /// language where only one language is possible. Where several are possible it skips the
        /// file and records an exception in its result.
        /// </summary>
        public bool AutoImportBilingToAllTargetLangs;
        /// <summary>
        /// When true, existing documents matched by a bilingual file are updated without asking
        /// (all-language MBD and XLIFF document updates, and Two-Column RTF). RTF files that are
        /// unrecognised, or that hold a document not in the project, are skipped with an exception
        /// recorded in their result.
        /// </summary>
        protected bool AutoUpdateBiling;
        /// <summary>
        /// Container the documents go to; it is required. The ProjectContains* and unique-name
        /// helpers use it through an 'as IDocumentContainingProvider' cast, so unless a subclass
        /// overrides them it must implement that interface. Several branches also test whether it
        /// is a ProjectDocument or a ServerProjectInfo.
        /// </summary>
        protected IProjectInfo projectInfo;
        /// <summary>
        /// XML text of a converter configuration. addTranslationDocumentCore loads it into the
        /// converter's default configuration when the file's task carries no FilterConfig of its
        /// own.
        /// </summary>
        protected string filterXmlConfigString;
        /// <summary>
        /// Rule that turns a source path into an export path. It comes from the folder dialog or
        /// from the resource container's file rule. When it is null, GetExportPath returns an empty
        /// string, except for Transit files.
        /// </summary>
        protected ExportPath.ExportPathRule exportPathRule;
        /// <summary>
        /// Root folder picked in the folder-structure dialog; GetExportPath passes it to the export
        /// path rule's evaluation.
        /// </summary>
        protected string selectedFolder;
        /// <summary>
        /// Per file, the existing documents the file replaces. finalizeOperationInMainThread
        /// commits their removal when the file succeeded and cancels it otherwise. Entries stay
        /// null for files that replace nothing.
        /// </summary>
        protected List<IDocumentInfo>[] overwrittenDocInfos;
        /// <summary>
        /// When a subclass sets it, checkDocumentsToImport takes these lists, one per file at the
        /// same index, as the documents to overwrite. Every file is then marked as overwriting
        /// without asking the user.
        /// </summary>
        protected List<IDocumentInfo>[] tddsToOverwrite;
        protected DocumentImportTask[] documentImportTasks;
        /// <summary>
        /// Language pair in effect for the document being processed. It starts as source to the
        /// current (or first) target language. It is reassigned to each bilingual file's target
        /// language and to each extra target language. GetExportPath evaluates its rule with this
        /// field, so the field must be set before that call.
        /// </summary>
        protected LanguagePair currentLanguagePair;
        /// <summary>
        /// A separate pair built from the starting values, so later reassignments of
        /// currentLanguagePair leave it unchanged.
        /// </summary>
        protected LanguagePair originalLanguagePair;
        protected string sourceLangCode;
        protected IList<string> targetLangCodes;
        /// <summary>
        /// Guids imposed on created documents, read as [fileIndex, 0] in importBilingual. When set,
        /// ProcessItemsInBatch throws if any of them already exists in the project, and all MBDs
        /// are treated as not part of the project. importBilingual then does not search existing
        /// documents to update. Unique names are also made without taking the next free name.
        /// </summary>
        public Guid[,] documentGuidOverrides;
        /// <summary>
        /// True when copies in every target language are wanted. The constructor sets it for a
        /// multi-target project with no current target. Bilingual batch processing resets it and
        /// sets it again only when a file is sent to all languages. ProcessAlternativeTargetLangs
        /// acts only while it is true.
        /// </summary>
        protected bool importToMultipleTargetLangs;
        /// <summary>
        /// Null means all-language mode, where isSelectedLangMode is false. Otherwise the bilingual
        /// checks compare found documents and XLIFF targets against this code.
        /// </summary>
        protected string currentTargetLang;
        protected IProjectNameProvider projectNameProvider;
        /// <summary>
        /// When true, the per-file MBD questions and the MBD option form are skipped. Each file's
        /// target language is taken from its file name up to the first '#', so every file name must
        /// contain one. Example: 'fr#report.mbd' is imported into 'fr'.
        /// </summary>
        protected bool skipLanguageHandlingCheckForMbds;

        #endregion Fields

        #region Public stuff

        /// <summary>
        /// Passed to each ConvertController as its preview flag.
        /// </summary>
        public bool CreatePreviewAllowed = true;
        
        /// <summary>
        /// When true, ordinary imports still store and open the document, but compute no export
        /// path and do not call AddTranslationInfo. checkDocumentsToImport then looks for no
        /// existing documents to overwrite, and ProcessAlternativeTargetLangs adds no copies.
        /// </summary>
        public bool JustImportDontAddToProject;
        /// <summary>
        /// Normal and ImportAs go through the import settings dialogs and ImportFolder through the
        /// folder-structure dialog. Bilingual goes through the bilingual checks in
        /// ProcessItemsInBatch and through importBilingual.
        /// </summary>
        public enum ImportModeEnum
        {
            Normal,
            ImportAs,
            Bilingual,
            ImportFolder
        }
        /// <summary>
        /// This structure contains the information that is needed to be able to backtrack the import result:
        /// for which file it is, wich segment of that file, etc.
        /// The dimension of importResult given by the outer call has to be the same as the dimension of resultsIndices.
        /// </summary>        
        public DocumentImportResult[] ImportResults { get { return importResult; } }

        /// <summary>
        /// Static, so it is shared by all controllers. run sets it for the whole processing and
        /// clears it in a finally block, including when an exception escapes.
        /// </summary>
        public static bool ImportInProgress { get; protected set; }
        #endregion Public stuff

        #region Constructors

        /// <summary>
        /// Arguments are checked in this order: projectNameProvider first, then projectInfo only
        /// after the per-file arrays are built, so a null projectInfo still throws but only after
        /// that work. targetLangCodes is used without a null check and must hold at least one code
        /// unless currentTargetLang is given. converterName and filterConfigs are copied by
        /// position and must not be longer than fileNames.
        /// </summary>
        protected TranslationDocImportControllerBase( Form ownerForm, ProgressForm progressForm, ImportModeEnum importMode, IProjectInfo projectInfo, IProjectNameProvider projectNameProvider, string sourceLangCode, IList<string> targetLangCodes, string currentTargetLang, string[] fileNames, string[] converterName, object[] filterConfigs ) : base(ownerForm)
        {
            if ( projectNameProvider == null )
            {
                throw new ArgumentNullException("projectNameProvider");
            }
            this.projectNameProvider = projectNameProvider;

            this.sourceLangCode = sourceLangCode;
            this.targetLangCodes = targetLangCodes;
            this.currentTargetLang = currentTargetLang; // if null -> concurrent multilang import

            // Example: currentTargetLang null with targets {de, fr} gives multi-language mode and
            // a placeholder pair from the source to de. With a single target {de} the else branch
            // is taken instead.
            if ( currentTargetLang == null && targetLangCodes.Count > 1 )
            {
                importToMultipleTargetLangs = true;
                currentLanguagePair = new LanguagePair( sourceLangCode, targetLangCodes[ 0 ] ); // will be overwritten during actual import
            }
            else
            {
                importToMultipleTargetLangs = false;
                // With currentTargetLang 'fr' the pair is source to fr; with null and a single
                // target, that target is used.
                currentLanguagePair = new LanguagePair( sourceLangCode, currentTargetLang ?? targetLangCodes[ 0 ] ); // will be overwritten during actual import
            }
            
            originalLanguagePair = new LanguagePair(currentLanguagePair.Source, currentLanguagePair.Target);

            if ( progressForm != null )
            {
                // A progress form passed in is reused for this import.
                initForEmbedded( progressForm );
            }

            // A non-null but empty array also counts as given. askFilesFromUser stays false and
            // items becomes empty, but the per-file arrays stay null.
            askFilesFromUser = ( fileNames == null );

            if ( fileNames != null )
            {
                items = new List<string>( fileNames );

                // This is for the ImportMatchingXliffs() function in TranslationEnvironmentEditor
                if ( fileNames.Length > 0 )
                {
                    // One result per file, each with one guid slot per target language.
                    importResult = new DocumentImportResult[ items.Count ];
                    importResult.Initialize();

                    for ( int i = 0; i < importResult.Length; ++i )
                    {
                        importResult[ i ].DocumentGuids = new Guid[ targetLangCodes.Count ];
                    }

                    documentImportTasks = new DocumentImportTask[ items.Count ];
                    documentImportTasks.Initialize();
                    for ( int i = 0; i < importResult.Length; ++i )
                    {
                        importResult[i].DocumentGuids = new Guid[targetLangCodes.Count];
                    }

                    // Entries stay null until checkDocumentsToImport or importBilingual records
                    // the documents a file overwrites.
                    overwrittenDocInfos = new List<IDocumentInfo>[ items.Count ];
                    if ( converterName != null )
                    {
                        for ( int i = 0; i < converterName.Length; i++ )
                        {
                            documentImportTasks[i].ConverterName = converterName[i];
                        }
                    }

                    if ( filterConfigs != null )
                    {
                        for ( int i = 0; i < filterConfigs.Length; i++ )
                        {
                            documentImportTasks[i].FilterConfig = filterConfigs[i];
                        }
                    }
                }
            }

            if ( projectInfo == null )
            {
                throw new ArgumentNullException( "projectInfo" );
            }
            this.projectInfo = projectInfo;

            this.importMode = importMode;

            // Picks the resource text shown as the progress caption for the mode; any other mode
            // value leaves the caption unset.
            switch ( importMode )
            {
                case ImportModeEnum.Normal:
                    progressCaption = RentaZoResourceManager.Instance.GetString( "Project.ImportingDoc" );
                    break;
                case ImportModeEnum.ImportAs:
                    progressCaption = RentaZoResourceManager.Instance.GetString( "Project.ImportingDocAs" );
                    break;
                case ImportModeEnum.ImportFolder:
                    progressCaption = RentaZoResourceManager.Instance.GetString("Project.ImportingFolderStructure");
                    break;
                case ImportModeEnum.Bilingual:
                    progressCaption = RentaZoResourceManager.Instance.GetString( "Project.ImportingBilingual" );
                    break;
            }

            // Document refresh events are held back during the import and are resumed at the end
            // of finalizeOperationInMainThread.
            GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);
        }

        #endregion Constructors

        #region Open file

        /// <summary>
        /// Shows the open-file dialog and returns the picked paths. It returns null when the user
        /// cancels, picks nothing, or picks a mix of bilingual types that cannot be imported
        /// together. chosenFilterClassName is set to null at the start.
        /// </summary>
        private string[] getFileNamesFromUser( out string chosenFilterClassName )
        {
            chosenFilterClassName = null;
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = UserApplicationData.Instance.DocumentPath;
            // When the activation handler returns 202 for auth code 27, the dialog allows only one
            // file; any other value allows several.
            if ( RentaZo.Common.Activation.ActivationHandler.GetAuthCode( 27 ) == 202 )
            {
                ofd.Multiselect = false;
            }
            else
            {
                ofd.Multiselect = true;
            }
            // The dialog accepts only existing files and paths, returns the targets of shortcuts,
            // and restores the process's current directory after it closes.
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            ofd.RestoreDirectory = true;
            ofd.ShowHelp = false;
            ofd.DereferenceLinks = true;

            Dictionary<int, string> filterPositions = null; // index -> document type name

            if ( importMode == ImportModeEnum.Bilingual )
            {
                // Bilingual mode offers five filter entries; the first, selected by default,
                // combines every listed bilingual extension.
                ofd.Filter =
                    RentaZoResourceManager.Instance.GetString("Project.AllSupportedBilingualFormats.FilterText") +
                    " (*.mbd, *.doc, *.rtf, *.bak, *.xlf, *.xlif, *.xliff, *.xlz)|*.mbd;*.doc;*.rtf;*.bak;*.xlf;*.xlif;*.xliff;*.xlz" +
                    "|" +
                    RentaZoResourceManager.Instance.GetString( "Project.RentaZoBilingualDocuments.FilterText" ) + " (*.mbd)|*.mbd" +
                    "|" +
                    RentaZoResourceManager.Instance.GetString("Project.BilingualRTFDocuments.FilterText") + " (*.doc, *.rtf, *.bak)|*.doc;*.rtf;*.bak" +
                    "|" +
                    RentaZoResourceManager.Instance.GetString( "Project.BilingualXLIFFDocuments.FilterText" ) + " (*.xlf, *.xlif, *.xliff, *.xlz)|*.xlf;*.xlif;*.xliff;*.xlz" +
                    "|" +
                    RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.FileType" ) + " (*.rtf)|*.rtf";
            }
            else
            {
                // 082's factory is static and gives no filter positions: the picked files' filters are chosen by extension.
                int filterIndex;
                // The other modes take both the filter string and the preselected entry from the
                // converter factory.
                ofd.Filter = DocumentConverterFactory.GetFileFilters( true, false, out filterIndex );
                ofd.FilterIndex = filterIndex;
            }

            if ( ofd.ShowDialog() != DialogResult.OK || ofd.FileNames.Length == 0 )
            {
                return null;
            }

            if ( ofd.FileNames.Length > 0 )
            {
                // The folder of the first picked file becomes the starting folder of the next
                // dialog.
                UserApplicationData.Instance.DocumentPath = System.IO.Path.GetDirectoryName( ofd.FileNames[ 0 ] );
            }

            if ( filterPositions != null && filterPositions.ContainsKey(ofd.FilterIndex - 1) )
            {
                chosenFilterClassName = filterPositions[ofd.FilterIndex - 1];
            }

            // A negative count rejects the whole selection, not only the offending files.
            if (DocTypeManager.CountBilingualTypes(ofd.FileNames, true) < 0)// if MBD and BilingualRTF are mixed BilingualRTF -> -2 else -1
            {
                return null;
            }

            return ofd.FileNames;
        }

        #endregion Open file

        #region Processing

        /// <summary>
        /// Per-file bilingual decisions, keyed by file path: target language, all-languages flag
        /// and the guid for guidless files. ProcessItemsInBatch fills it from message boxes and
        /// option forms, and importBilingual reads it for each document. With
        /// skipLanguageHandlingCheckForMbds it is replaced by a fresh collection.
        /// </summary>
        protected BiLingualImportSettingsCollection bilingualImportSettings = new BiLingualImportSettingsCollection();

        protected bool isSelectedLangMode { get { return currentTargetLang != null; } }
        /// <summary>
        /// True when the bilingual file is to create a new document, false when it updates an
        /// existing one. It is a single field shared by all files: the batch checks set it per
        /// file. importBilingual recomputes it per document when projectInfo implements
        /// IDocumentContainingProvider.
        /// </summary>
        protected bool isInImportMode = true;
        /// <summary>
        /// When true, an MBD imported into all languages gets a new guid (or its override), so the
        /// new document does not reuse the guid carried in the file.
        /// </summary>
        protected bool GenerateNewGuidInAllLangImport = true;

        /// <summary>
        /// Index of the result slot for the current bilingual document. It starts at -1 and is
        /// incremented before each document the importers yield, skipped ones included, across all
        /// files. Slots are therefore filled in order 0, 1, 2, and the result array must already
        /// have been sized to totalStep. Nothing in this class resets it.
        /// </summary>
        private int resultIndex = -1;

        protected ToAllTypeMessageBox bilingUpdateOptionChooser = new ToAllTypeMessageBox();
        /// <summary>
        /// Collects report items for skipped, updated, new and invalid bilingual documents.
        /// finalizeOperationInMainThread shows it when bilingual mode produced any items and the
        /// environment is interactive.
        /// </summary>
        protected BilingualImportUpdateReport bilingualImportReport = new BilingualImportUpdateReport();
        /// <summary>
        /// When true, new bilingual documents get a name made unique within the project.
        /// </summary>
        protected bool setUniqueDocumentNames = true;


        /// <summary>
        /// Imports one file. Skipped files return at once, and bilingual files go to
        /// importBilingual. Other files are converted with a ConvertController, stored as a new
        /// document under a fresh guid, opened and post-processed. Unless
        /// JustImportDontAddToProject is set, the document is then added to the project, after
        /// which the result slot is filled. Any exception is logged and stored in the result before
        /// it leaves.
        /// </summary>
        protected void addTranslationDocumentCore( int fileIndex, string fileName )
        {
            try
            {
                importResult[ fileIndex ].Success = false; // to be able to determine in a case if an exception occurs later

                // This is a copy of the struct, so the converter name assigned below is also
                // written into the array to persist.
                DocumentImportTask importTask = documentImportTasks[ fileIndex ];

                if ( importTask.Skip )
                {
                    --successFileCount;
                    if ( importTask.BilingualUpdater != null )
                    {
                        importTask.BilingualUpdater.Dispose();
                    }
                    return;
                }

                appendProgressLine( String.Format( RentaZoResourceManager.Instance.GetString( "TranslationDocImporter.ImportingDoc" ), fileName ) );
                appendProgressLine( RentaZoResourceManager.Instance.GetString( "Common.Preparing" ) );

                // GetDocName returns the path unchanged by default, and subclasses may map it. The
                // mapped name, not fileName, names the converted document and drives the export
                // path.
                string docFilePathToShow = GetDocName(fileName);

                #region Bilingual
                if ( importTask.IsBilingual )
                {
                    importBilingual( fileIndex, fileName );
                    return;
                }
                #endregion Bilingual

                #region Normal or Other
                // Files carrying the application's own translation document extension are not
                // converted. Such a file that is not bilingual passes through this method without
                // being imported, and its Success stays false. The extension comparison is
                // case-sensitive.
                string mqExt = RentaZoApp.GetTranslationDocExtension();
                TranslationDocument td = null;

                string sourceFileExt = GetDocExetension(fileName);

                if ( sourceFileExt != mqExt )
                {
                    // This is not a bilingual txt or a bilingual rtf
                    convertController = new ConvertController( docFilePathToShow, importTask.ConfiguredConverter, importTask.ConverterName, filterXmlConfigString, false, CreatePreviewAllowed, false );
                    // NotSupportedFile means no converter could be found for the file; the
                    // noncritical exception ends this file's import.
                    if ( convertController.NotSupportedFile )
                    {
                        ProcessingNoncriticalException.ThrowWithResID( "DocConverterFramework.ConvertController.ConverterNotFound.Text" );
                    }

                    #region Check Xliff source
                    // XLIFF with unknown origin cannot be imported
                    if ( convertController.DocumentConverter.FilterName == "RentaZo.DocConverters.XLIFF.XLIFFConverter" )
                    {
                        // For a ProjectDocument the project's own current target language decides.
                        // A server project is judged by this controller's currentTargetLang. In
                        // both cases, XLIFF conversion is refused when there are several target
                        // languages and none is selected.
                        if ( projectInfo is ProjectDocument && ( projectInfo as ProjectDocument ).TargetLangCodes.Count > 1 && ( projectInfo as ProjectDocument ).CurrentTargetLangCode == null )
                        {
                            ProcessingNoncriticalException.ThrowWithResID( "TranslationDocImportControllerBase.XliffImportIsNotAllowedInMultilangEnvironment" );
                        }
                        if ( projectInfo is Networking.Common.ServerProject.ServerProjectInfo && ( projectInfo as Networking.Common.ServerProject.ServerProjectInfo ).TargetLangCodes.Length > 1 && currentTargetLang == null ) // a server project's IProjectInfo is its ServerProjectInfo
                        {
                            ProcessingNoncriticalException.ThrowWithResID( "TranslationDocImportControllerBase.XliffImportIsNotAllowedInMultilangEnvironment" );
                        }
                    }
                    #endregion

                    // Name for the new document, made unique by the subclass.
                    string createdNewDocName = uniqueDocumentName(docFilePathToShow);

                    // (the current document is made from the converted rows once they are stored: see StoreImportedDocument below)

                    // A new GUID is created here so that the target language is accessible before the document info is created,
                    // because the target language is needed to determine the correct Xliff implementation.
                    TranslationEnvironment.TranslationEnvironment te = getTranslationEnvironment();
                    // The guid is fixed before StoreImportedDocument so the document can be stored
                    // under it directly.
                    Guid createdDocGuid = Guid.NewGuid();
                    // (the working directory is the import task's own storage folder on the built path)
                    convertController.Configure( null, createdNewDocName, te.LanguagePair, (ISegmentMatcher)te.SegmentationHandler, this, false );

                    #region Setting config

                    // Configuration precedence: the task's own FilterConfig first, then the shared
                    // XML string. With neither, the converter keeps the configuration it already
                    // has.
                    if ( importTask.FilterConfig != null )
                    {
                        // when configured individually:
                        convertController.DocumentConverter.Configuration = importTask.FilterConfig as DocumentConverterConfigurationBase;
                    }
                    else if ( filterXmlConfigString != null )
                    {
                        // this works only for XMLFilter based converters, so this is not fully thought through,
                        // but the two ConverterConfig.GetSpecialConfig() implementations ensure that no paths with 'filterXmlConfigString != null'
                        // are taken that require e.g. the MSWord filter.
                        // See also IssueID 1812463.

                        // read the configuration from the file:
                        using ( System.IO.Stream stream = new System.IO.MemoryStream() )
                        using ( System.IO.StreamWriter sw = new System.IO.StreamWriter( stream ) )
                        {
                            // The XML is written into a memory stream and flushed, then the stream
                            // is rewound to position 0. Without the Seek, LoadDataContent would
                            // start reading at the end of the stream and find nothing.
                            sw.Write(filterXmlConfigString);
                            sw.Flush();
                            stream.Seek(0, System.IO.SeekOrigin.Begin);

                            // The XML is loaded into a fresh default configuration of the
                            // converter, which then replaces the converter's configuration.
                            DocumentConverterConfigurationBase config = convertController.DocumentConverter.GetDefaultConfiguration();
                            config.LoadDataContent(stream);
                            convertController.DocumentConverter.Configuration = config;
                        }
                    }
                    #endregion Setting config
                    #region Bugfix 1687881: MQ: "Save Settings for later use" doesn't do what it claims for individually configured files
                    // When no converter was named, the filter the controller picked by itself is
                    // recorded in the local copy and in the array. The saved settings and
                    // AddDocForTargetLang then see the same filter.
                    if ( importTask.ConverterName == null )
                    {
                        importTask.ConverterName = convertController.DocumentConverter.FilterName;
                        documentImportTasks[ fileIndex ].ConverterName = importTask.ConverterName;
                    }
                    #endregion

                    // When the document is not added to the project, the converter is told not to
                    // create its extra file.
                    // (the built import task keeps no extra file beside the document: nothing to switch off)

                    if ( convertController.DocumentConverter.FilterName == "RentaZo.DocConverters.TTX.TTXConverter" ||
                        convertController.DocumentConverter.FilterName == "RentaZo.DocConverters.StarTransit.TransitConverter" )
                    {
                        // Do not convert, we need the virtual structure of TTX files and its contents.
                        // (the built filters read the virtual structure themselves: the import worker keeps their source, target and status per row)
                        if ( !convertController.ImportDocument( fileName, true ) )
                        {
                            // ImportDocument returns false when the conversion was cancelled, and
                            // that is turned into a ProcessingCancelledException.
                            throw new ProcessingCancelledException();
                        }

                    }
                    else
                    {
                        // Errors other than cancellation are rethrown as
                        // ProcessingNoncriticalException with a message that names the file.
                        // Noncritical errors keep their own message, inner exception and dialog
                        // flag, and Transit errors keep their Transit type. Any other exception
                        // becomes the inner exception, with the dialog flag set.
                        try
                        {
                            if ( !convertController.ImportDocument( fileName, true ) )
                            {
                                throw new ProcessingCancelledException();
                            }
                            // (the string id context travels in the imported rows' metadata)

                            if ( convertController.DocumentConverter is IDocumentConverterSupportsUpdateDoc )
                            {
                                // Converters that can update documents report the guid and type of
                                // the document the file was made from.
                                importResult[ fileIndex ].OriginalDocumentGuid = ( convertController.DocumentConverter as IDocumentConverterSupportsUpdateDoc ).OriginalDocumentGuid;
                                importResult[ fileIndex ].OriginalDocumentType = ( convertController.DocumentConverter as IDocumentConverterSupportsUpdateDoc ).OriginalDocumentType;
                            }
                        }
                        catch( ProcessingCancelledException )
                        {
                            // Cancellation passes through unchanged so the general handler below
                            // does not wrap it.
                            throw;
                        }
                        catch ( Exception ex )
                        {
                            string message = string.Format( RentaZoResourceManager.Instance.GetString( "DocConverterFramework.ConvertController.ImportDocument.text" ), fileName);
                            if ( ex is ProcessingNoncriticalException )
                            {
                                if ( ex is TransitProcessingNoncriticalException )
                                {
                                    TransitProcessingNoncriticalException.ThrowWithInnerEx( message + "\n" + ex.Message, ex.InnerException, ( ex as ProcessingNoncriticalException ).ShowCommonExceptionDialog );
                                }
                                else
                                {
                                    ProcessingNoncriticalException.ThrowWithInnerEx( message + "\n" + ex.Message, ex.InnerException, ( ex as ProcessingNoncriticalException ).ShowCommonExceptionDialog );
                                }
                            }
                            else
                            {
                                ProcessingNoncriticalException.ThrowWithInnerEx( message, ex, true );
                            }
                        }

                        // (the filter's configuration, tag definition and post-processing stay with the import task, stored with the document)
                    }

                    // this may have been changed during import (DOCX export/import), otherwise it is the same as docFilePathToShow
                    // (the document's name stays the unique one made above: the import task names the document by it)
                    // (health check and row statuses: the import worker sets them on the rows)

                    // The record's source file path and export path go into the stored document's info.
                    string sourceFilePath = docFilePathToShow;
                    // Stays null when the document is not added to the project.
                    string exportPath = null;
                    if ( !JustImportDontAddToProject )
                    {
                        // For Transit files the source path is rebuilt around the package name,
                        // searching for '.ppf' anywhere in the path (ignoring case), else for
                        // '.pxf'. Example: 'D:\in\job.ppf/a.deu' is cut into 'D:\in\job.ppf'
                        // (through the extension) and 'a.deu' (after the next character). The
                        // result is 'D:\in\job.ppf\a.deu': the character after the package name
                        // becomes a backslash.
                        if ( convertController.DocumentConverter.FilterName == "RentaZo.DocConverters.StarTransit.TransitConverter" )
                        {
                            //If the files been imported are in a PPF/PXF file then
                            // the getExportPath needs some fixing for PTF/TXF.
                            bool sunlight = ( docFilePathToShow.IndexOf( ".ppf", StringComparison.OrdinalIgnoreCase ) == -1 ) ? false : true;
                            string directoryLocation = docFilePathToShow.Substring( 0, docFilePathToShow.LastIndexOf( ( !sunlight ? ".pxf" : ".ppf" ), StringComparison.OrdinalIgnoreCase ) + 4 );
                            string fileName2 = docFilePathToShow.Substring( docFilePathToShow.LastIndexOf( ( !sunlight ? ".pxf" : ".ppf" ), StringComparison.OrdinalIgnoreCase ) + 5 );
                            sourceFilePath = directoryLocation + "\\" + fileName2;
                        }

                        // The export path is computed from the mapped name, with the current
                        // language pair and the filter actually used.
                        exportPath = GetExportPath( docFilePathToShow, currentLanguagePair, convertController.DocumentConverter.FilterName );
                    }

                    // The current document holds its rows from the project's storage: the converted rows are stored
                    // under the new guid (the record made from the import task, as LocalImportController does), then
                    // the document is opened from there.
                    TranslationDocInfo docInfo = StoreImportedDocument( convertController.ImportTask, createdDocGuid, createdNewDocName, sourceFilePath, exportPath );
                    bool result = docInfo != null;
                    if ( result )
                    {
                        // The document is opened from storage before GetDocument is called.
                        // RunRegularPostProcess, a hook that does nothing here, then sees the
                        // opened document.
                        OpenDocument( docInfo );
                        td = GetDocument( docInfo );
                        RunRegularPostProcess( td );
                    }

                    // The converter is released once its rows have been handed over, whether or
                    // not storing succeeded.
                    convertController.ClearAndReleaseDocConverter();

                    // when we only import the document to the project but it is not added we don't save it with the AddTranslationInfo function
                    if ( !JustImportDontAddToProject )
                    {
                        if ( result )
                        {
                            AddTranslationInfo( docInfo, docFilePathToShow );
                            // With the default of true, the record drops its in-memory document
                            // after it is added, so holding many imported records does not keep
                            // every document loaded.
                            if ( SetDocToNullAfterDocAdd ) // save some memory
                            {
                                docInfo.Document = null;
                            }
                        }
                    }

                    // Results are recorded only when the import was not cancelled. A cancellation
                    // is raised below instead, and the catch block logs it and rethrows it.
                    if ( !cancelled )
                    {
                        // The new document's guid goes into slot 0 of the result. Other target
                        // languages are filled in later by ProcessAlternativeTargetLangs.
                        importResult[ fileIndex ].DocumentGuids[ 0 ] = docInfo.DocumentGuid;
                        importResult[ fileIndex ].Success = true;
                        importResult[ fileIndex ].TranslationDocInfo = docInfo;
                    }
                }

                if ( cancelled )
                {
                    throw new ProcessingCancelledException();
                }
                #endregion Normal or Other
            }
            catch ( Exception ex )
            {
                // The log line carries the current server session's key, or '0' when there is no
                // session, and the session's user name, or an empty string.
                Log.WriteError(
                    String.Format("{{{0}}} Import failed for document '{1}'", Security.Server.Session.Current != null ? Security.Server.Session.Current.SessionKey.GetGuid().ToString() : "0", fileName ),
                    ex,
                    "TranslationDocImportController",
                    Security.Server.Session.Current != null ? Security.Server.Session.Current.UserName : "");
                // Stored before leaving so callers can read from ImportResults why the file
                // failed.
                importResult[ fileIndex ].exception = ex;
                // An unsupported document format is reported as a noncritical error naming the
                // file, with the dialog shown; every other exception is rethrown unchanged.
                if ( ex is DocFormatNotSupportedException )
                {
                    string ownMessage = string.Format(RentaZoResourceManager.Instance.GetString("DocConverterFramework.ConvertController.ImportDocument.text"), fileName);
                    ProcessingNoncriticalException.ThrowWithInnerEx(ownMessage, ex, true);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the export path for a source file. Transit files map the package to the target
        /// package. Otherwise the export path rule is evaluated: PDF plain-text results get a
        /// '.txt' extension and other results are trimmed. Without a rule the result is an empty
        /// string.
        /// </summary>
        protected string GetExportPath( string origFileName, LanguagePair lp, string filterName )
        {
            if ( filterName == "RentaZo.DocConverters.StarTransit.TransitConverter" )
            {
                // Example: 'D:\in\job.ppf\a.deu' gives 'D:\in\job.ppf' and 'a.deu'.
                // ChangeExtension with 'tpf' yields 'D:\in\job.tpf', so the result is
                // 'D:\in\job.tpf\a.deu'. A '.pxf' path takes '.txf' instead; ChangeExtension
                // accepts the extension with or without the leading dot.
                bool sunlight = ( origFileName.IndexOf( ".ppf", StringComparison.OrdinalIgnoreCase ) == -1 ) ? false : true;
                //If the files been imported are in a PPF/PXF file then
                // the getExportPath needs some fixing for PTF/TXF.
                string directoryLocation = origFileName.Substring( 0, origFileName.LastIndexOf( ( !sunlight ? ".pxf" : ".ppf" ), StringComparison.OrdinalIgnoreCase ) + 4 );
                string fileName2 = origFileName.Substring( origFileName.LastIndexOf( ( !sunlight ? ".pxf" : ".ppf" ), StringComparison.OrdinalIgnoreCase ) + 5 );
                return Path.Combine( Path.ChangeExtension( directoryLocation, sunlight ? "tpf" : ".txf" ), fileName2 );
            }

            if ( exportPathRule == null )
            {
                return String.Empty;
            }

            string dummy;
            // The rule is evaluated with the currentLanguagePair field and the selected folder,
            // and the computed path comes back through the out parameter.
            exportPathRule.Evaluate( origFileName, null, selectedFolder, out dummy, projectInfo, true, currentLanguagePair );

            // Only the extension is changed to '.txt'; this result is not trimmed.
            if ( filterName == "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter" )
            {
                // PDFPlainText may have a different filename as export
                return Path.ChangeExtension(dummy, "txt" );
            }

            return dummy.Trim();

        }
        
        /// <summary>
        /// Imports all documents of one bilingual file. For each document the importer yields, it
        /// applies the target language and guid chosen in ProcessItemsInBatch and runs the import.
        /// It then updates a view with the same guid, updates or replaces an existing document, or
        /// adds the imported document as new. Each document takes the next result slot through
        /// resultIndex. The importer is disposed when the file is done, even on failure.
        /// </summary>
        private void importBilingual( int fileIndex, string fileName )
        {
            TranslationViewInfo foundView = null;
            IDocumentInfo foundDoc = null;

            IBilingualImporterSupportsUpdate importer = documentImportTasks[ fileIndex ].BilingualUpdater;
            if ( importer == null )
            {
                // Reached when ProcessItemsInBatch created no importer for the file.
                ProcessingNoncriticalException.Throw( "Unexpected extension, cannot import bilingual from this file type." );
            }
            #region IBilingualImporter done in separate method
            try
            {
                while ( importer.HasMoreFiles )
                {
                    // Incremented before the skip check, so a document the importer skips still
                    // takes a result slot, which keeps the slots aligned with totalStep.
                    ++resultIndex;

                    foundView = null;
                    foundDoc = null;
                    {
                        //Get the properties of a mbd BilingualRtfFilter: bug 1577274 (selects target language to import bilingualRTF)
                        #region Mbd doc has a container

                        importer.ImportLang = bilingualImportSettings.GetTargetLang( fileName );
                        // Language and guid are set before Import, so the importer reads the
                        // document for the chosen language and can assign the guid picked for a
                        // guidless file.
                        importer.DocumentGuid = bilingualImportSettings.GetDocumentGuidToSet( fileName );

                        // A file sent to all languages but given no single language is imported
                        // into the first target language. The settings are updated so the later
                        // lookups for this file in the loop see that language. Example: targets
                        // {de, fr} give 'de'.
                        if ( importer.ImportLang == null && bilingualImportSettings.GetImportToAllLang( fileName ) )
                        {
                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( targetLangCodes[ 0 ], true ) );
                            importer.ImportLang = targetLangCodes[ 0 ];
                        }

                        importer.Import();

                        // A skipped document only adds a report item; its result slot keeps
                        // Success false.
                        if ( importer.SkipCurrentDoc )
                        {
                            BilingualImportUpdateReportItem reportItem = importer.CreateReport();
                            if ( reportItem != null )
                            {
                                bilingualImportReport.SkippedFiles.Add( reportItem );
                            }

                            continue;
                        }
                        TranslationDocInfo docInfo = importer.TranslationDocInfo;

                        if ( docInfo == null )
                        {
                            ProcessingNoncriticalException.ThrowWithResID( "Project.BilingualImport.UpdateDocDataNotFound" );
                        }

                        // The name and guid rules apply only when the project can say which
                        // documents and views it contains.
                        if ( ExistsDocumentContainingProvider() )
                        {
                            #region Name checking
                            string ext = GetExtension(fileName).ToLower(CultureInfo.InvariantCulture);
                            bool foundDocInfo;
                            bool foundDocViewToUpdate;
                            string targetLangOfDocViewToUpdate;
                            string docNameOfDocViewToUpdate;

                            // Both lookups write into the same out variables; only the two found
                            // flags are used afterwards.
                            foundDocInfo = ProjectContainsTrDocument( docInfo.DocumentGuid, out docNameOfDocViewToUpdate, out targetLangOfDocViewToUpdate );
                            foundDocViewToUpdate = ProjectContainsView( docInfo.DocumentGuid, out docNameOfDocViewToUpdate, out targetLangOfDocViewToUpdate );

                            // && binds tighter than ||: the document is new when neither a
                            // document nor a view has its guid, or whenever guid overrides are in
                            // use.
                            if ( !foundDocInfo && !foundDocViewToUpdate || documentGuidOverrides != null )
                            {
                                isInImportMode = true;
                            }
                            else
                            {
                                isInImportMode = false;
                            }

                            // The flag goes to the helper's langIndependent argument: true when
                            // there are no overrides, false when there are.
                            bool useNextUniqueNameIfAmbiguous = ( documentGuidOverrides == null );

                            if (isInImportMode && setUniqueDocumentNames)
                            {
                                // The unique name is written to both the record and its document
                                // so that they agree.
                                docInfo.Name = docInfo.Document.Name = GetUniqueDocumentNameFromDocumentContainingProvider(typeof( TranslationDocument ), docInfo.Name, useNextUniqueNameIfAmbiguous, importer.ImportLang);
                            }
                            #endregion
                            #region GUID checking
                            // Applies only to MBDs imported as new into all languages in
                            // all-language mode. When overrides exist, the override for the file's
                            // first slot is used.
                            if ( ext == ".mbd" && currentTargetLang == null && isInImportMode && bilingualImportSettings.GetImportToAllLang( fileName ) && GenerateNewGuidInAllLangImport )
                            {
                                // when we use the all language look the document might be bilingual RTF, 
                                // and a new doc is created in a bilingual RTF import it would have the same GUID
                                // for the bilingual rtf format we have to spcify new guid
                                docInfo.DocumentGuid = documentGuidOverrides == null ? Guid.NewGuid() : documentGuidOverrides[ fileIndex, 0 ];
                            }
                            #endregion
                        }

                        // find the view to update
                        {
                            // A view with the same guid takes precedence over a document. The view
                            // is prepared for removal and the file is marked as overwriting, with
                            // the imported record listed. finalizeOperationInMainThread then
                            // commits or cancels the removal depending on the file's success.
                            foreach ( TranslationViewInfo viewInfo in ViewInfos )
                            {
                                if ( viewInfo.DocumentGuid == docInfo.DocumentGuid )
                                {
                                    foundView = viewInfo;
                                    documentImportTasks[ fileIndex ].IsOverwrittenDoc = true;
                                    List<IDocumentInfo> docInfos = new List<IDocumentInfo>();
                                    docInfos.Add( docInfo );
                                    overwrittenDocInfos[ fileIndex ] = docInfos; // closing of the view immediately below
                                    PrepareRemoveDocument( viewInfo );
                                    break;
                                }
                            }

                            // find the document to update
                            if ( foundView == null && documentGuidOverrides == null ) // if we override the guids then we don't want to update, just import everything
                            {
                                // A document with the same guid is updated in place. A document
                                // whose type is not 0 is refused unless import and export run on
                                // the server; the refusal shows a message and cancels the whole
                                // processing.
                                foreach ( IDocumentInfo di in TranslationInfos )
                                {
                                    if ( di.DocumentGuid == docInfo.DocumentGuid )
                                    {
                                        foundDoc = di; // UpdateDoc()
                                        if ( di is TranslationDocInfo && ( di as TranslationDocInfo ).TranslationDocumentType != 0 /* normal */ && !AppBase.Instance.ServerSideImportExport )
                                        {
                                            string s = RentaZoResourceManager.Instance.GetString("Project.MBDAlreadyImported.OnlineDocument");
                                            showMessageBoxFromBackgroundThread( s, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                                            throw new ProcessingCancelledException();
                                        }

                                        // A document in no view is closed on its own. One that
                                        // belongs to a view must pass assertCanUpdateBilingual and
                                        // is closed together with its views.
                                        if ( !IsTranslationDocumentInlcudedInView(di) )
                                        {
                                            CloseDocument( di );
                                        }
                                        else
                                        {
                                            assertCanUpdateBilingual();
                                            CloseDocumentAndRelatedViews( di );
                                        }

                                        break;
                                    }
                                }
                            }
                        }

                        // update a document
                        if ( foundView != null )
                        {
                            // Before the view is updated, each ProjectDocument member document
                            // listed in the view is closed.
                            if ( projectInfo is ProjectDocument )
                            {
                                foreach ( TranslationDocInfo trDoc in ( (ProjectDocument) projectInfo ).TranslationInfos )
                                {
                                    if ( GetDocument(foundView).ViewInfo.MemberDocuments.Contains( trDoc.DocumentGuid ) )
                                    {
                                        CloseDocument( trDoc );
                                    }
                                }
                            }

                            // The importer updates the view itself when it can; otherwise rows are
                            // matched by source guid. When not all rows matched, a message reports
                            // the counts. Example: 95 matched rows in a view of 100 rows put 95
                            // and 100 into the message.
                            if ( !importer.UpdateDocument( GetDocument(foundView) ) )
                            {
                                int updated = GetDocument(foundView).UpdateBySourceGuid( docInfo.Document, importer.CreatorToolVersion );
                                if ( updated != GetDocument(foundView).FullRowCount )
                                {
                                    string message;
                                    message = string.Format( RentaZoResourceManager.Instance.GetString( "Project.MBDImport.NotMatchedExactly" ), updated, GetDocument(foundView).FullRowCount );

                                    showMessageBoxFromBackgroundThread( message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                                }
                            }
                            // The language pair switches to the file's target language before the
                            // view is registered and saved.
                            currentLanguagePair = new LanguagePair( currentLanguagePair.Source, new Language(bilingualImportSettings.GetTargetLang( fileName )) );
                            AddViewInfo( foundView );
                            SaveDocument( foundView, foundView.Document );
                            // After saving, each member document of the view is opened in a
                            // disposable scope and its error list is refreshed.
                            if ( projectInfo is ProjectDocument )
                            {
                                foreach ( TranslationDocInfo trDoc in ( (ProjectDocument) projectInfo ).TranslationInfos )
                                {
                                    if ( GetDocument(foundView).ViewInfo.MemberDocuments.Contains( trDoc.DocumentGuid ) )
                                    {
                                        using ( TranslationDocumentScope td = new TranslationDocumentScope( trDoc, (ProjectDocument) projectInfo ) )
                                        {
                                            td.Document.RefreshAllErrorsFast();
                                            // (the current document keeps its record's segment statistics as its rows change: no status percent to recount)
                                        }
                                    }
                                }
                            }
                            // The view is closed, the importer finishes its update, and a report
                            // item is added to the updated list before the slot is marked
                            // successful.
                            CloseDocument( foundView );

                            importer.FinishImportAfterUpdatedDoc();

                            BilingualImportUpdateReportItem reportItem = importer.CreateReport();
                            if ( reportItem != null )
                            {
                                bilingualImportReport.Updated.Add( reportItem );
                            }

                            importResult[ resultIndex ].Success = true;
                        }
                        else
                        {
                            try
                            {
                                // Segment-by-segment update of a found document. The importer
                                // updates the opened document or, failing that, rows are matched
                                // by source guid; server projects first give the document the
                                // translation environment. The slot then records the imported
                                // record and guid. The document is post-processed, its record
                                // refreshed, saved, and passed to the
                                // afterUpdatedDocumentFromBilingual hook.
                                if ( importer.PreferUpdateDocumentSegmentBySegment && foundDoc != null )
                                {
                                    OpenDocument( foundDoc );
                                    if ( !importer.UpdateDocument( GetDocument(foundDoc) ) )
                                    {
                                        TranslationDocument td = GetDocument(foundDoc);
                                        if ( projectInfo is Networking.Common.ServerProject.ServerProjectInfo )
                                        {
                                            td.TranslationEnv = getTranslationEnvironment();
                                        }
                                        td.UpdateBySourceGuid( docInfo.Document, importer.CreatorToolVersion );
                                    }

                                    importer.FinishImportAfterUpdatedDoc();

                                    importResult[ resultIndex ].Success = true;
                                    importResult[ resultIndex ].TranslationDocInfo = docInfo;
                                    importResult[ resultIndex ].DocumentGuids[ 0 ] = docInfo.DocumentGuid;

                                    BilingualImportUpdateReportItem reportItem = importer.CreateReport();
                                    if ( reportItem != null )
                                    {
                                        bilingualImportReport.Updated.Add( reportItem );
                                    }

                                    GetDocument(foundDoc).PostProcessAfterBilingualImport( importer.CreatorToolVersion, ( importer is BiLingXliffImporter ) );
                                    // (the current document keeps its record's segment statistics as its rows change: no status percent to recount)

                                    // When the bilingual filter updates the translation status in the TranslationDoc,
                                    // we also like to update in TranslationDocInfo, so changes will be reflected in the
                                    // opened projects, and getting the status percent will return the proper values.
                                    UpdateTranslationInfo( foundDoc as TranslationDocInfo );

                                    SaveDocument( foundDoc, GetDocument(foundDoc) );

                                    afterUpdatedDocumentFromBilingual( foundDoc, GetDocument(foundDoc) );
                                }
                                else if ( !isInImportMode )
                                {
                                    // An existing document (isInImportMode false) without
                                    // segment-by-segment updating gets all its rows replaced by
                                    // the imported rows. For a ProjectDocument a changed row count
                                    // forces a full save and errors are refreshed. Both branches
                                    // record the existing record and guid in the slot, list the
                                    // document under ImportedAsNew and save it.
                                    OpenDocument( foundDoc );

                                    if ( projectInfo is ProjectDocument )
                                    {
                                        // Example: 120 segments in the record against 118 imported
                                        // rows forces a full save before the rows are replaced.
                                        if ( ( foundDoc as TranslationDocInfo ).AllSegmentCount != docInfo.Document.Accessor.AllRowCount )
                                        {
                                            ( foundDoc as TranslationDocInfo ).Document.SetFullSaveNeeded();
                                        }

                                        // (the record reads the statistics of the current document directly: no status events to listen to)
                                        // The found document takes the imported rows (its identity is its record's, and its
                                        // accessor and last-saved time follow the rows and the save).
                                        replaceRows( ( foundDoc as TranslationDocInfo ).Document, docInfo.Document );
                                        GetDocument(foundDoc).RefreshAllErrorsFast();
                                        // (the current document keeps its record's segment statistics as its rows change: no status percent to recount)

                                        importer.FinishImportAfterUpdatedDoc();

                                        importResult[ resultIndex ].Success = true;
                                        importResult[ resultIndex ].TranslationDocInfo = foundDoc;
                                        importResult[ resultIndex ].DocumentGuids[ 0 ] = foundDoc.DocumentGuid;

                                        GetDocument(foundDoc).PostProcessAfterBilingualImport( importer.CreatorToolVersion, ( importer is BiLingXliffImporter ) );

                                        UpdateTranslationInfo( foundDoc as TranslationDocInfo ); // Once for TranslationDoc
                                        SaveDocument( foundDoc, GetDocument(foundDoc) );

                                        BilingualImportUpdateReportItem reportItem = importer.CreateReport();
                                        if ( reportItem != null )
                                        {
                                            bilingualImportReport.ImportedAsNew.Add( reportItem );
                                        }

                                        afterUpdatedDocumentFromBilingual( foundDoc, GetDocument(foundDoc) );

                                        // Unregrister the activatiion/deactiviation events.
                                        // (the record reads the statistics of the current document directly: no status events to drop)
                                    }
                                    else
                                    {
                                        TranslationDocument td = GetDocument(foundDoc);
                                        // The found document takes the imported rows (its identity is its record's, its
                                        // path is read from the record, and its last-saved time follows the save).
                                        replaceRows( td, docInfo.Document );
                                        // (the current document keeps its record's segment statistics as its rows change: no status percent to recount)

                                        importer.FinishImportAfterUpdatedDoc();

                                        importResult[ resultIndex ].Success = true;
                                        importResult[ resultIndex ].TranslationDocInfo = foundDoc;
                                        importResult[ resultIndex ].DocumentGuids[ 0 ] = foundDoc.DocumentGuid;

                                        td.PostProcessAfterBilingualImport( importer.CreatorToolVersion, ( importer is BiLingXliffImporter ) );

                                        SaveDocument( foundDoc, td );

                                        BilingualImportUpdateReportItem reportItem = importer.CreateReport();
                                        if ( reportItem != null )
                                        {
                                            bilingualImportReport.ImportedAsNew.Add( reportItem );
                                        }

                                        afterUpdatedDocumentFromBilingual( foundDoc, td );
                                    }

                                    // Leaves the new-document code below; the finally block still
                                    // closes both documents.
                                    continue;
                                }
                                // New-document path. With no existing document, the subclass may
                                // refuse through assertCanAddNewDocumentToProject. When a document
                                // with this guid exists but is imported as new and a view includes
                                // it, the source segments must match by id. Its common
                                // configuration and abstract flag are carried over to the imported
                                // document.
                                if ( foundDoc == null )
                                {
                                    assertCanAddNewDocumentToProject();
                                }
                                else if ( foundDoc is TranslationDocInfo )
                                {
                                    // check for view containing the document
                                    if ( projectInfo is ProjectDocument )
                                    {
                                        if ( ( projectInfo as ProjectDocument ).IsTranslationDocumentIncludedInView( foundDoc.DocumentGuid ) )
                                        {
                                            if ( !( foundDoc as TranslationDocInfo ).Document.SourceSegmentMatchById( docInfo.Document ) )
                                            {
                                                ProcessingNoncriticalException.Throw( RentaZoResourceManager.Instance.GetString( "TranslationDocImportControler.SegmentStructureChangedViewsInvolved" ) );
                                            }
                                        }
                                    }

                                    docInfo.Document.CommonConfiguration = ( foundDoc as TranslationDocInfo ).Document.CommonConfiguration; // used for filter specific post-import actions later (the older FilterConfigUsedDuringImport: the same data.commonConfiguration)
                                    docInfo.IsAbstractDocument = ( foundDoc as TranslationDocInfo ).IsAbstractDocument;
                                }

                                // create projectless editor document and save it
                                // OR add document to project

                                importer.FinishImportAfterNewDoc();
                                // The importer has finished as a new document. The report lists it
                                // as new, the language pair switches to the file's target
                                // language, and the record is added to the project.
                                BilingualImportUpdateReportItem newDocReportItem = importer.CreateReport();
                                if ( newDocReportItem != null )
                                {
                                    bilingualImportReport.ImportedAsNew.Add( newDocReportItem );
                                }

                                currentLanguagePair = new LanguagePair( currentLanguagePair.Source, new Language(bilingualImportSettings.GetTargetLang( fileName )) );
                                AddTranslationInfo( docInfo, fileName );

                                importResult[ resultIndex ].Success = true;
                                importResult[ resultIndex ].TranslationDocInfo = docInfo;
                                importResult[ resultIndex ].DocumentGuids[ 0 ] = docInfo.DocumentGuid;

                                // For MBD importers the global function dumper list and error flag
                                // are reset. They are then filled from the document's error trace
                                // when that trace is not empty.
                                if ( importer is BiLingImporter )
                                {
                                    RentaZo.Controls.Diagnostics.FunctionDumper.FunctionList.Clear();
                                    RentaZo.Controls.Diagnostics.FunctionDumper.HasError = false;

                                    if ( fileName.EndsWith( ".after.mbd" ) ) // only dev, fake error
                                    {
                                        RentaZo.Controls.Diagnostics.FunctionDumper.HasError = true;
                                    }

                                    if ( docInfo.Document._data.ErrorTrace != null && docInfo.Document._data.ErrorTrace.Count > 0 )
                                    {
                                        RentaZo.Controls.Diagnostics.FunctionDumper.FunctionList = docInfo.Document._data.ErrorTrace;
                                        RentaZo.Controls.Diagnostics.FunctionDumper.HasError = true;
                                    }
                                }

                                // The document takes the guid of its record, which may have been
                                // replaced above, before post-processing.
                                docInfo.Document.DocumentGuid = docInfo.DocumentGuid; // from the TDI
                                docInfo.Document.PostProcessAfterBilingualImport( importer.CreatorToolVersion, ( importer is BiLingXliffImporter ) );// if not working with projects then the GUID in the source document may not have been read.

                                // A brand-new document is saved in full. So is one whose row count
                                // differs from the document or view with the same guid in a
                                // ProjectDocument.
                                if ( foundDoc == null && foundView == null )
                                {
                                    docInfo.Document.SetFullSaveNeeded();
                                }

                                if ( projectInfo is ProjectDocument )
                                {
                                    if ( foundDoc != null && ( foundDoc as TranslationDocInfo ).AllSegmentCount != docInfo.Document.Accessor.AllRowCount )
                                    {
                                        docInfo.Document.SetFullSaveNeeded();
                                    }

                                    if ( foundView != null && foundView.AllSegmentCount != docInfo.Document.Accessor.AllRowCount )
                                    {
                                        docInfo.Document.SetFullSaveNeeded();
                                    }
                                }

                                // Saved under its own record.
                                SaveDocument( docInfo, docInfo.Document );
                            }
                            catch ( Exception ex )
                            {
                                // The exception is stored in the current slot and rethrown, which
                                // ends the import of this file.
                                importResult[ resultIndex ].exception = ex;
                                throw ex;
                            }
                            finally
                            {
                                // Runs on success, on continue and on failure alike, so the
                                // imported document and the found document are closed in every
                                // case.
                                CloseDocument( docInfo );
                                if ( foundDoc != null )
                                {
                                    CloseDocument( foundDoc );
                                }
                            }

                        }
                    }
                    #endregion Mbd doc has a container
                } 	// while cycle: for importer.HasMoreFiles
            }     // try
            finally
            {
                // The importer is disposed once its documents are done, even when one of them
                // failed.
                if ( importer != null )
                {
                    importer.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the position of a code in targetLangCodes, using exact, case-sensitive
        /// comparison. Example: {de, fr, it} and 'fr' give 1. A missing code throws.
        /// </summary>
        private int getTargetLangIndex( string targetLang )
        {
            for ( int i = 0; i < targetLangCodes.Count; ++i )
            {
                if ( targetLangCodes[ i ] == targetLang )
                {
                    return i;
                }
            }

            throw new Exception( "Target lang not found." );
        }

        /// <summary>
        /// Marks an import as running, lets the base class process the files, then adds copies for
        /// further target languages. The flag is cleared even when an exception escapes.
        /// </summary>
        protected override void run()
        {
            ImportInProgress = true;

            try
            {
                base.run();
                ProcessAlternativeTargetLangs();
            }
            finally
            {
                ImportInProgress = false;
            }
        }

        /// <summary>
        /// Runs on the main thread before processing. It refreshes the resource container and
        /// collects the files and their converters through the folder dialog, the open-file dialog
        /// or the settings dialogs. It rebuilds the per-file arrays to match and asks about
        /// overwriting existing documents. It returns true to stop the operation (cancel, missing
        /// rule, refused overwrite) and false to go on.
        /// </summary>
        protected override bool prepareOperationInMainThreadWithProgressFormShown()
        {
            // Segmentation rules are refreshed for the source language. A missing container is
            // accepted only for bilingual imports.
            if ( ImportResourceContainer != null )
            {
                ImportResourceContainer.RefreshSourceSegmentationRules(currentLanguagePair.Source.LangCode);
            }
            else if ( importMode != ImportModeEnum.Bilingual )
            {
                throw new Exception( "ImportResourceContainer is null for a nonbilingual import mode." );
            }

            // Filter configurations are refreshed for ImportAs. The container cannot be null here,
            // because the check above has already thrown in that case.
            if ( importMode == ImportModeEnum.ImportAs )
            {
                ImportResourceContainer.RefreshFilterConfigs();
            }

            if ( ImportResourceContainer != null )
            {
                ImportResourceContainer.RefreshExportPathRules();
            }

            SortableBindingList<ImportableFile> importableFiles;

            if ( importMode == ImportModeEnum.ImportFolder ) 
            {
                // folder import. it has its own FileNames sequence columns, etc.
                ExportPath.ExportPathRule r = ImportResourceContainer.ProjectFolderExportPathRule;
                // Without a folder export rule, the folder import is stopped with an error
                // message.
                if (r == null ) 
                {
                    string message=RentaZoResourceManager.Instance.GetString("TranslationDocImporter.MissingExportPathRule");
                    MessageBox.Show( AppModel.Instance.MainWindow, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return true;
                }
                ImportFolderStructureForm dlg = new ImportFolderStructureForm(r, null); // null: every supported file type
                if ( dlg.ShowDialog() == DialogResult.OK) 
                {
                    // The folder dialog gives the file paths; each file gets the converter its extension points at.
                    importableFiles = new SortableBindingList<ImportableFile>();
                    // Each file gets the converter the factory picks from its path and remembers
                    // the folder it was found under. The dialog's rule and folder are kept for
                    // GetExportPath.
                    foreach ( string path in dlg.ImportableFiles )
                    {
                        importableFiles.Add( new ImportableFile( path, null, DocumentConverterFactory.GetConverter( path ) ) { RootPath = dlg.SelectedFolder } );
                    }
                    exportPathRule= dlg.SelectedExportPathRule;
                    selectedFolder=dlg.SelectedFolder;
                }
                else
                {
                    return true;
                }
            }
            else 
            {
                // The picked files replace items, and every per-file array is rebuilt with one
                // entry per picked file.
                if ( askFilesFromUser )
                {
                    string dummy;
                    string[] selectedFiles = getFileNamesFromUser( out dummy );
                    if ( selectedFiles == null || selectedFiles.Length == 0 )
                    {
                        return true;
                    }

                    items = new List<string>( selectedFiles );

                    importResult = new DocumentImportResult[ items.Count ];
                    importResult.Initialize();

                    for ( int i = 0; i < importResult.Length; ++i )
                    {
                        importResult[i].DocumentGuids = new Guid[targetLangCodes.Count];
                    }

                    documentImportTasks = new DocumentImportTask[ items.Count ];
                    documentImportTasks.Initialize();

                    overwrittenDocInfos =
                        new List<IDocumentInfo>[ items.Count ];

                    if ( dummy != null )
                    {
                        for ( int i = 0; i < importResult.Length; i++ )
                        {
                            documentImportTasks[ i ].ConverterName = dummy;
                        }
                    }
                }

                // The file export rule is reset and then taken from the container when there is
                // one.
                exportPathRule=null;
                if ( ImportResourceContainer!= null )
                {
                    exportPathRule = ImportResourceContainer.ProjectFileExportPathRule;
                }

                // Snapshot of the current converter choices for the settings form. When the
                // constructor got an empty list, the task array is null and every entry stays
                // null.
                string[] converterNames = new string[ items.Count ];
                object[] filterConfigs = new object[ items.Count ];
                if ( documentImportTasks != null )
                {
                    for ( int i = 0; i < documentImportTasks.Length; ++i )
                    {
                        converterNames[ i ] = documentImportTasks[ i ].ConverterName;
                        filterConfigs[ i ] = documentImportTasks[ i ].FilterConfig;
                    }
                }

                // Created for its file-type checks even when it is not shown.
                MultiDocImportSettingsForm dlg = new MultiDocImportSettingsForm( items, converterNames, filterConfigs, ( importMode == ImportModeEnum.ImportAs ), projectNameProvider);

                // ImportAs for Reference Documents: should check document type by selected option.

                if (importMode == ImportModeEnum.ImportAs && dlg.FilesWithSameFileType())
                {
                    // ImportAs with a single file type: one converter dialog, preset with the
                    // first file's converter and showing the first file, configures the converter
                    // for every file. items and the arrays are kept as they are, and the overwrite
                    // check decides the result.
                    string filename = items[0];
                    IDocumentConverter converter = null;
                    if (converterNames != null && !String.IsNullOrEmpty(converterNames[0]))
                    {
                        converter = DocumentConverterFactory.GetConverterByFilterName(converterNames[0]);
                    }

                    using ( ConverterConfigForm firstDialog = new ConverterConfigForm(filename, converter, projectNameProvider, items.ToArray()) )
                    {
                        if ( firstDialog.ShowDialog() == DialogResult.OK )
                        {
                            for ( int i = 0; i < items.Count; ++i )
                            {
                                documentImportTasks[ i ].ConverterName = firstDialog.ConfiguredConverter.FilterName;
                                documentImportTasks[ i ].ConfiguredConverter = firstDialog.ConfiguredConverter;
                            }

                            if (checkDocumentsToImport(items, importMode ) )
                            {
                                // user didn't cancel the progress and the predefined files are correct
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else if ( ( importMode == ImportModeEnum.ImportAs || dlg.HasUnrecognizedFile || dlg.HasMustConfigureConverter ) &&
                    !Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                {
                    // The settings dialog is shown for ImportAs with mixed types, for unrecognised
                    // files, or when a converter must be configured, unless running
                    // non-interactively. Its files replace the current list below.
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        importableFiles = dlg.ImportableFiles;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // check the filenames from a message bug 1725073
                    if ( checkDocumentsToImport( items, importMode ) )
                    {
                        // user didn't cancel the progress and the predefined files are correct
                        // for non-TMX documents.
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // Reached only after the folder dialog or the settings dialog. items and every
            // per-file array are rebuilt from the chosen files in their order, with their
            // converter names and configured converters. FilterConfig is left null for all files.
            items = new List<string>();

            importResult = new DocumentImportResult[ importableFiles.Count ];
            importResult.Initialize();

            for ( int i = 0; i < importResult.Length; ++i )
            {
                importResult[ i ].DocumentGuids = new Guid[ targetLangCodes.Count ];
            }

            documentImportTasks = new DocumentImportTask[ importableFiles.Count ];
            documentImportTasks.Initialize();

            overwrittenDocInfos =
                new List<IDocumentInfo>[ importableFiles.Count ];

            for ( int i = 0; i < importableFiles.Count; ++i )
            {
                items.Add( importableFiles[ i ].FullPath );
                documentImportTasks[ i ].ConverterName = importableFiles[ i ].ConverterName;
                documentImportTasks[ i ].ConfiguredConverter = importableFiles[ i ].SetDocumentConverter;
            }

            // checkDocumentsToImport returns true to go on, which is inverted into this method's
            // 'stop' result.
            if ( checkDocumentsToImport( items, importMode ) )
            {
                // user didn't cancel the progress and the predefined files are correct
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Each file of the batch is imported by addTranslationDocumentCore, with its index into
        /// items and the per-file arrays.
        /// </summary>
        protected override void processFile( int fileIndex, string fileName )
        {
            addTranslationDocumentCore( fileIndex, fileName );
        }

        /// <summary>
        /// Resource text used as the summary template of the processing report.
        /// </summary>
        protected override string summaryTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString( "TranslationDocImporter.SummaryTemplate" ); }
        }

        protected override string footerTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString( "Project.ImportedFiles" ); }
        }

        protected override void handleCancel()
        {
            base.handleCancel();

            // 082's current controller has no cancel of its own (it stops through the progress
            // context it was made with), so it is only dropped here.
            convertController = null;
        }

        /// <summary>
        /// Sum of the sizes in bytes of all files. A path containing '.pxf' or '.ppf', ignoring
        /// case, counts the size of its entry in the package instead. Example: files of 1,000 and
        /// 2,500 bytes give 3,500. FileInfo.Length throws when a file no longer exists.
        /// </summary>
        protected override long calculateMaxProgress()
        {
            long progress = 0; // long because filesizes are checked

            for ( int i = 0; i < items.Count; ++i )
            {
                // pick the file size of any file within a package file - yeah, it's a Hack.
                if ( items[ i ].IndexOf( ".pxf", StringComparison.OrdinalIgnoreCase ) != -1 ||
                    items[ i ].IndexOf( ".ppf", StringComparison.OrdinalIgnoreCase ) != -1 )
                {
                    progress += TransitPackageImportController.getEntrySizeInPXF( items[ i ] );
                }
                else
                {
                    FileInfo fi = new FileInfo( items[ i ] );
                    progress += fi.Length;
                }
            }

            return progress;
        }

        /// <summary>
        /// Same measure as calculateMaxProgress for a single file, so the per-file amounts add up
        /// to the maximum.
        /// </summary>
        protected override long getFileProgress( int fileIndex, string item )
        {
            // pick the file size of any file within a package file - yeah, it's a Hack.
            if ( item.IndexOf( ".pxf", StringComparison.OrdinalIgnoreCase ) != -1 ||
                item.IndexOf( ".ppf", StringComparison.OrdinalIgnoreCase ) != -1 )
            {
                return TransitPackageImportController.getEntrySizeInPXF( item );
            }

            FileInfo fi = new FileInfo( item );
            return fi.Length;
        }

        /// <summary>
        /// Runs on the main thread at the end. For each file that overwrites documents, their
        /// removal is committed if the file succeeded and cancelled otherwise. The bilingual report
        /// is shown when it has items in interactive bilingual mode, and the document refresh
        /// events held back in the constructor are resumed.
        /// </summary>
        protected override void finalizeOperationInMainThread()
        {
            if ( items != null && successPerFiles != null )
            {
                for ( int i = 0; i < items.Count; ++i )
                {
                    // documentImportTasks and overwrittenDocInfos are indexed with the item index,
                    // so both must be at least as long as items. A file marked as overwriting must
                    // have a non-null list.
                    if ( documentImportTasks[ i ].IsOverwrittenDoc ) // only set for non-bilingual imports; in this case, the following will load correctly, too
                    {
                        if ( successPerFiles[ i ] )
                        {
                            foreach ( IDocumentInfo td in overwrittenDocInfos[ i ] )
                            {
                                CommitRemoveDocument( td );
                            }
                        }
                        else
                        {
                            foreach ( IDocumentInfo td in overwrittenDocInfos[ i ] )
                            {
                                CancelRemoveDocument( td );
                            }
                        }
                    }
                }
            }

            convertController = null;

            if ( importMode == ImportModeEnum.Bilingual && bilingualImportReport != null &&
                bilingualImportReport.HasAnyItems() && !Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment)
            {
                new BilingualImportUpdateReportForm( bilingualImportReport ) { Owner = ownerForm }.ShowDialog(ownerForm);
            }

            GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
        }

        /// <summary>
        /// Examines the whole batch. Bilingual mode sorts files by extension and creates one
        /// importer per file. It then runs the MBD, XLIFF and RTF checks, which record a target
        /// language, a guid or a skip per file, and enlarges importResult when files hold several
        /// documents. The other modes skip the application's own bilingual XLIFF files. Returns
        /// true to stop the operation, false to go on.
        /// </summary>
        protected override bool ProcessItemsInBatch()
        {
            List<string> bilXliffCollection = new List<string>();

            // In case of Bilingual generate BiLingXliffImporters and validate the files.
            List<string> lDocsMbd = new List<string>();
            List<string> lDocsRtf = new List<string>();
            List<string> lDocsXliff = new List<string>();
            string message;
            // Result slots needed: one per file, plus one for each extra document in
            // multi-document XLIFF and Two-Column RTF files.
            int totalStep = items.Count;
        
            switch ( importMode )
            {
                case ImportModeEnum.Bilingual:
                {                   
                    #region Bilingual
                    // Bilingual imports start in single-language mode; the checks below switch to
                    // all languages only for files sent there.
                    importToMultipleTargetLangs = false;
                    BiLingualImportOptionForm optionForm = null;

                    appendProgressLine( RentaZoResourceManager.Instance.GetString( "Project.BilingualRTFUpdate.ProgressTextExaminingFiles" ) );
                    appendProgressLine( "" );

                    #region Document loading, Grouping and Guid check

                    // Skipped files are left out. The extension of the mapped name decides the
                    // group. Any extension other than .mbd, .doc, .rtf, .xlf, .xlif, .xliff or
                    // .xlz throws and stops the batch.
                    for ( int j = 0; j < items.Count; ++j )
                    {
                        if ( documentImportTasks[ j ].Skip )
                        {
                            continue;
                        }

                        string docExt = System.IO.Path.GetExtension(GetDocName(items[j])).ToLower(CultureInfo.InvariantCulture);
                        switch ( docExt )
                        {
                            case ".mbd": lDocsMbd.Add( items[ j ] ); documentImportTasks[ j ].IsBilingual = true; break;
                            case ".doc":
                            case ".rtf": lDocsRtf.Add( items[ j ] ); documentImportTasks[ j ].IsBilingual = true; break;
                            case ".xlf":
                            case ".xlif":
                            case ".xliff":
                            case ".xlz": lDocsXliff.Add( items[ j ] ); documentImportTasks[ j ].IsBilingual = true; break;
                            default: ProcessingNoncriticalException.Throw( "Unexpected extension, cannot import bilingual document from this file type." ); break;
                        }

                        // Create the IBilingual Importer.
                        documentImportTasks[ j ].BilingualUpdater = createBilingualImporter( items[ j ] );
                    }
                    
                    // Groups of MBD files for the option form, keyed by path. Each value starts
                    // with the file name, followed by the data shown for that group: document
                    // type, language, name and guid.
                    Dictionary<string, List<object>> notPartMbd = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherViewGuidMbd = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> notPartWithoutGuidMbd = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherDocGuidMbd = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherLangWithoutGuidMbd = new Dictionary<string, List<object>>();

                    // Overrides apply to new documents only. Any override guid already used by a
                    // view or document in the project stops the batch with an exception.
                    if ( documentGuidOverrides != null )
                    {
                        string foundViewName = null;
                        string foundViewTargetLang = null;
                        string foundDocName = null;
                        string foundDocTargetLang = null;
                        foreach ( Guid g in documentGuidOverrides )
                        {
                            if ( this.ProjectContainsView( g, out foundViewName, out foundViewTargetLang ) ||
                                    this.ProjectContainsTrDocument( g, out foundDocName, out foundDocTargetLang ) )
                            {
                                throw new Exception( "When document guid overrides are specified no bilingual updates are supported." );
                            }
                        }
                    }

                    foreach ( String fileName in lDocsMbd )
                    {
                        // Only the package's document record is read here, for its guid and its
                        // name.
                        RentaZo.Migration.Document.LegacyTranslationDocInfo docInfo = BiLingImporter.ReadTranslationDocInfoFromMbd( File.OpenRead( fileName ) ); // the package's record

                        bool foundDocView = false;
                        string vName = null;
                        string vTargetLang = null;
                        Guid vGuid = Guid.Empty;
                        bool foundTrDoc = false;
                        string dName = null;
                        string dTargetLang = null;
                        Guid dGuid = Guid.Empty;

                        if ( documentGuidOverrides == null )
                        {
                            // With a guid: a view or document with that guid goes to
                            // otherDocGuidMbd with its type, language and name. Otherwise the file
                            // is not part of the project and goes to notPartMbd.
                            if ( docInfo.DocumentGuid != Guid.Empty ) // Check case 1,2
                            {
                                if ( ( foundDocView = ProjectContainsView( docInfo.DocumentGuid, out vName, out vTargetLang ) ) ) // Check case 1
                                {
                                    otherDocGuidMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), BilingDocType.View, new Language( vTargetLang ), vName } );
                                }
                                else if ( ( foundTrDoc = ProjectContainsTrDocument( docInfo.DocumentGuid, out dName, out dTargetLang ) ) ) // Check case 1
                                {
                                    otherDocGuidMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), BilingDocType.Document, new Language( dTargetLang ), dName } );
                                }
                                else // Check case 2
                                {
                                    notPartMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), docInfo.Name } );
                                }
                            }
                            else
                            {
                                // A subclass may leave guidless files out entirely; such a file
                                // then gets no group and no settings.
                                if ( !CanImportUpdateWithoutGuid( fileName ) ) // if Circuit button have been pressed before, skiping...
                                {
                                    continue;
                                }

                                // Specialities: In case of SelectedLangMode GUIDless Mbds can use only their own LANG to import.
                                if ( isSelectedLangMode )
                                {
                                    // In selected-language mode a guidless file is matched by
                                    // name, in the current target language only; a match records
                                    // the found guid to update.
                                    if ( ( foundDocView = ProjectContainsView( docInfo.Name, currentTargetLang, out vGuid, out vName ) ) ) // Check type in both cases
                                    {
                                        otherViewGuidMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), BilingDocType.View, new Language( currentTargetLang ), vName, vGuid } );
                                    }
                                    else
                                        if ( ( foundTrDoc = ProjectContainsTrDocument( docInfo.Name, currentTargetLang, out dGuid, out dName ) ) ) // Check type in both cases
                                        {
                                            otherViewGuidMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), BilingDocType.Document, new Language( currentTargetLang ), dName, dGuid } );
                                        }
                                        else // Differentiate case 3-4
                                        {
                                            otherLangWithoutGuidMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), docInfo.Name } );
                                        }
                                }
                                else
                                {
                                    // In case of AllLangMode Mbds without Guid can be imported to all target Langs 
                                    // without any further check.
                                    notPartWithoutGuidMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), docInfo.Name } );
                                }
                            }
                        }
                        else
                        {
                            // for server (which works with a document guid array for the files rather than a document info guid) -> add always to case 2
                            notPartMbd.Add( fileName, new List<object> { Path.GetFileName( fileName ), docInfo.Name } );
                        }

                        // A single MBD is settled here with message boxes. Several MBDs, or the
                        // skip flag, are settled after this loop by the option form or the name
                        // rule.
                        if ( lDocsMbd.Count <= 1 && !skipLanguageHandlingCheckForMbds ) // in case of multiple files it will be handled by the BilingualImportOptionForm not here
                        {
                            if ( !foundDocView && !foundTrDoc )
                            {
                                #region Differentiate Bilingirs
                                // GUIDless + NOT_PART + WithoutGuid || !AutoUpdateBiling && NOT_PART + WithGuid || NOT_PART + NO_GUID
                                // Both manual case always need a check from user!

                                if ( !CanImportToProject( fileName ) ) // if Circuit button have been pressed later, skiping...
                                {
                                    continue;
                                }

                                // The file is not in the project, so it is imported as new. Before
                                // this point a subclass may refuse through CanImportToProject,
                                // which leaves the file without settings.
                                isInImportMode = true;
                                if ( isSelectedLangMode ) // If SelectedLangMode is active
                                {
                                    if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                        throw new UnexpectedExecutionPathException();
                                    // Guidless/GuidfulFalse && NOT_PART + WithoutGuid
                                    if ( docInfo.DocumentGuid != Guid.Empty ) // its only the circuit change the target lang
                                    {
                                        // Whatever the answer, the file is imported into the
                                        // current target language. A Yes in a project with several
                                        // targets also turns on copies for the other target
                                        // languages.
                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.SelectedLang.NotPart.MessageBox.Message" ); // Import to circuit target lang?
                                        if ( targetLangCodes.Count == 1 ||
                                            showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
                                        {
                                            if ( targetLangCodes.Count > 1 )
                                            {
                                                importToMultipleTargetLangs = true;
                                            }
                                        }

                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( currentTargetLang, importToMultipleTargetLangs ) );
                                    }
                                    else
                                    {
                                        // A guidless file whose name is already used by a view or
                                        // document is imported as new, under a fresh guid, only
                                        // after the user agrees; otherwise it is skipped.
                                        if ( ProjectContainsView( docInfo.Name ) || ProjectContainsTrDocument( docInfo.Name ) )
                                        {
                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.SelectedLang.NotPartInCurrentTargetLang.WithoutGuid.MessageBox.Message" );
                                            if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
                                            {
                                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( currentTargetLang, importToMultipleTargetLangs, Guid.NewGuid() ) );
                                            }
                                            else
                                            {
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                            }
                                        }
                                        else
                                        {
                                            // Guidless + NOT_PART + WithoutGuid
                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( currentTargetLang, importToMultipleTargetLangs, Guid.NewGuid() ) );
                                        }
                                    }
                                    continue;
                                }
                                else
                                {
                                    // All-language mode. A file with a guid goes to every target
                                    // language when automatic import is on, when the project has
                                    // one target, or when the user agrees; otherwise it is
                                    // skipped. A guidless file is refused with a message.
                                    if ( docInfo.DocumentGuid != Guid.Empty )
                                    {
                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.NotPart.MessageBox.Message" ); // Import to all target lang?
                                        if ( AutoImportBilingToAllTargetLangs || targetLangCodes.Count == 1 ||
                                            showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( null, true ) );
                                            importToMultipleTargetLangs = true;
                                        }
                                        else
                                        {
                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                        }
                                    }
                                    else
                                    {
                                        if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                            throw new UnexpectedExecutionPathException();
                                        // Guidless + NOT_PART + NoGuid
                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.NotPart.WithoutGuid.MessageBox.Message" );
                                        showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Information );
                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                    }
                                    continue;
                                }
                                #endregion
                            }

                            // VIEW_GUID + OTHER_VIEW_GUID + WithGuid && !AutoUpdateBiling || GUIDless || NoGuid
                            if ( foundDocView )
                            {
                                #region Differentiate Importers
                                // A view with the file's guid or name exists, and the file updates
                                // it. Selected-language mode picks a message by whether the view's
                                // language equals the current one and by the number of target
                                // languages. Yes records the view's language (and, for guidless
                                // files, the view's guid); No skips the file.
                                if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                    throw new UnexpectedExecutionPathException();
                                isInImportMode = false;
                                if ( isSelectedLangMode ) // If SelectedLangMode is active
                                {
                                    // situation : Target Lang = Target Lang
                                    if ( docInfo.DocumentGuid != Guid.Empty )
                                    {
                                        if ( vTargetLang == currentTargetLang ) // Circuit choose the already existing lang
                                        {
                                            if ( targetLangCodes.Count == 1 )
                                            {
                                                message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.View.BilingProj.MessageBox.Message" );
                                            }
                                            else
                                            {
                                                message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.View.MiltilingProj.MessageBox.Message" );
                                            }
                                            if ( showMessageBoxFromBackgroundThread(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
                                            {
                                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( vTargetLang, false ) );
                                                continue;
                                            }
                                            else
                                            {
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                            }
                                        }
                                        else // Circuit choose an other lang double check it
                                        {
                                            if ( targetLangCodes.Count == 1 )
                                            {
                                                message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.DifferentLang.View.BilingProj.MessageBox.Message" );
                                            }
                                            else
                                            {
                                                message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.DifferentLang.View.MiltilingProj.MessageBox.Message" ), new Language( vTargetLang ).LongName );
                                            }

                                            if (showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                            {
                                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( vTargetLang, false ) );
                                                continue;
                                            }
                                            else
                                            {
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                            }
                                        }
                                    }
                                    else // Situatuion "Lang with No Guid"
                                    {
                                        // Circuit choose else Target Lang
                                        if ( targetLangCodes.Count == 1 )
                                        {
                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.View.BilingProj.MessageBox.Message" );
                                        }
                                        else
                                        {
                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.View.MiltilingProj.MessageBox.Message" );
                                        }
                                        if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( currentTargetLang, false, vGuid ) );
                                            continue;
                                        }
                                        else
                                        {
                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                        }
                                    }
                                }
                                else // If AllLang is active
                                {
                                    // Situation : guid_true && OTHER_VIEW + WithGuid
                                    if ( docInfo.DocumentGuid != Guid.Empty )
                                    {
                                        // All-language mode with a guid: the update goes to the
                                        // view's language after the user agrees. A guidless file
                                        // is refused with a message and skipped.
                                        if ( targetLangCodes.Count == 1 )
                                        {
                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.View.BilingProj.MessageBox.Message" );
                                        }
                                        else
                                        {
                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.View.MultilingProj.MessageBox.Message" ), new Language( vTargetLang ).LongName );
                                        }

                                        if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( vTargetLang, false ) );
                                            continue;
                                        }
                                        else
                                        {
                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                        }
                                    }
                                    else // Situatuion Guidless Mbd && VIEW + Whatever
                                    {
                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.NotPart.WithoutGuid.MessageBox.Message" );
                                        showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Information );
                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                    }
                                    continue;
                                }
                                #endregion
                            }

                            // DOC_GUID + OTHER_DOC_GUID + WithGuid && !AutoUpdateBiling || GUIDless || NoGuid
                            if ( foundTrDoc && CanUpdateFromBilingual( fileName ) )
                            {
                                #region Differentiate Importers
                                // A document with the file's guid or name exists and subclasses
                                // allow updates from bilingual files. The questions mirror those
                                // for views, recording the document's language or guid. In
                                // all-language mode AutoUpdateBiling answers yes without asking.
                                isInImportMode = false;
                                if ( isSelectedLangMode ) // If SelectedLangMode is active
                                {
                                    if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                        throw new UnexpectedExecutionPathException();
                                    if ( docInfo.DocumentGuid != Guid.Empty )
                                    {
                                        // situation : Target Lang = Target Lang
                                        if ( dTargetLang == currentTargetLang ) // Circuit choose the already existing lang
                                        {
                                            if ( targetLangCodes.Count == 1 )
                                            {
                                                message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.Doc.BilingProj.MessageBox.Message" );
                                            }
                                            else
                                            {
                                                message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.Doc.MultilingProj.MessageBox.Message" );
                                            }
                                            if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                            {
                                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( dTargetLang, false ) );
                                            }
                                            else
                                            {
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                            }
                                        }
                                        else // Circuit choose an other lang double check it
                                        {
                                            if ( targetLangCodes.Count == 1 )
                                            {
                                                message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.DifferentLang.Doc.BilingProj.MessageBox.Message" );
                                            }
                                            else
                                            {
                                                message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.DifferentLang.Doc.MultilingProj.MessageBox.Message" ), new Language( dTargetLang ).LongName );
                                            }
                                            if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                            {
                                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( dTargetLang, false ) );
                                            }
                                            else
                                            {
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                            }
                                        }
                                    }
                                    else// Situatuion "Lang with No Guid"
                                    {
                                        // Circuit choose else Target Lang
                                        if ( targetLangCodes.Count == 1 )
                                        {
                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.Doc.BilingProj.MessageBox.Message" );
                                        }
                                        else
                                        {
                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.CurrentLang.Doc.MultilingProj.MessageBox.Message" );
                                        }
                                        if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( currentTargetLang, false, dGuid ) );
                                        }
                                        else
                                        {
                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                        }
                                        continue;
                                    }
                                }
                                else // If AllLang is active
                                {
                                    if ( docInfo.DocumentGuid != Guid.Empty )
                                    {
                                        if ( targetLangCodes.Count == 1 )
                                        {
                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.Doc.BilingProj.MessageBox.Message" );
                                        }
                                        else
                                        {
                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.Doc.MultilingProj.MessageBox.Message" ), new Language( dTargetLang ).LongName );
                                        }

                                        if (AutoUpdateBiling || showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( dTargetLang, false ) );
                                        }
                                        else
                                        {
                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                        }
                                    }
                                    else // Situatuion Guidless Mbd && OTHER_DOC + WithoutGuid
                                    {
                                        if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                            throw new UnexpectedExecutionPathException();
                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.MbdImport.AllLang.NotPart.WithoutGuid.MessageBox.Message" );
                                        showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Information );
                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                    }
                                    continue;
                                }
                                #endregion
                            }
                        }// Processing one Mbd control part
                    }

                    // Several MBDs, or the skip flag: the decisions come from the option form, or
                    // from the file names, instead of per-file questions.
                    if ( lDocsMbd.Count > 1 || skipLanguageHandlingCheckForMbds ) // In case of single mbd processing has done
                    {
                        BiLingualImportInfo bilingualImportInfo =
                            new BiLingualImportInfo( currentTargetLang, BiLingualImportMode.Mbd, targetLangCodes.Count > 1 );

                        // The groups are added in this order, each entry carrying the data
                        // collected above.
                        bilingualImportInfo.AddFileGroup( otherLangWithoutGuidMbd );
                        bilingualImportInfo.AddFileGroup( otherViewGuidMbd );
                        bilingualImportInfo.AddFileGroup( notPartMbd );
                        bilingualImportInfo.AddFileGroup( otherDocGuidMbd );
                        bilingualImportInfo.AddFileGroup( notPartWithoutGuidMbd );

                        if ( !skipLanguageHandlingCheckForMbds )
                        {
                            if (Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment)
                                throw new UnexpectedExecutionPathException();
                            // The form runs on the main window's thread; a cancel stops the batch.
                            if (ExecuteInMainWindowThreadDlgResult(
                                delegate
                                {
                                    optionForm = new BiLingualImportOptionForm(bilingualImportInfo);
                                    return optionForm.ShowDialog(progressForm);
                                }) == DialogResult.OK)
                            {
                                // Every item is walked with its index, so i matches
                                // documentImportTasks. A file with no language is skipped unless
                                // it goes to all languages, which also turns on copies in every
                                // target language. A file with a language keeps the guid chosen
                                // for a guidless document, when there is one.
                                int i = 0;
                                foreach (string fileName in items)
                                {
                                    if (optionForm.Settings.GetTargetLang(fileName) == null)
                                    {// For all lang
                                        if (!optionForm.Settings.GetImportToAllLang(fileName))
                                        {
                                            documentImportTasks[i].Skip = true;
                                        }
                                        else
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings(fileName, new BiLingualImportSettings(null, true));
                                            importToMultipleTargetLangs = true;
                                        }
                                    }
                                    else // For specifig lang
                                    {
                                        Guid idForGuidlessDoc = optionForm.Settings.GetDocumentGuidToSet(fileName);
                                        if (idForGuidlessDoc.Equals(Guid.Empty))
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings(fileName, new BiLingualImportSettings(optionForm.Settings.GetTargetLang(fileName), false));
                                        }
                                        else
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings(fileName, new BiLingualImportSettings(optionForm.Settings.GetTargetLang(fileName), false, optionForm.Settings.GetDocumentGuidToSet(fileName)));
                                        }
                                    }
                                    i++;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // The collection is rebuilt, dropping earlier settings, and each item
                            // gets the language from its name prefix for a single-language import.
                            bilingualImportSettings = new BiLingualImportSettingsCollection();
                            for (int i = 0; i < items.Count; i++)
                            {
                                String mbdName = Path.GetFileName(items[i]);
                                String tlSpecificTargetLanguage = mbdName.Substring(0, mbdName.IndexOf('#'));

                                bilingualImportSettings.AddOrUpdateSettings(items[i], new BiLingualImportSettings(tlSpecificTargetLanguage, false));
                            }
                        }
                    }
                    #endregion

                    #region Xliff

                    // XLIFF groups for the option form. Keys are the path plus '#id:#' plus the
                    // document guid, so one file can appear once per contained document.
                    // CreateMultipleXliffImportSettings splits the key back apart.
                    Dictionary<string, List<object>> otherLangWithGuidXliff = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherLangWithoutGuidXliff = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> notPartXliff = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherViewGuidXliff = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherViewWithoutGuidXliff = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherDocGuidXliff = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherDocWithoutGuidXliff = new Dictionary<string, List<object>>();
                    // Guids already seen across all XLIFF files. A guid seen again goes to
                    // duplicatedDocs with its document name and is reported after the option form.
                    List<Guid> processedDocGuids = new List<Guid>();
                    Dictionary<Guid, String> duplicatedDocs = new Dictionary<Guid, String>();

                    #region Open Xliffs and group them
                    // XLIFF check if every file has the same guid and returns: count(fullxliffs), count(xliffs with 3.65)  
                    bool manyXliffDoc = ( lDocsXliff.Count > 1 );
                    List<String> unknownOriginFiles = new List<String>();
                    List<String> knownOriginDocRefFiles = new List<String>();
                    foreach ( String fileName in lDocsXliff )
                    {
                        // Files not produced by this application are listed in
                        // otherLangWithGuidXliff and sorted into unknown origin or
                        // reference-document origin. Both lists are skipped with a message after
                        // the loop.
                        ImportPolicyBase.BilingXliffOrigin docType = ImportPolicyBase.VerifyOrigin( fileName, Path.GetExtension( fileName ) );
                        #region Xliff origin is not our own
                        if ( docType != ImportPolicyBase.BilingXliffOrigin.RentaZoBiling )
                        {
                            otherLangWithGuidXliff.Add( fileName, new List<object> { Path.GetFileName( fileName ) } );
                            if ( docType == ImportPolicyBase.BilingXliffOrigin.Unknown )
                            {
                                unknownOriginFiles.Add( fileName );
                            }
                            else
                            {
                                knownOriginDocRefFiles.Add( fileName );
                            }
                        }
                        #endregion
                        #region Xliff origin is our own
                        else
                        {
                            List<KeyValuePair<Guid, String>> keyDocNameCollection;
                            try
                            {
                                // An XML syntax error warns, skips the file and moves on to the
                                // next one.
                                keyDocNameCollection = BiLingXliffImporter.GetContainedDocGuidsAndNames( fileName, GetDocExetension( fileName ) );
                            }
                            catch ( System.Xml.XmlException ex )
                            {
                                HandleXliffXmlSyntaxError( fileName, lDocsXliff.Count, ex );
                                continue;
                            }
                            LanguagePair xliffLangPair = BiLingXliffImporter.GetLanguagePair( fileName, GetDocExetension( fileName ) );
                            // Subclasses may reject a file's guids or language pair; by default
                            // both are accepted. A rejected file gets no group and no settings.
                            if ( !( XliffGuidsAreCorrect( keyDocNameCollection, fileName ) && XliffLangPairIsCorrect( xliffLangPair, fileName ) ) )
                            {
                                continue;
                            }

                            // From the first file that holds several documents on, the grouping
                            // branch is used even when there is only one XLIFF file.
                            if ( !manyXliffDoc && keyDocNameCollection.Count > 1 )
                            {
                                manyXliffDoc = true;
                            }

                            // Example: a file with three documents adds two result slots.
                            if ( keyDocNameCollection.Count > 1 )
                            {
                                totalStep += keyDocNameCollection.Count - 1;
                            }

                            // Declared per file, so lookup results can carry over between the
                            // documents of one file when a lookup is not repeated.
                            bool foundDocViewToUpdate = false;
                            string docTargetLang = null;
                            string docNameToUpdate = null;
                            Guid confirmedGuidToUpdateWith = Guid.Empty;
                            bool foundDocToUpdate = false;
                            string docNameOfDocViewToUpdate = null;
                            string targetLangOfDocViewToUpdate = null;
                            Guid guidToUpdateDoc = Guid.Empty;

                            foreach ( KeyValuePair<Guid, String> doc in keyDocNameCollection ) // XLIFF cycle // namespaced <doc> tags from one xliff
                            {
                                Guid docGuidToUpdate = doc.Key;
                                bool guidLess = ( docGuidToUpdate == Guid.Empty );

                                #region Guid check / type check
                                // Documents with a guid are looked up by guid, a view first.
                                // Guidless documents are looked up by name in the XLIFF's target
                                // language, which also returns the guid to update with. Guidless
                                // lookups are not supported non-interactively.
                                if ( docGuidToUpdate != Guid.Empty )
                                {
                                    foundDocViewToUpdate = ProjectContainsView( docGuidToUpdate, out docNameToUpdate, out docTargetLang );
                                    if ( !foundDocViewToUpdate )
                                    {
                                        foundDocToUpdate = ProjectContainsTrDocument( docGuidToUpdate, out docNameOfDocViewToUpdate, out targetLangOfDocViewToUpdate );
                                    }
                                }
                                else
                                {
                                    if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                        throw new UnexpectedExecutionPathException();
                                    foundDocViewToUpdate = ProjectContainsView( doc.Value, xliffLangPair.Target.LangCode, out confirmedGuidToUpdateWith, out docNameToUpdate );
                                    if ( !foundDocViewToUpdate )
                                    {
                                        foundDocToUpdate = ProjectContainsTrDocument( doc.Value, xliffLangPair.Target.LangCode, out guidToUpdateDoc, out docNameOfDocViewToUpdate );
                                    }
                                    // Let the guid be empty
                                }
                                #endregion

                                #region OTHER_VIEW_(GUID/WITHOUT_GUID) or OTHER_DOC_(GUID/WITHOUT_GUID) or NOT_PART_(GUID/WITHOUT_GUID) ...
                                // Many documents: each one is only sorted into a group for the
                                // option form.
                                if ( manyXliffDoc )
                                {
                                    if ( !foundDocViewToUpdate && !foundDocToUpdate ) // NOT_PART_(GUID/WITHOUT_GUID)
                                    {
                                        bool xliffTargetLangIsOk = false;
                                        foreach ( string lang in targetLangCodes )
                                        {
                                            if ( lang == xliffLangPair.Target.LangCode )
                                            {
                                                xliffTargetLangIsOk = true;
                                            }
                                        }

                                        // A source language other than the project's, or a target
                                        // language not in the project, cannot be placed directly.
                                        // Such a document goes to otherLangWithoutGuidXliff with
                                        // the XLIFF's language pair.
                                        if ( currentLanguagePair.Source.LangCode != xliffLangPair.Source.LangCode ||
                                            !xliffTargetLangIsOk )
                                        {
                                            otherLangWithoutGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, xliffLangPair } );
                                        }
                                        else if ( !guidLess )
                                        {
                                            notPartXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, xliffLangPair.Target } );
                                        }
                                        else
                                        {
                                            // A guidless document not in the project gets a new
                                            // guid at once, so its key, its group entry and the
                                            // duplicate check all use that guid.
                                            docGuidToUpdate = Guid.NewGuid(); // send to worker dictionary!
                                            otherDocGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, xliffLangPair.Target, docGuidToUpdate } );
                                        }
                                    }
                                    else if ( foundDocViewToUpdate )
                                    {
                                        if ( !guidLess )
                                        {
                                            // Same source and same target as the view gives the
                                            // plain update group. Anything else goes to the group
                                            // that shows the project pair next to the XLIFF pair.
                                            if ( currentLanguagePair.Source.LangCode == xliffLangPair.Source.LangCode &&
                                                docTargetLang == xliffLangPair.Target.LangCode )
                                            {
                                                otherViewWithoutGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, BilingDocType.View, docNameToUpdate, new Language( docTargetLang ) } );
                                            }
                                            else
                                            {
                                                otherViewGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, BilingDocType.View, docNameToUpdate, new LanguagePair( new Language( currentLanguagePair.Source.LangCode ), new Language( docTargetLang ) ), xliffLangPair } );
                                            }
                                        }
                                        else
                                        {
                                            // A guidless document matched by name takes the found
                                            // view's guid.
                                            docGuidToUpdate = confirmedGuidToUpdateWith;
                                            otherDocWithoutGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, BilingDocType.View, docNameToUpdate, new Language( xliffLangPair.Target.LangCode ), docGuidToUpdate } );
                                        }
                                    }
                                    else
                                    {
                                        // Document branch: the same rules as for views, using the
                                        // found document's language and, for guidless documents,
                                        // its guid.
                                        if ( !guidLess )
                                        {
                                            if ( currentLanguagePair.Source.LangCode == xliffLangPair.Source.LangCode &&
                                                targetLangOfDocViewToUpdate == xliffLangPair.Target.LangCode )
                                            {
                                                otherViewWithoutGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, BilingDocType.Document, docNameOfDocViewToUpdate, new Language( targetLangOfDocViewToUpdate ) } );
                                            }
                                            else
                                            {
                                                otherViewGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, BilingDocType.Document, docNameOfDocViewToUpdate, new LanguagePair( new Language( currentLanguagePair.Source.LangCode ), new Language( targetLangOfDocViewToUpdate ) ), xliffLangPair } );
                                            }
                                        }
                                        else
                                        {
                                            docGuidToUpdate = guidToUpdateDoc;
                                            otherDocWithoutGuidXliff.Add( fileName + "#id:#" + docGuidToUpdate.ToString(), new List<object> { Path.GetFileName( fileName ), doc.Value, BilingDocType.Document, docNameOfDocViewToUpdate, new Language( xliffLangPair.Target.LangCode ), docGuidToUpdate } );
                                        }
                                    }
                                }
                                #endregion
                                #region Handle (NOT_PART/OTHER_VIEW/OTHER_DOC)_(GUID/WITHOUT_GUID)
                                else
                                {
                                    // A single XLIFF file with a single document: the decision is
                                    // asked for directly and stored in the settings under the file
                                    // path.
                                    if ( !foundDocViewToUpdate && !foundDocToUpdate )
                                    {
                                        #region Differentiate Bilingirs NOT_PART_(GUID/WITHOUT_GUID)
                                        if ( !CanImportToProject( fileName ) ) // if Circuit button have been pressed before, skiping...
                                        {
                                            continue;
                                        }

                                        // Not in the project, so it is imported as new.
                                        isInImportMode = true;
                                        if ( isSelectedLangMode ) // If SelectedLangMode is active
                                        {
                                            if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                                throw new UnexpectedExecutionPathException();
                                            // XLIFF + NOT_PART (GUID/WITHOUT_GUID)
                                            if ( currentLanguagePair.Source.LangCode == xliffLangPair.Source.LangCode ) // semi-compatible
                                            {
                                                // Same source language. A target equal to the
                                                // current language is taken without a question, a
                                                // guidless document getting a new guid. Another
                                                // target in the project needs a Yes; a target
                                                // outside the project is refused.
                                                if ( currentTargetLang == xliffLangPair.Target.LangCode )
                                                {
                                                    // Import/Update to current target lang without a special check
                                                    if ( !guidLess )
                                                    {
                                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false ) );
                                                    }
                                                    else
                                                    {
                                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false, Guid.NewGuid() ) );
                                                    }
                                                }
                                                else
                                                {
                                                    bool xliffTargetLangIsOk = false;
                                                    foreach ( string lang in targetLangCodes )
                                                    {
                                                        if ( lang == xliffLangPair.Target.LangCode )
                                                        {
                                                            xliffTargetLangIsOk = true;
                                                        }
                                                    }

                                                    if ( xliffTargetLangIsOk )
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.NotPart.DifferentLang.MessageBox.Message" ), xliffLangPair.Target.LongName );
                                                        if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                                        {
                                                            if ( !guidLess )
                                                            {
                                                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false ) );
                                                            }
                                                            else
                                                            {
                                                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false, Guid.NewGuid() ) );
                                                            }
                                                        }
                                                        else
                                                        {
                                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                            continue;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.NotPart.NotMatch.MessageBox.Message" ), xliffLangPair.Source, xliffLangPair.Target );
                                                        showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                        continue;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.NotPart.NotMatch.MessageBox.Message" ), xliffLangPair.Source, xliffLangPair.Target );
                                                showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            #region Document import to document import
                                            // XLIFF + NOT_PART (GUID/WITHOUT_GUID)
                                            bool xliffTargetLangIsOk = false;
                                            foreach ( string lang in targetLangCodes )
                                            {
                                                if ( lang == xliffLangPair.Target.LangCode )
                                                {
                                                    xliffTargetLangIsOk = true;
                                                }
                                            }

                                            // All-language mode. Same source and a target in the
                                            // project import after OK, or without asking when
                                            // automatic import is on. Any mismatch shows a warning
                                            // and skips the file.
                                            if ( currentLanguagePair.Source.LangCode == xliffLangPair.Source.LangCode && xliffTargetLangIsOk ) // semi-compatible
                                            {
                                                message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.NotPart.Match.MessageBox.Message" ), xliffLangPair.Target.LongName );
                                                if ( AutoImportBilingToAllTargetLangs ||
                                                    showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.OK )
                                                {
                                                    if ( !guidLess )
                                                    {
                                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false ) );
                                                    }
                                                    else
                                                    {
                                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false, Guid.NewGuid() ) ); // "Xliff Issue"
                                                    }
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                                    throw new UnexpectedExecutionPathException();
                                                message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.NotPart.NotMatch.MessageBox.Message" ), xliffLangPair.Source, xliffLangPair.Target );
                                                showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                continue;
                                            }
                                            #endregion
                                        }
                                        #endregion
                                    }
                                    else if ( foundDocViewToUpdate )
                                    {
                                        #region Differentiate Bilingirs OTHER_VIEW_(GUID/WITHOUT_GUID)
                                        if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                            throw new UnexpectedExecutionPathException();
                                        // A view holding the document exists. Selected-language
                                        // mode picks a message by whether the view's language is
                                        // the current one and whether the XLIFF's target matches
                                        // it. Yes records the view's language, or for guidless
                                        // documents the XLIFF's target with the view's guid.
                                        isInImportMode = false;
                                        if ( isSelectedLangMode ) // If SelectedLangMode is active
                                        {
                                            if ( !guidLess )
                                            {
                                                if ( currentTargetLang == docTargetLang )
                                                {
                                                    if ( xliffLangPair.Target.LangCode == docTargetLang )
                                                    {
                                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.View.Match.MessageBox.Message" );
                                                    }
                                                    else
                                                    {
                                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.View.Match.XliffNotMatch.MessageBox.Message" );
                                                    }
                                                }
                                                else
                                                {
                                                    if ( xliffLangPair.Target.LangCode == docTargetLang )
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.View.Different.MessageBox.Message" ), new Language( docTargetLang ).LongName );
                                                    }
                                                    else
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.View.Different.XliffNotMatch.MessageBox.Message" ), new Language( docTargetLang ).LongName ); 
                                                    }
                                                }
                                                
                                                if ( showMessageBoxFromBackgroundThread(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
                                                {
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( docTargetLang, false ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if ( currentTargetLang == xliffLangPair.Target.LangCode )
                                                {
                                                    message = RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.View.Match.WithoutGuid.MessageBox.Message" );
                                                }
                                                else
                                                {
                                                    message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.View.Different.WithoutGuid.MessageBox.Message" ), xliffLangPair.Target.LongName );
                                                }

                                                if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                                {
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false, confirmedGuidToUpdateWith ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue;
                                                }
                                            }
                                        }
                                        else // If AllLang is active
                                        {
                                            // All-language mode: the same choices, with messages
                                            // naming the view's language.
                                            if ( !guidLess )
                                            {
                                                if ( docTargetLang == xliffLangPair.Target.LangCode )
                                                {
                                                    message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.View.Different.MessageBox.Message" ), new Language( docTargetLang ).LongName );
                                                }
                                                else
                                                {
                                                    message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.View.Different.XliffNotMatch.MessageBox.Message" ), new Language( docTargetLang ).LongName );
                                                }

                                                if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                                {
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( docTargetLang, false ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.View.Different.WithoutGuid.MessageBox.Message" ), new Language( docTargetLang ).LongName );
                                                if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                                {
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false, confirmedGuidToUpdateWith ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue;
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        #region Differentiate Bilingirs OTHER_DOC_(GUID/WITHOUT_GUID)
                                        // Existing document: subclasses may forbid updates from
                                        // bilingual files, which leaves this document without
                                        // settings.
                                        if ( !CanUpdateFromBilingual( fileName ) )
                                        {
                                            continue;
                                        }

                                        // The same rules as for views, using the found document's
                                        // language and guid. In all-language mode AutoUpdateBiling
                                        // answers yes for documents with a guid.
                                        isInImportMode = false;
                                        if ( isSelectedLangMode ) // If SelectedLangMode is active
                                        {
                                            if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                                throw new UnexpectedExecutionPathException();
                                            if ( !guidLess )
                                            {
                                                // Table statement here first is the Lang check for Match
                                                if ( currentTargetLang == targetLangOfDocViewToUpdate )
                                                {
                                                    if ( xliffLangPair.Target.LangCode == targetLangOfDocViewToUpdate )
                                                    {
                                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.Doc.Match.MessageBox.Message" );
                                                    }
                                                    else
                                                    {
                                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.Doc.Match.XliffNotMatch.MessageBox.Message" );
                                                    }
                                                }// Second: different lang check for error message
                                                else
                                                {
                                                    if ( xliffLangPair.Target.LangCode == targetLangOfDocViewToUpdate )
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.Doc.Different.MessageBox.Message" ), new Language( targetLangOfDocViewToUpdate ).LongName );
                                                    }
                                                    else
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.Doc.Different.XliffNotMatch.MessageBox.Message" ), new Language( targetLangOfDocViewToUpdate ).LongName );
                                                    }
                                                }
                                                if ( showMessageBoxFromBackgroundThread(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
                                                {
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( targetLangOfDocViewToUpdate, false ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue; // This xliff need no more checking!
                                                }
                                            }
                                            else
                                            {
                                                if ( currentTargetLang == xliffLangPair.Target.LangCode )
                                                {
                                                    message = RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.Doc.Match.WithoutGuid.MessageBox.Message" );
                                                }
                                                else
                                                {
                                                    message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SelectedLang.Doc.Different.WithoutGuid.MessageBox.Message" ), xliffLangPair.Target.LongName );
                                                }
                                                if ( showMessageBoxFromBackgroundThread(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
                                                {                                            
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false, guidToUpdateDoc ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue; // This xliff need no more checking!
                                                }
                                            }
                                        }
                                        else // If AllLang is active
                                        {
                                            if ( !guidLess )
                                            {
                                                if ( targetLangOfDocViewToUpdate == xliffLangPair.Target.LangCode )
                                                {
                                                    message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.Doc.Different.MessageBox.Message" ), new Language( targetLangOfDocViewToUpdate ).LongName );
                                                }
                                                else
                                                {
                                                    message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.Doc.Different.XliffNotMatch.MessageBox.Message" ), new Language( targetLangOfDocViewToUpdate ).LongName );
                                                }
                                                if ( AutoUpdateBiling || showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes )
                                                {
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( targetLangOfDocViewToUpdate, false ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if ( Common.Application.GlobalApplicationData.RunningInNonInteractiveEnvironment )
                                                    throw new UnexpectedExecutionPathException();
                                                message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.AllLang.Doc.Different.WithoutGuid.MessageBox.Message" ), xliffLangPair.Target );
                                                if ( showMessageBoxFromBackgroundThread(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
                                                {
                                                    bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( xliffLangPair.Target.LangCode, false, guidToUpdateDoc ) );
                                                }
                                                else
                                                {
                                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    continue;
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                }
                                #endregion

                                // Documents that occur more than once are reported to the user after the option dialog.
                                if ( processedDocGuids.Contains( docGuidToUpdate ) )
                                {
                                    // Only the first repeat of a guid is recorded, with the name
                                    // of the repeating document.
                                    if ( !duplicatedDocs.ContainsKey( docGuidToUpdate ) )
                                    {
                                        duplicatedDocs.Add( docGuidToUpdate, doc.Value );
                                    }
                                }
                                else
                                {
                                    processedDocGuids.Add( docGuidToUpdate );
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion

                    // Files of unknown origin or reference-document origin are skipped and listed
                    // to the user.
                    HandleXliffStructuralError( unknownOriginFiles );
                    HandleXliffReferenceDocSource( knownOriginDocRefFiles );
                    #region Superset Multiple Bilingual Import after Single-Bilingual-Import Checks
                    // Multi-document XLIFF decisions come from the option form; a cancel stops the
                    // batch.
                    if ( manyXliffDoc )
                    {
                        BiLingualImportInfo bilingualImportInfo =
                            new BiLingualImportInfo( currentTargetLang, BiLingualImportMode.Xliff, targetLangCodes.Count > 1 );

                        bilingualImportInfo.AddFileGroup( otherLangWithGuidXliff );
                        bilingualImportInfo.AddFileGroup( otherLangWithoutGuidXliff );
                        bilingualImportInfo.AddFileGroup( notPartXliff );
                        bilingualImportInfo.AddFileGroup( otherViewGuidXliff );
                        bilingualImportInfo.AddFileGroup( otherViewWithoutGuidXliff );
                        bilingualImportInfo.AddFileGroup( otherDocGuidXliff );
                        bilingualImportInfo.AddFileGroup( otherDocWithoutGuidXliff );

                        if ( !CreateMultipleXliffImportSettings( bilingualImportInfo, duplicatedDocs, lDocsXliff ) )
                        {
                            // user clicked cancel
                            return true;
                        }
                    }
                    #endregion
                    #endregion

                    #region RTF

                    // RTF groups. segmentMismatch, notValidDoc and otherViewValid feed the
                    // bilingual RTF form. otherViewTwoColumn, notPartForSelectedLang,
                    // otherViewForAllLang and otherViewInvalid feed the Two-Column RTF form.
                    // notPartInvalid and otherViewInvalid hold the same unrecognised files, for
                    // one form or the other.
                    Dictionary<string, List<object>> segmentMismatchRtf = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> notPartInvalidRtf = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherViewInvalidRtf = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> notValidDocRtf = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherViewValidRtf = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherViewForAllLangRtf = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> otherViewTwoColumnRtf = new Dictionary<string, List<object>>();
                    Dictionary<string, List<object>> notPartForSelectedLangRtf = new Dictionary<string, List<object>>();

                    foreach ( String fileName in lDocsRtf )
                    {
                        IBilingualImporterSupportsUpdate importer = documentImportTasks[ items.IndexOf( fileName ) ].BilingualUpdater;
                        // Prepare determines whether the file is a bilingual RTF, a Two-Column RTF
                        // or neither. For these extensions createBilingualImporter must return an
                        // RtfImportUpdaterWrapper, since the next line casts with 'as'.
                        importer.Prepare();

                        RtfImportUpdaterWrapper.RtfTypes fileType = ( importer as RtfImportUpdaterWrapper ).RtfType;

                        if ( fileType == RtfImportUpdaterWrapper.RtfTypes.None )
                        {
                            // Unrecognised file: in automatic mode it is skipped with an exception
                            // in its result. It is reported by message when it is the only RTF, or
                            // put into both invalid groups otherwise. A report item, when the
                            // importer makes one, goes to the invalid files.
                            if ( AutoUpdateBiling )
                            {
                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                ImportResults[ items.IndexOf( fileName ) ].Success = false;
                                ImportResults[ items.IndexOf( fileName ) ].exception = new Exception( "The file was not recognized as a Two-Column RTF file." );
                            }
                            else
                            {
                                if ( lDocsRtf.Count == 1 )
                                {
                                    message = RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.IncorrectDoc.MessageBox.Message" );
                                    showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Information );
                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                }
                                else
                                {
                                    notPartInvalidRtf.Add( fileName, new List<object> { Path.GetFileName( fileName ), RtfImportProblem.FormatError } );
                                    otherViewInvalidRtf.Add( fileName, new List<object> { Path.GetFileName( fileName ) } );
                                }
                            }

                            BilingualImportUpdateReportItem reportItem = importer.CreateReport();
                            if ( reportItem != null )
                            {
                                bilingualImportReport.InvalidFiles.Add( reportItem );
                            }

                            continue; // No needs to more check we have failed already to the file skiped.
                        }

                        // Bilingual RTF: the subclass may refuse through assertHandlesBilingRtf.
                        // The file's updater is replaced by the wrapper's bilingual RTF importer
                        // for the rest of the import.
                        if ( fileType == RtfImportUpdaterWrapper.RtfTypes.BilingRtf ) // OK!
                        {
                            assertHandlesBilingRtf();

                            documentImportTasks[ items.IndexOf( fileName ) ].BilingualUpdater =
                                importer = ( importer as RtfImportUpdaterWrapper ).BilingRtf;
                            #region Start of The Actual Update

                            #region Find the correct view
                            TranslationDocInfo docInfo = importer.TranslationDocInfo;

                            // find the view to update
                            IDocumentInfo foundView = null;
                            bool foundViewForMatchGuid = false;
                            // A view with the record's guid is looked for first, then a document.
                            // A document match replaces the view, but foundViewForMatchGuid stays
                            // true, which selects the view wording of the messages.
                            foreach ( TranslationViewInfo viewInfo in ViewInfos )
                            {
                                if ( viewInfo.DocumentGuid == docInfo.DocumentGuid )
                                {
                                    foundView = viewInfo;
                                    foundViewForMatchGuid = true;
                                    break;
                                }
                            }

                            #region Find the correct document
                            foreach ( IDocumentInfo di in TranslationInfos )
                            {
                                if ( di.DocumentGuid == docInfo.DocumentGuid )
                                {
                                    foundView = di;
                                    break;
                                }
                            }
                            #endregion

                            // No view or document has the guid: the file is listed as having no
                            // matching document, and a lone RTF is reported and skipped.
                            if ( foundView == null )
                            {
                                notValidDocRtf.Add( fileName, new List<object> { Path.GetFileName( fileName ), RtfImportProblem.NoMatchingDoc } );
                                if ( lDocsRtf.Count == 1 )
                                {
                                    message = RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.NoMatchingDoc.MessageBox.Message" );
                                    showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Information );
                                    documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                }
                            }
                            else
                            {
                                try
                                {
                                    // The match is closed with its views and reopened, then handed
                                    // to the importer. The importer's record is read again
                                    // afterwards.
                                    CloseDocumentAndRelatedViews( foundView );
                                    OpenDocument( foundView );
                                    importer.FoundMatchingDocument( foundView, currentLanguagePair );

                                    docInfo = importer.TranslationDocInfo;

                                    {
                                        // Documents that belong to the found item's view are
                                        // closed before comparing.
                                        foreach ( IDocumentInfo ti in TranslationInfos )
                                        {
                                            if ( ti is TranslationDocInfo && GetDocument(foundView).ViewInfo.MemberDocuments.Contains( ti.DocumentGuid ) )
                                            {
                                                CloseDocument( ti );
                                            }
                                        }

                                        // Different row counts cannot be updated. Example: a
                                        // 100-row document against a 98-row file is listed with
                                        // DifferentSegCount. A lone RTF gets a message chosen by
                                        // language mode and by view or document, and is skipped.
                                        if ( GetDocument(foundView).FullRowCount != docInfo.Document.FullRowCount )
                                        {
                                            notValidDocRtf.Add( fileName, new List<object> { Path.GetFileName( fileName ), RtfImportProblem.DifferentSegCount, foundView.DisplayName, foundView.TargetLangCode } );
                                            if ( lDocsRtf.Count == 1 )
                                            {
                                                if ( currentTargetLang != null && currentTargetLang == foundView.TargetLangCode )
                                                {
                                                    if ( foundViewForMatchGuid )
                                                    {
                                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.SelectedLang.View.SegRowCountError.MessageBox.Message" );
                                                    }
                                                    else
                                                    {
                                                        message = RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.SelectedLang.Doc.SegRowCountError.MessageBox.Message" );
                                                    }
                                                }
                                                else
                                                {
                                                    if ( foundViewForMatchGuid )
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.AllLang.View.SegRowCountError.MessageBox.Message" ), new Language(foundView.TargetLangCode).LongName );
                                                    }
                                                    else
                                                    {
                                                        message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.AllLang.Doc.SegRowCountError.MessageBox.Message" ), new Language(foundView.TargetLangCode).LongName );
                                                    }
                                                }
                                                showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                                documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                            }
                                        }
                                        else
                                        {
                                            // Equal counts but different source content: the file
                                            // is listed as mismatched. A lone RTF may still be
                                            // imported into the found language after a Yes.
                                            if ( !GetDocument(foundView).SourceSegmentMatchByContent( docInfo.Document ) )
                                            {
                                                segmentMismatchRtf.Add( fileName, new List<object> { Path.GetFileName( fileName ), foundViewForMatchGuid ? BilingDocType.View : BilingDocType.Document, new Language( foundView.TargetLangCode ), foundView.DisplayName } );
                                                if ( lDocsRtf.Count == 1 )
                                                {
                                                    if ( currentTargetLang != null && currentTargetLang == foundView.TargetLangCode )
                                                    {
                                                        if ( foundViewForMatchGuid )
                                                        {
                                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.SelectedLang.View.SegMatchError.MessageBox.Message" );
                                                        }
                                                        else
                                                        {
                                                            message = RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.SelectedLang.Doc.SegMatchError.MessageBox.Message" );
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if ( foundViewForMatchGuid )
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.AllLang.View.SegMatchError.MessageBox.Message" ), new Language(foundView.TargetLangCode).LongName );
                                                        }
                                                        else
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.AllLang.Doc.SegMatchError.MessageBox.Message" ), new Language(foundView.TargetLangCode).LongName );
                                                        }
                                                    }

                                                    if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 ) != DialogResult.Yes )
                                                    {
                                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                    }
                                                    else
                                                    {
                                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( foundView.TargetLangCode, false ) );
                                                    }
                                                }
                                                continue;
                                            }
                                            else // View found and can be updated.
                                            {
                                                // Content matches: the file is listed as updatable.
                                                // A lone RTF is confirmed with a message chosen by
                                                // mode and language; an accepted file records the
                                                // found language and logs a progress line.
                                                otherViewValidRtf.Add( fileName, new List<object> { Path.GetFileName( fileName ), foundViewForMatchGuid ? BilingDocType.View : BilingDocType.Document, new Language( foundView.TargetLangCode ), foundView.DisplayName } );
                                                if ( lDocsRtf.Count == 1 )
                                                {
                                                    if ( !isSelectedLangMode )
                                                    {
                                                        if ( foundViewForMatchGuid )
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.AllLang.View.Update.MessageBox.Message" ), docInfo.Name, new Language(foundView.TargetLangCode).LongName );
                                                        }
                                                        else
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.AllLang.Doc.Update.MessageBox.Message" ), docInfo.Name, new Language(foundView.TargetLangCode).LongName );
                                                        }
                                                        if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1 ) == DialogResult.Cancel )
                                                        {
                                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                        }
                                                        else
                                                        {
                                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( foundView.TargetLangCode, false ) );
                                                            appendProgressLine( String.Format( RentaZoResourceManager.Instance.GetString( "Project.BilingualRTFUpdate.ProgressTextExaminedDocOK" ), fileName ) );
                                                        }                                                        
                                                    }
                                                    else if ( foundView.TargetLangCode == currentTargetLang )
                                                    {
                                                        if ( foundViewForMatchGuid )
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.CurrentLang.View.Update.MessageBox.Message" ), docInfo.Name );
                                                        }
                                                        else
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.CurrentLang.Doc.Update.MessageBox.Message" ), docInfo.Name );
                                                        }

                                                        if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1 ) == DialogResult.Cancel )
                                                        {
                                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                        }
                                                        else
                                                        {
                                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( foundView.TargetLangCode, false ) );
                                                            appendProgressLine( String.Format( RentaZoResourceManager.Instance.GetString( "Project.BilingualRTFUpdate.ProgressTextExaminedDocOK" ), fileName ) );
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if ( foundViewForMatchGuid )
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.DiffLang.View.Update.MessageBox.Message" ), new Language(foundView.TargetLangCode).LongName );
                                                        }
                                                        else
                                                        {
                                                            message = string.Format( RentaZoResourceManager.Instance.GetString( "BilingualImport.Rtf.DiffLang.Doc.Update.MessageBox.Message" ), new Language(foundView.TargetLangCode).LongName );
                                                        }

                                                        if ( showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1 ) == DialogResult.No )
                                                        {
                                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                                        }
                                                        else
                                                        {
                                                            bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( foundView.TargetLangCode, false ) );
                                                            appendProgressLine( String.Format( RentaZoResourceManager.Instance.GetString( "Project.BilingualRTFUpdate.ProgressTextExaminedDocOK" ), fileName ) );
                                                        }
                                                    }                                                    
                                                }
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // The found item is closed on every path, including the
                                    // continue above.
                                    CloseDocument( foundView );
                                }
                            }
                            #endregion End of the actual update
                            #endregion
                        }
                        else if ( fileType == RtfImportUpdaterWrapper.RtfTypes.TwoColumnRtf )
                        {
                            // Two-Column RTF: the wrapper's Two-Column importer replaces the
                            // file's updater, and each contained document beyond the first adds a
                            // result slot.
                            documentImportTasks[ items.IndexOf( fileName ) ].BilingualUpdater = importer = ( importer as RtfImportUpdaterWrapper ).TwoColumnRtf;

                            #region Find Doc GUIDs
                            List<KeyValuePair<Guid, string>> docGuids =
                                (importer as TwoColumnRtfImporterUpdater).GetDocumentGuidNames();

                            if ( docGuids.Count > 1 )
                            {
                                totalStep += docGuids.Count - 1;
                            }
                            #endregion

                            #region Find the corresponding views and documents
                            foreach ( KeyValuePair<Guid, String> doc in docGuids ) // Two-Column RTF cycle
                            {
                                // Each document is looked for as a view and then as a document. A
                                // document match wins, but foundDevViewToUpdate keeps the view
                                // flag for the type shown in the form.
                                IDocumentInfo foundDoc = null;
                                bool foundDevViewToUpdate = false;
                                string foundDocTargetLang = null;

                                // Find the corresponding view or document
                                #region Find View
                                foreach ( TranslationViewInfo viewInfo in ViewInfos )
                                {
                                    if ( viewInfo.DocumentGuid == doc.Key )
                                    {
                                        foundDoc = viewInfo;
                                        foundDocTargetLang = viewInfo.TargetLangCode;
                                        foundDevViewToUpdate = true;
                                        break;
                                    }
                                }
                                #endregion
                                #region Find Doc
                                foreach ( IDocumentInfo di in TranslationInfos )
                                {
                                    if ( di.DocumentGuid == doc.Key )
                                    {
                                        foundDoc = di;
                                        foundDocTargetLang = di.TargetLangCode;
                                        break;
                                    }
                                }
                                #endregion

                                // Two cases: document not found, or document found
                                #region No matching doc
                                if ( foundDoc == null ) // NOT_PART_(GUID/WITHOUT_GUID)
                                {
                                    // OK, let the user know, skip the document or import the whole file as a new document with regenerated guids.

                                    if ( AutoUpdateBiling )
                                    {
                                        // Not in the project with automatic updating on: the whole
                                        // file is skipped and an exception is recorded in its
                                        // result.
                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                        ImportResults[ items.IndexOf( fileName ) ].Success = false;
                                        ImportResults[ items.IndexOf( fileName ) ].exception = new Exception( "This bilingual document is not part of the project." );
                                        continue;
                                    }

                                    // In selected-language mode or a one-target project, automatic
                                    // import takes the first target language; otherwise the
                                    // document waits for the form. With several targets, automatic
                                    // import skips the file with an exception; otherwise the
                                    // language is asked for in the form.
                                    if ( isSelectedLangMode || targetLangCodes.Count == 1 ) // Mirror to Target Lang!!! Don't need any warning for Target! Skip Any only if circuit is active!
                                    {
                                        if ( AutoImportBilingToAllTargetLangs )
                                        {
                                            bilingualImportSettings.AddOrUpdateSettings(fileName, new BiLingualImportSettings(targetLangCodes[0], false));
                                        }
                                        else
                                        {
                                            notPartForSelectedLangRtf.Add( fileName + "#mq#" + doc.Key, new List<object> { Path.GetFileName( fileName ), doc.Value } );
                                            continue;
                                        }
                                    }
                                    else if ( AutoImportBilingToAllTargetLangs )
                                    {
                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                        ImportResults[ items.IndexOf( fileName ) ].Success = false;
                                        ImportResults[ items.IndexOf( fileName ) ].exception = new Exception( "To import the Two-column RTF document the target language must be specified." );
                                    }
                                    else
                                    {
                                        // multiple languages and not imported: we don't know the lang so it must be asked later
                                        otherViewForAllLangRtf.Add( fileName + "#mq#" + doc.Key, new List<object> { Path.GetFileName( fileName ), doc.Value } );
                                        continue;
                                    }
                                }
                                #endregion
                                else // found view or document
                                {
                                    // Found: automatic updating records the found language, and
                                    // automatic import skips the file because the document already
                                    // exists. Otherwise the document goes to the form. In every
                                    // case no further checks are needed for it.
                                    if ( AutoUpdateBiling ) // AUTO/AUTO
                                    {
                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( foundDocTargetLang, false ) );
                                    }
                                    else
                                        if ( AutoImportBilingToAllTargetLangs ) // if all target langs AUTO/Multilang Check
                                        {
                                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                            ImportResults[ items.IndexOf( fileName ) ].Success = false;
                                            ImportResults[ items.IndexOf( fileName ) ].exception = new Exception( "The document is already part of the project. To update the document use UpdateTranslationDocumentFromBilingual function." );
                                        }
                                        else
                                        {
                                            otherViewTwoColumnRtf.Add( fileName + "#mq#" + doc.Key, new List<object> { Path.GetFileName( fileName ), foundDevViewToUpdate ? BilingDocType.View : BilingDocType.Document, new Language( foundDoc.TargetLangCode ), foundDoc.DisplayName } );
                                        }
                                    continue; // no need to check the rest
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            throw new NotImplementedException( "unexpected case" );
                        }
                    }// End of RTF cycle

                    #region Multiple target lang checks
                    // The unrecognised RTFs were placed into two groups, and only one is kept. If
                    // any Two-Column group has entries they go to the Two-Column form, otherwise
                    // to the bilingual RTF form.
                    if ( otherViewTwoColumnRtf.Count > 0 ||
                        notPartForSelectedLangRtf.Count > 0 ||
                        otherViewForAllLangRtf.Count > 0 )
                    {
                        notPartInvalidRtf.Clear();
                    }
                    else
                    {
                        otherViewInvalidRtf.Clear();
                    }

                    // With several RTFs and any invalid, unmatched, mismatched or updatable file,
                    // the bilingual RTF form decides. Invalid files are shown together with the
                    // unmatched ones, and a file left without a language is skipped. A cancel
                    // stops the batch.
                    if (lDocsRtf.Count > 1)
                    {
                        if ( notPartInvalidRtf.Count > 0 || notValidDocRtf.Count > 0 || segmentMismatchRtf.Count > 0 || otherViewValidRtf.Count > 0 ) // Check case $1,$2,$3,$4
                        {
                            BiLingualImportInfo bilingualImportInfo =
                                    new BiLingualImportInfo( currentTargetLang, BiLingualImportMode.TradosBilingRtf, targetLangCodes.Count > 1 );

                            foreach ( KeyValuePair<string, List<object>> entry in notPartInvalidRtf )
                            {
                                notValidDocRtf.Add( entry.Key, entry.Value );
                            }

                            bilingualImportInfo.AddFileGroup( notValidDocRtf ); // $1
                            bilingualImportInfo.AddFileGroup( segmentMismatchRtf );
                            bilingualImportInfo.AddFileGroup( otherViewValidRtf ); // user has to choose $3

                            if ( ( ExecuteInMainWindowThreadDlgResult( delegate
                            {
                                optionForm = new BiLingualImportOptionForm( bilingualImportInfo);
                                optionForm.Owner = progressForm;
                                return optionForm.ShowDialog( progressForm );
                            } )
                            ) == DialogResult.OK ) 
                            {
                                int i = 0;
                                foreach ( string fileName in items )
                                {
                                    if ( optionForm.Settings.GetTargetLang( fileName ) == null )
                                    {
                                        documentImportTasks[ i ].Skip = true;
                                    }
                                    else
                                    {
                                        bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( optionForm.Settings.GetTargetLang( fileName ), false ) );
                                    }
                                    ++i;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                    #endregion

                    // The Two-Column form runs when any of its groups has entries.
                    if ( otherViewTwoColumnRtf.Count > 0 ||
                        notPartForSelectedLangRtf.Count > 0 ||
                        otherViewForAllLangRtf.Count > 0 ||
                        otherViewInvalidRtf.Count > 0 )
                    {
                        BiLingualImportInfo bilingualImportInfo =
                        new BiLingualImportInfo( currentTargetLang, BiLingualImportMode.TwoColumnRtf, targetLangCodes.Count > 1 );
                        bilingualImportInfo.AddFileGroup( otherViewTwoColumnRtf );
                        bilingualImportInfo.AddFileGroup( notPartForSelectedLangRtf );
                        bilingualImportInfo.AddFileGroup( otherViewForAllLangRtf );
                        bilingualImportInfo.AddFileGroup( otherViewInvalidRtf );

                        if ( ( ExecuteInMainWindowThreadDlgResult( delegate
                        {
                            optionForm = new BiLingualImportOptionForm( bilingualImportInfo );
                            optionForm.Owner = progressForm;
                            return optionForm.ShowDialog( progressForm );
                        } ) ) == DialogResult.OK )
                        {
                            foreach ( KeyValuePair<string, BiLingualImportSettings> entry in optionForm.Settings.FileList )
                            {
                                string fileName = null;

                                Guid twoColDocGuid = Guid.Empty;
                                // Keys of single documents are split at '#mq#': the part before is
                                // the path and the rest parses as the document guid. A document
                                // left without a language goes to the updater's skip list; a
                                // whole-file entry without a language skips the file.
                                if ( entry.Key.Contains( "#mq#" ) )
                                {
                                    fileName = entry.Key.Substring( 0, entry.Key.IndexOf( "#mq#" ) );
                                    twoColDocGuid = new Guid(entry.Key.Substring(entry.Key.IndexOf("#mq#") + 4));

                                    if ( entry.Value.TargetLang == null )
                                    {
                                        (documentImportTasks[items.IndexOf(fileName)].BilingualUpdater as TwoColumnRtfImporterUpdater).DocumentGuidsToSkip.Add(twoColDocGuid);
                                    }
                                }
                                else
                                {
                                    fileName = entry.Key;
                                    if ( entry.Value.TargetLang == null )
                                    {
                                        documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                                    }
                                }
                                // Settings are stored with the document guid, or Guid.Empty for
                                // whole-file entries.
                                bilingualImportSettings.AddOrUpdateSettings( fileName, new BiLingualImportSettings( entry.Value.TargetLang, entry.Value.ImportToAllLang, twoColDocGuid ) );

                                // The form's Two-Column options are copied to each Two-Column
                                // updater touched here.
                                if (documentImportTasks[items.IndexOf(fileName)].BilingualUpdater is TwoColumnRtfImporterUpdater)
                                {
                                    (documentImportTasks[items.IndexOf(fileName)].BilingualUpdater as TwoColumnRtfImporterUpdater).TagsMustBeMqInternal = optionForm.Settings.TwoColumnRtf_TagsMustBeFormattedMqInternal;
                                    (documentImportTasks[items.IndexOf(fileName)].BilingualUpdater as TwoColumnRtfImporterUpdater).UpdateTargetEvenIfSourceDifferent = optionForm.Settings.TwoColumnRtf_UpdateEvenIfSourceDifferent;
                                }
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }

                    #endregion

                    #region Change importResult variable
                    // In case of multiple xliff or TradosTwoColumnRtf import,
                    // the importResult variable must be changed, since
                    // it will contain the number of all TransDocInfos which have been
                    // imported to the project , not number of files.
                    if ( totalStep != importResult.Length )
                    {
                        // Enlarged to one slot per document when multi-document files were found.
                        // The new array starts with every slot unset, and the difference is kept
                        // in extraDocCountInMultiFileBilingFiles.
                        importResult = new DocumentImportResult[ totalStep ];
                        importResult.Initialize();
                        for ( int i = 0; i < importResult.Length; ++i )
                        {
                            importResult[ i ].DocumentGuids = new Guid[ targetLangCodes.Count ];
                        }
                        extraDocCountInMultiFileBilingFiles = totalStep - items.Count;
                    }
                    #endregion
                    #endregion
                    break;
                }

                case ImportModeEnum.Normal:
                case ImportModeEnum.ImportAs:
                case ImportModeEnum.ImportFolder:
                {
                    // Our own bilingual XLIFF files cannot be imported as ordinary documents.
                    for ( int j = 0; j < items.Count; ++j )
                    {
                        // Ordinary modes: XLIFF files made by this application are skipped and
                        // listed in one warning. Other XLIFF files are converted like any other
                        // document.
                        string docExt = Path.GetExtension( items[ j ] ).ToLower( CultureInfo.InvariantCulture );
                        if ( docExt == ".xlf" || docExt == ".xlif" || docExt == ".xliff" || docExt == ".xlz" )
                        {
                            bilXliffCollection.Add( items[ j ] );
                        }
                    }

                    List<string> ownXliffs = new List<string>();
                    foreach ( string xliffFile in bilXliffCollection )
                    {
                        if ( ImportPolicyBase.VerifyOrigin( xliffFile, Path.GetExtension( xliffFile ) ) == ImportPolicyBase.BilingXliffOrigin.RentaZoBiling )
                        {
                            documentImportTasks[ items.IndexOf( xliffFile ) ].Skip = true;
                            ownXliffs.Add( xliffFile );
                        }
                    }

                    if ( ownXliffs.Count > 0 )
                    {
                        if ( ownXliffs.Count == 1 )
                        {
                            message = RentaZoResourceManager.Instance.GetString( "Project.TranslationDocImportControlerBase.NormalImportForMQXliffsSingle" );
                        }
                        else
                        {
                            message = RentaZoResourceManager.Instance.GetString( "Project.TranslationDocImportControlerBase.NormalImportForMQXliffsMulti" );
                        }
                        string caption = RentaZoResourceManager.Instance.GetString( "Project.TranslationDocImportControlerBase.NormalImportForMQXliffsCaption" );
                        foreach ( string ownXliff in ownXliffs )
                        {
                            // Each skipped path is appended on its own line.
                            message = message + ownXliff + '\n';
                        }
                        showMessageBoxFromBackgroundThread( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    }

                    bilXliffCollection.Clear();
                    break;
                }
            }

            // Returns false to go on with the import.
            return false;
        }

        /// <summary>
        /// Skips XLIFF files whose origin is a reference document and lists them in one message;
        /// nothing happens for an empty list.
        /// </summary>
        protected virtual void HandleXliffReferenceDocSource( List<String> refDocXliffs )
        {
            if ( refDocXliffs.Count == 0 )
            {
                return;
            }

            string message =
                    RentaZoResourceManager.Instance.GetString("BilingualImport.XliffImport.ReferenceDocSource.MessageBox.Message") + Environment.NewLine;
            foreach ( string refDocXliff in refDocXliffs )
            {
                documentImportTasks[ items.IndexOf( refDocXliff ) ].Skip = true;
                message = message + Environment.NewLine + refDocXliff;
            }
            showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Information );
        }

        /// <summary>
        /// Returns true to go on and false to stop. Bilingual mode has no overwrite check.
        /// Otherwise each non-bilingual file already present in the project is marked as
        /// overwriting its existing documents. The user then chooses Yes (remove them, refused when
        /// one belongs to a view), No (import without preparing removal) or Cancel.
        /// </summary>
        protected bool checkDocumentsToImport( List<string> filenames, ImportModeEnum importMode )
        {
            // If mode is not bilingual then additional checking should be done. We have to ask the users if they would like to overwrite
            // the existing translation documents
            if ( importMode == ImportModeEnum.Bilingual )
            {
                return true;
            }

            bool isTddPresent = false;
            int totalOverwritten = 0;

            // Given lists are used as they are, so filenames and tddsToOverwrite must line up by
            // index.
            if (tddsToOverwrite != null)
            {
                for ( int i = 0; i < filenames.Count; i++ )
                {
                    documentImportTasks[ i ].IsOverwrittenDoc = true;
                    overwrittenDocInfos[ i ] = tddsToOverwrite[ i ];
                }
                totalOverwritten = filenames.Count;
                return true;
            }
            
            for ( int i = 0; i < filenames.Count; i++ )
            {
                // MBD and XLIFF files are left out of the overwrite check; the extension
                // comparison ignores case.
                string docExt = System.IO.Path.GetExtension( filenames[ i ] ).ToLower(CultureInfo.InvariantCulture);
                if (
                    docExt != ".mbd" &&
                    docExt != ".xlf" &&
                    docExt != ".xlif" &&
                    docExt != ".xliff" &&
                    docExt != ".xlz"
                   )
                {
                    List<IDocumentInfo> tddToOverwrite;

                    // Nothing is checked when the document is not going to be added to the
                    // project.
                    if ( !JustImportDontAddToProject && CheckExistingTranslationDocument( filenames[ i ], out tddToOverwrite ) )
                    {
                        isTddPresent = true;
                        documentImportTasks[ i ].IsOverwrittenDoc = true;
                        overwrittenDocInfos[ i ] = tddToOverwrite;
                        totalOverwritten++;
                    }
                }
            }

            string message;
            string caption;
            DialogResult result;
            if ( isTddPresent )
            {
                message = "";
                caption = RentaZoResourceManager.Instance.GetString( "Project.DocumentAlreadyImported.OverwriteQuestionCaption" );

                // The question is worded for one document or for several.
                if ( totalOverwritten == 1 )
                {
                    message = RentaZoResourceManager.Instance.GetString( "Project.DocumentAlreadyImported.OverwriteQuestionOne" );
                }
                else
                {
                    message = RentaZoResourceManager.Instance.GetString( "Project.DocumentAlreadyImported.OverwriteQuestionMultiple" );
                }

                result = showMessageBoxFromBackgroundThread(message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if ( result == DialogResult.Yes )
                {
                    // The first pass refuses the overwrite when any document to replace belongs to
                    // a view, before anything is prepared for removal.
                    foreach ( List<IDocumentInfo> doccInfoCollection in overwrittenDocInfos )
                    {
                        if ( doccInfoCollection != null )
                        {
                            foreach ( IDocumentInfo docInfo in doccInfoCollection )
                            {
                                if ( docInfo != null && IsTranslationDocumentInlcudedInView(docInfo) )
                                {
                                    showMessageBoxFromBackgroundThread(RentaZoResourceManager.Instance.GetString("Project.Reimport.IncludedInView"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                                }
                            }
                        }
                    }

                    // The second pass prepares removal of every listed document;
                    // finalizeOperationInMainThread commits or cancels it per file.
                    foreach ( List<IDocumentInfo> doccInfoCollection in overwrittenDocInfos )
                    {
                        if ( doccInfoCollection != null )
                        {
                            foreach ( IDocumentInfo docInfo in doccInfoCollection )
                            {
                                if ( docInfo != null )
                                {
                                    PrepareRemoveDocument( docInfo );
                                }
                            }
                        }
                    }

                    return true;
                }
                else if ( result == DialogResult.No )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Subclasses return false to keep the imported document loaded on its record after it is
        /// added.
        /// </summary>
        protected virtual bool SetDocToNullAfterDocAdd
        {
            get
            {
                // By default we set it to null to save memory.
                return true;
            }
        }

        /// <summary>
        /// Adds copies in every other target language for successful ordinary imports, when
        /// multi-language import is on and documents are added to the project. Example: targets
        /// {de, fr, it} and a document imported into de give copies in fr and it.
        /// AfterAlternativeTargetLangsAdded runs once per language that received a copy. Bilingual
        /// documents are not copied here.
        /// </summary>
        protected virtual void ProcessAlternativeTargetLangs()
        {
            if ( !JustImportDontAddToProject && importToMultipleTargetLangs && ImportResults != null )
            {
                foreach ( string targetLang in targetLangCodes )
                {
                    bool addedDocs = false;

                    int i = -1;
                    foreach ( DocumentImportResult importResult in ImportResults )
                    {
                        ++i;

                        // i indexes both the results and documentImportTasks, so the two arrays
                        // are expected to line up by file.
                        if ( importResult.Success && targetLang != importResult.TranslationDocInfo.TargetLangCode && !documentImportTasks[ i ].IsBilingual )
                        {
                            AddDocForTargetLang( importResult, targetLang, i );
                            addedDocs = true;
                        }
                    }

                    if ( addedDocs )
                    {
                        AfterAlternativeTargetLangsAdded( targetLang );
                    }
                }
            }
        }

        /// <summary>
        /// Creates the copy of a document for one further target language. The language pair is
        /// switched first because GetExportPath evaluates its rule with it, and the export path
        /// uses the file's converter name. The subclass creates the record, and its guid goes into
        /// the result slot of that language.
        /// </summary>
        protected void AddDocForTargetLang( DocumentImportResult impRes, string targetLang, int fileIndex )
        {
            string docNameToShow =
                    GetDocName(items[fileIndex]);

            currentLanguagePair = new LanguagePair( currentLanguagePair.Source, new Language( targetLang ) ); // needed for getting exportpath based on projectnames
            string exportPath = GetExportPath( docNameToShow, currentLanguagePair, documentImportTasks[ fileIndex ].ConverterName );

            Guid createdGuid = AddTranslationDocInfoForTargetLang( (TranslationDocInfo) impRes.TranslationDocInfo, targetLang, exportPath );

            ImportResults[ fileIndex ].DocumentGuids[ getTargetLangIndex( targetLang ) ] = createdGuid;
        }

        /// <summary>
        /// Hook called after a target language has received copies; empty here.
        /// </summary>
        protected virtual void AfterAlternativeTargetLangsAdded( string targetLangCode )
        {
        }

        /// <summary>
        /// Shows the current file's status on the progress form's last line (written from its caller,
        /// the server project's import controller).
        /// </summary>
        protected void setCurrentFileStatus( string text )
        {
            setProgressLastLineText( text );
        }

        /// <summary>
        /// Replaces every row of the document with the imported document's rows: the current form of
        /// the older swap of the source, target and status collections.
        /// </summary>
        private static void replaceRows( TranslationDocument document, TranslationDocument imported )
        {
            // Every row from 0 up to the current row count is replaced by the imported rows in one
            // range call. Example: a 100-row document given 98 imported rows ends with those 98
            // rows. Each imported row must be a TranslationRowImpl, or the cast throws.
            document.Accessor.ReplaceRowRange( 0, document.Accessor.AllRowCount, imported.Accessor.Rows.Cast<RentaZo.CoreStructures.TranslationRowImpl>().ToArray() );
        }

        /// <summary>
        /// The controller is the progress listener its importers report to (IProgressListener, as the
        /// on-server subclass passes it): each reported step advances the current file's progress.
        /// </summary>
        public void HandleProgressChange( int taskId, int value )
        {
            // taskId and value are ignored: each report counts as one step of the current file's
            // progress.
            stepProgressValue( false );
        }

        /// <summary>
        /// An importer's status text is shown on the progress form's last line.
        /// </summary>
        public void HandleStatusChange( string text )
        {
            setProgressLastLineText( text );
        }

        /// <summary>
        /// Hook run on each newly stored and opened ordinary document; empty here.
        /// </summary>
        protected virtual void RunRegularPostProcess( TranslationDocument td )
        {
        }

        /// <summary>
        /// Extension used for the translation-document comparison and for XLIFF reading; subclasses
        /// may derive it from a different name.
        /// </summary>
        protected virtual string GetDocExetension( string fileName )
        {
            return Path.GetExtension( fileName );
        }

        /// <summary>
        /// Identity by default; the returned name is used for naming, export paths and bilingual
        /// grouping.
        /// </summary>
        protected virtual string GetDocName( string fileName )
        {
            return fileName;
        }
        #endregion Processing

        #region Virtual functions

        /// <summary>
        /// Source of segmentation rules, filter configurations and export rules; it may be null
        /// only for bilingual imports.
        /// </summary>
        protected abstract IImportResourceContainer ImportResourceContainer { get; }

        /// <summary>
        /// Creates the record of a copy in another target language and returns the copy's guid.
        /// </summary>
        protected abstract Guid AddTranslationDocInfoForTargetLang( TranslationDocInfo sourceDocInfo, string targetLangCode, string exportPath );

        protected abstract string uniqueDocumentName( string originalFileName );

        /// <summary>
        /// Supplies the language pair and segmentation handler given to the convert controller. The
        /// handler must be usable as an ISegmentMatcher, because the call casts it directly.
        /// </summary>
        protected abstract TranslationEnvironment.TranslationEnvironment getTranslationEnvironment();

        /// <summary>
        /// Returns true, with the existing documents, when a file would replace documents already
        /// in the container.
        /// </summary>
        protected abstract bool CheckExistingTranslationDocument( string fileName, out List<IDocumentInfo> docinf );

        /// <summary>
        /// Views and documents of the container, searched linearly by guid in the bilingual paths.
        /// </summary>
        protected abstract TranslationViewInfo[] ViewInfos { get; }

        protected abstract IDocumentInfo[] TranslationInfos { get; }

        /// <summary>
        /// Document lifecycle hooks; the default bodies do nothing, for containers that keep
        /// nothing open.
        /// </summary>
        protected virtual void CloseDocument( IDocumentInfo docinfo )
        {
        }

        protected virtual void CloseDocumentAndRelatedViews( IDocumentInfo docinf )
        {
        }

        /// <summary>
        /// Removal happens in two steps: it is prepared when an overwrite is accepted, then
        /// committed or cancelled per file in finalizeOperationInMainThread. The defaults do
        /// nothing.
        /// </summary>
        protected virtual void PrepareRemoveDocument( IDocumentInfo doc )
        {
            // do nothing anyway
        }

        protected virtual void CancelRemoveDocument( IDocumentInfo doc )
        {
            // do nothing anyway
        }

        protected virtual void CommitRemoveDocument( IDocumentInfo doc )
        {
            // do nothing anyway
        }

        /// <summary>
        /// Must load the document so that GetDocument can return it.
        /// </summary>
        protected abstract void OpenDocument( IDocumentInfo docinf );

        protected virtual void UpdateTranslationInfo( TranslationDocInfo docInfo )
        {
            // for some reason the SAVE TD'I is not called in bilinging rtf update cases, so until this is resolved this hack is needed, see bug 2032993
        }

        /// <summary>
        /// Adds the record to the container; used for ordinary imports and for bilingual new
        /// documents.
        /// </summary>
        protected abstract void AddTranslationInfo( TranslationDocInfo docinfo, string fileName );

        /// <summary>
        /// Stores the rows of a file converted on the built path (<paramref name="importTask"/>) as a new document of
        /// the project under <paramref name="documentGuid"/>, and returns its record (not yet added to the project's
        /// list: AddTranslationInfo does that); null when it could not be stored.
        /// </summary>
        protected abstract TranslationDocInfo StoreImportedDocument( RentaZo.DocConverterFramework.Sdk.ImportTask importTask, Guid documentGuid, string documentName, string sourceFilePath, string exportPath );


        protected virtual void AddViewInfo( TranslationViewInfo docinfo )
        {
        }

        /// <summary>
        /// Default false: no document counts as part of a view, so overwrites are not refused for
        /// that reason and documents are closed on their own.
        /// </summary>
        protected virtual bool IsTranslationDocumentInlcudedInView( IDocumentInfo docinf )
        {
            return false; // it matters at the project
        }

        protected abstract void SaveDocument( IDocumentInfo docinfo, TranslationDocument documentData );

        protected abstract TranslationDocument GetDocument( IDocumentInfo docinfo );

        /// <summary>
        /// Validation hooks, where a subclass throws to refuse; the defaults accept.
        /// </summary>
        protected virtual void assertCanAddNewDocumentToProject()
        {
            ; // redefine it in deived class
        }

        protected virtual void assertCanUpdateBilingual()
        {
            ; // redefine it in deived class
        }

        protected virtual void assertHandlesBilingRtf()
        {
            ; // redefine it in deived class
        }

        /// <summary>
        /// Called once per bilingual file in ProcessItemsInBatch. For .doc and .rtf it must return
        /// an RtfImportUpdaterWrapper. For XLIFF it is cast to BiLingXliffImporter when documents
        /// are skipped.
        /// </summary>
        protected abstract IBilingualImporterSupportsUpdate createBilingualImporter( string filename );

        /// <summary>
        /// Hook called after a found document has been updated or replaced from a bilingual file
        /// and saved.
        /// </summary>
        protected virtual void afterUpdatedDocumentFromBilingual( IDocumentInfo foundDocInfo, TranslationDocument translationDocument )
        {
        }

        /// <summary>
        /// Container lookups through IDocumentContainingProvider. Unless these are overridden,
        /// projectInfo must implement that interface, or the 'as' cast yields null and the call
        /// throws.
        /// </summary>
        protected virtual bool ProjectContainsView( Guid documentGuid, out string foundViewName, out string foundViewTargetLang )
        {
            return (projectInfo as IDocumentContainingProvider).ContainsView( documentGuid, out foundViewName, out foundViewTargetLang );
        }

        protected virtual bool ProjectContainsView( string docName, string targetLang, out Guid foundViewGuid, out string foundViewName )
        {
            return (projectInfo as IDocumentContainingProvider).ContainsView( docName, targetLang, out foundViewGuid, out foundViewName );
        }

        protected virtual bool ProjectContainsView( string docName )
        {
            return (projectInfo as IDocumentContainingProvider).ContainsView( docName );
        }

        protected virtual bool ProjectContainsTrDocument( Guid documentGuid, out string foundDocName, out string foundDocTargetLang )
        {
            return (projectInfo as IDocumentContainingProvider).ContainsTrDocument( documentGuid, out foundDocName, out foundDocTargetLang );
        }

        protected virtual bool ProjectContainsTrDocument( string docName, string targetLang, out Guid foundDocGuid, out string foundDocName )
        {
            return (projectInfo as IDocumentContainingProvider).ContainsTrDocument( docName, targetLang, out foundDocGuid, out foundDocName );
        }

        protected virtual bool ProjectContainsTrDocument( string docName )
        {
            return (projectInfo as IDocumentContainingProvider).ContainsTrDocument( docName );
        }

        protected virtual string GetUniqueDocumentNameFromDocumentContainingProvider( Type documentType, string originalName, bool langIndependent, string targetLang )
        {
            return (projectInfo as IDocumentContainingProvider).UniqueDocumentName( documentType, originalName, langIndependent, targetLang );
        }

        protected virtual string GetExtension( string path )
        {
            return System.IO.Path.GetExtension( path );
        }

        /// <summary>
        /// Tells importBilingual whether the name and guid rules can be applied.
        /// </summary>
        protected virtual bool ExistsDocumentContainingProvider()
        {
            return ( projectInfo is IDocumentContainingProvider );
        }

        // workaround to avoid message boxes from background thread
        // also supports JustImportDontAddToProject feature
        protected virtual bool CanImportUpdateWithoutGuid( string fileName )
        {
            // Default true; returning false leaves a guidless MBD without a group or settings.
            return true;
        }
        // workaround to avoid message boxes from background thread
        // also supports JustImportDontAddToProject feature
        protected virtual bool CanImportToProject( string fileName )
        {
            return true;
        }

        protected virtual bool CanUpdateFromBilingual( string fileName )
        {
            // Default true; returning false leaves a file matching an existing document without
            // update settings.
            return true;
        }

        protected virtual bool XliffLangPairIsCorrect( LanguagePair xliffLangPair, string fileName )
        {
            // The defaults accept every XLIFF language pair and guid list.
            return true;
        }

        protected virtual bool XliffGuidsAreCorrect( List<KeyValuePair<Guid, string>> guids, string fileName )
        {
            return true;
        }

        /// <summary>
        /// Skips XLIFF files of unknown origin and lists them in one message; nothing happens for
        /// an empty list.
        /// </summary>
        protected virtual void HandleXliffStructuralError( List<String> unknownOriginFiles )
        {
            if ( unknownOriginFiles.Count == 0 )
            {
                return;
            }
            
            string message =
                RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.StructuralError.MessageBox.Message" ) + Environment.NewLine;
            foreach ( var unknownOriginFile in unknownOriginFiles )
            {
                documentImportTasks[ items.IndexOf( unknownOriginFile ) ].Skip = true;
                message = message + Environment.NewLine + unknownOriginFile;
            }
            showMessageBoxFromBackgroundThread( message, "", MessageBoxButtons.OK, MessageBoxIcon.Information );
        }

        /// <summary>
        /// Reports the file name and the parser's message as a warning and marks the file as
        /// skipped.
        /// </summary>
        protected virtual void HandleXliffXmlSyntaxError( string fileName, int docCount, System.Xml.XmlException xmle )
        {
            string noMoreErrorMessages = RentaZoResourceManager.Instance.GetString( "BilingualImport.XliffImport.SyntaxError" );
            noMoreErrorMessages = string.Format( noMoreErrorMessages, fileName, xmle.Message );
            signalWarning( noMoreErrorMessages );
            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
        }

        /// <summary>
        /// Shows the option form for multi-document XLIFF imports on the main thread and turns its
        /// entries into settings; returns false when the user cancels. Documents left without a
        /// language go to their file's skip list, which requires the file's updater to be a
        /// BiLingXliffImporter. Those documents are no longer reported as duplicates.
        /// </summary>
        protected virtual bool CreateMultipleXliffImportSettings( BiLingualImportInfo importInfo, Dictionary<Guid, String> duplicatedDocs, List<String> lDocsXliff )
        {
            BiLingualImportOptionForm optionForm = null;

            if ( ( ExecuteInMainWindowThreadDlgResult( delegate
            {
                optionForm = new BiLingualImportOptionForm( importInfo );
                return optionForm.ShowDialog( progressForm );
            } ) ) == DialogResult.OK )
            {
                foreach ( KeyValuePair<string, BiLingualImportSettings> entry in optionForm.Settings.FileList )
                {
                    string fileName = null;

                    Guid docGuid = Guid.Empty;

                    // docGuid calculation is caused by "Xliff Issue".
                    if ( entry.Key.Contains( "#id:#" ) )
                    {
                        // Example: the key 'C:\a.xlf#id:#' followed by a guid splits into
                        // 'C:\a.xlf' and the guid text after the five-character marker.
                        fileName = entry.Key.Substring( 0, entry.Key.IndexOf( "#id:#" ) );
                        docGuid = new Guid(entry.Key.Substring(entry.Key.IndexOf("#id:#") + 5));

                        if ( entry.Value.TargetLang == null )
                        {
                            BiLingXliffImporter bilingualUpdater = documentImportTasks[ items.IndexOf( fileName ) ].BilingualUpdater as BiLingXliffImporter;
                            bilingualUpdater.DocumentGuidsToSkip.Add( docGuid );

                            // remove duplicated try for these documents!!!
                            if ( duplicatedDocs.ContainsKey( docGuid ) )
                            {
                                duplicatedDocs.Remove( docGuid );
                            }
                        }
                    }
                    else
                    {
                        fileName = entry.Key;

                        if ( entry.Value.TargetLang == null )
                        {
                            documentImportTasks[ items.IndexOf( fileName ) ].Skip = true;
                        }
                    }

                    string newTargetLang = null;
                    // A whole-file entry's language overrides the per-document language for the
                    // same file.
                    if ( optionForm.Settings.FileList.ContainsKey(fileName) )
                    {
                        newTargetLang = optionForm.Settings.GetTargetLang(fileName);
                    }

                    bilingualImportSettings.AddOrUpdateSettings(fileName, new BiLingualImportSettings(newTargetLang != null ? newTargetLang : entry.Value.TargetLang, entry.Value.ImportToAllLang, docGuid ) );
                }

                string message;
                foreach (string bilingXliff in lDocsXliff)
                {
                    // When duplicates remain, the header and the duplicated document names are
                    // written to the progress form in blue. The list header text is stored as the
                    // Warning of each XLIFF file's result.
                    if ( duplicatedDocs.Count > 0 )
                    {
                        message = RentaZoResourceManager.Instance.GetString( "TranslationDocImportControler.XliffImport.DuplicatedDocNamesMessage" );
                        progressForm.SafeSetLastLineText( message, Color.Blue );
                        progressForm.SafeAppendLine( "" );

                        message = RentaZoResourceManager.Instance.GetString( "TranslationDocImportControler.XliffImport.DuplicatedDocNamesList" );
                        progressForm.SafeSetLastLineText( message, Color.Blue );
                        progressForm.SafeAppendLine( "" );
                        foreach ( KeyValuePair<Guid, String> pair in duplicatedDocs )
                        {
                            progressForm.SafeSetLastLineText( "\t" + pair.Value, Color.Blue );
                            progressForm.SafeAppendLine( "" );
                            importResult[ items.IndexOf( bilingXliff ) ].Warning = message;
                        }
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion Virtual functions
    }
}
