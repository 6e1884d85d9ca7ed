/*
 * Imports files into a project as translation documents, building on the shared import flow of
 * TranslationDocImportControllerBase and adding project storage and bookkeeping. The static
 * Execute overloads build a controller, can pair each file with existing documents to overwrite,
 * and then call the instance Execute. That method checks any GUID overrides, runs the base import
 * through run(), and copies assignment and handoff data onto the overwritten records. During the
 * run, the base class calls the overrides here to store converted rows, add, update or remove
 * records, open and save documents, and copy results to other target languages. Project
 * document-info updates stay blocked for the whole run and are released with one notification at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Translation;
using RentaZo.ReferenceDocuments;
// The older document records, as in TranslationDocImportControllerBase: a project document's record is
// ProjectTranslationDocumentInfo (its IsView tells a view), read through 071's IDocumentInfo.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TranslationViewInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
    /// <summary>
    /// This small helper class handles all kinds of translation document import in the project.
    /// </summary>
    public partial class TranslationDocImportController : TranslationDocImportControllerBase
    {
        /// <summary>
        /// True for every import mode except Bilingual. When it is true, the prepare and finalize
        /// steps set up and dispose the segmentation handler of the target language's translation
        /// environment, and getTranslationEnvironment may be used.
        /// </summary>
        bool useTranslationEnvironment;
        /// <summary>
        /// The project that supplies records, storage, translation environments and handoff info to
        /// every override below. It also serves as the import resource container.
        /// </summary>
        protected ProjectDocument projectDocument;

        /// <summary>
        /// As the <see cref="Execute(Form, ImportModeEnum, ProjectDocument, string, string[])"/> below.
        /// Differs in that this used an explicit converter configuration instead of the [default one].
        /// </summary>
        /// <param name="ownerForm"></param>
        /// <param name="importMode"></param>
        /// <param name="projectDocument"></param>
        /// <param name="currentTargetLang"></param>
        /// <param name="fileNames"></param>
        /// <param name="converterName"></param>
        /// <returns></returns>
        public static bool Execute(Form ownerForm,
                                   ImportModeEnum importMode,
                                   ProjectDocument projectDocument,
                                   string currentTargetLang,
                                   string[] fileNames,
                                   string converterName)
        {
            // Passes one null filter configuration per file, or null when there are no files. Each
            // file then gets whatever the base class does with a missing configuration.
            object[] filterConfigs = fileNames == null ? null : new object[fileNames.Length];
            // The converter name goes in as a one-element array, whatever the number of files. All
            // project target languages are passed as the target set.
            TranslationDocImportController importer = new TranslationDocImportController(
                ownerForm,
                null,
                importMode,
                projectDocument,
                currentTargetLang,
                projectDocument.TargetLangCodes,
                fileNames,
                new string[] { converterName },
                filterConfigs);
            importer.Execute();
            // Reports success as soon as at least one file was imported. Unlike the overload with
            // per-file results, it does not look at cancellation.
            return importer.successFileCount > 0;
        }

        /// <summary>
        /// Imports the files with the default converter.
        /// </summary>
        /// <param name="ownerForm"></param>
        /// <param name="importMode"></param>
        /// <param name="projectDocument"></param>
        /// <param name="currentTargetLang"></param>
        /// <param name="fileNames"></param>
        /// <returns>
        /// the number of successfully imported files
        /// </returns>
        public static int Execute(Form ownerForm,
                                   ImportModeEnum importMode,
                                   ProjectDocument projectDocument,
                                   string currentTargetLang,
                                   string[] fileNames)
        {
            // Same setup as the overload above, but the single converter entry is null, which
            // selects the default converter.
            object[] filterConfigs = fileNames == null ? null : new object[fileNames.Length];
            TranslationDocImportController importer = new TranslationDocImportController(
                ownerForm,
                null,
                importMode,
                projectDocument,
                currentTargetLang,
                projectDocument.TargetLangCodes,
                fileNames,
                new string[] { null },
                filterConfigs);
            importer.Execute();
            // Returns the count itself rather than a flag, so a caller can tell partial success
            // (for example 2 of 5) from total failure (0).
            return importer.successFileCount;
        }

        /// <summary>
        /// Imports the files with the given converters and filter configurations.
        /// The documents in tddsToOverwriteParam whose source file matches an imported file are overwritten.
        /// </summary>
        /// <param name="ownerForm"></param>
        /// <param name="importMode"></param>
        /// <param name="projectDocument"></param>
        /// <param name="currentTargetLang">This is needed. It is the target lang selected.</param>
        /// <param name="fileNames"></param>
        /// <param name="converterNames"></param>
        /// <param name="filterConfigs"></param>
        /// <param name="successPerFile"></param>
        /// <param name="tddsToOverwriteParam"></param>
        /// <returns></returns>
        public static bool Execute(
            Form ownerForm,
            ImportModeEnum importMode,
            ProjectDocument projectDocument,
            string currentTargetLang,
            string[] fileNames,
            string[] converterNames,
            object[] filterConfigs,
            out bool[] successPerFile,
            List<TranslationDocInfo> tddsToOverwriteParam)
        {
            // The caller's converter names and filter configurations are passed through unchanged.
            // Unlike the overloads above, no null array is built here.
            TranslationDocImportController importer = new TranslationDocImportController(ownerForm,
                                                                                  null,
                                                                                  importMode,
                                                                                  projectDocument,
                                                                                  currentTargetLang,
                                                                                  projectDocument.TargetLangCodes,
                                                                                  fileNames,
                                                                                  converterNames,
                                                                                  filterConfigs);
            // The overwrite lists are indexed like fileNames, one list per file, so fileNames must
            // not be null here. A file with no matching record gets an empty list, not null.
            importer.tddsToOverwrite = new List<IDocumentInfo>[fileNames.Length];
            // A null parameter is treated as an empty list, so every file gets an empty overwrite
            // list and nothing is overwritten.
            if (tddsToOverwriteParam == null)
            {
                tddsToOverwriteParam = new List<TranslationDocInfo>();
            }

            for (int i = 0; i < fileNames.Length; i++)
            {
                importer.tddsToOverwrite[i] = new List<IDocumentInfo>();
                foreach (TranslationDocInfo tddp in tddsToOverwriteParam)
                {
                    // Pairing uses exact, case-sensitive string equality of paths. This differs
                    // from CheckExistingTranslationDocument, which ignores case. Several records
                    // (for example one per target language) can match the same file and are all
                    // added.
                    if (tddp.SourceFilePath == fileNames[i])
                    {
                        importer.tddsToOverwrite[i].Add(tddp);
                    }
                }
            }

            // Fills successPerFiles, successFileCount and cancelled, which are read right after.
            importer.Execute();

            successPerFile = importer.successPerFiles;
            // A cancelled run counts as a failure even if some files were already imported.
            return importer.successFileCount > 0 && !importer.cancelled;
        }

        /// <summary>
        /// Creates the controller for all target languages of the project.
        /// </summary>
        /// <param name="ownerForm"></param>
        /// <param name="progressForm"></param>
        /// <param name="importMode"></param>
        /// <param name="projectDocument"></param>
        /// <param name="currentTargetLang"></param>
        /// <param name="fileNames"></param>
        /// <param name="converterNames"></param>
        /// <param name="filterConfigs"></param>
        public TranslationDocImportController(Form ownerForm,
            ProgressForm progressForm,
            ImportModeEnum importMode,
            ProjectDocument projectDocument,
            string currentTargetLang,
            string[] fileNames,
            string[] converterNames,
            object[] filterConfigs)
            : this(ownerForm,
                    progressForm,
                    importMode,
                    projectDocument,
                    currentTargetLang,
                    projectDocument.TargetLangCodes,
                    fileNames,
                    converterNames,
                    filterConfigs)
        {
        }

        /// <summary>
        /// Default to true. createBilingualImporter copies them onto the importer only when it is a
        /// BiLingImporter; other importers ignore them.
        /// </summary>
        public bool MbdImport_ImportPreview = true;
        public bool MbdImport_ImportSkeleton = true;


        /// <summary>
        /// Passes the project document twice, once for each of the two roles the base constructor
        /// takes, plus the project's source language.
        /// </summary>
        public TranslationDocImportController(
            Form ownerForm,
            ProgressForm progressForm,
            ImportModeEnum importMode,
            ProjectDocument projectDocument,
            string currentTargetLang,
            IList<string> targetLangCodes,
            string[] fileNames,
            string[] converterNames,
            object[] filterConfigs)
            : base(ownerForm,
                    progressForm,
                    importMode,
                    projectDocument,
                    projectDocument,
                    projectDocument.SourceLangCode,
                    targetLangCodes,
                    currentTargetLang,
                    fileNames,
                    converterNames,
                    filterConfigs)
        {
            // Bilingual files carry their own segmentation, so only the other modes need a
            // translation environment.
            this.useTranslationEnvironment = (importMode != ImportModeEnum.Bilingual);
            this.projectDocument = projectDocument;
        }

        public void Execute()
        {
            // we will handle updates more efficiently here, so before importing:
            projectDocument.blockTranslationDocInfoUpdate = true;
            // The try/finally ensures the update block is lifted and status listeners are told,
            // even when validation or the import throws.
            try
            {

                // Overrides are a grid of one row per import item and one column per target
                // language. They are only accepted for Bilingual imports. Any mismatch stops the
                // run before anything is imported.
                if (documentGuidOverrides != null)
                {
                    if (importMode != ImportModeEnum.Bilingual)
                    {
                        throw new NotSupportedException();
                    }
                    if (documentGuidOverrides.GetLength(0) != items.Count)
                    {
                        throw new Exception("documentGuidOverrides first dimension is not correct.");
                    }
                    if (documentGuidOverrides.GetLength(1) != targetLangCodes.Count)
                    {
                        throw new Exception("documentGuidOverrides second dimension is not correct.");
                    }
                }
                // The shared import run of the base class. It calls the overrides below, and the
                // overwrite records are only merged after it returns.
                run();

                // Now truly update the selected documents that were set to Overwrite
                List<TranslationDocInfo> tddsToUpdate = new List<TranslationDocInfo>();
                // Collects only overwrite entries that are project document records; entries of
                // any other IDocumentInfo type are skipped.
                if (tddsToOverwrite != null)
                {
                    foreach (List<IDocumentInfo> lidop in tddsToOverwrite)
                    {
                        foreach (IDocumentInfo tddp in lidop)
                        {
                            // The aliases make this record type the same one used for views, so
                            // view records in the lists also pass this check.
                            if (tddp is TranslationDocInfo)
                            {
                                tddsToUpdate.Add(tddp as TranslationDocInfo);
                            }
                        }
                    }
                } // if
                // Each overwrite record is matched against every project record by name and target
                // language. Every match is updated, so duplicates with the same name and language
                // all receive the values.
                foreach (TranslationDocInfo tddta in tddsToUpdate)
                {
                    foreach (TranslationDocInfo tddexist in projectDocument.TranslationInfos)
                    {
                        // Only the assignment data is carried over (names and handoff statuses),
                        // and the existing record object stays in the list. For example, a
                        // translator status of HandedOff on the incoming record becomes
                        // HandoffNeeded on the existing one.
                        if (tddta.Name == tddexist.Name
                            && tddta.TargetLangCode == tddexist.TargetLangCode)
                        {
                            // match.
                            tddexist.TranslatorName = tddta.TranslatorName;
                            // Handoffs that were not yet delivered (the current HandoffNeeded/HandedOff, the older
                            // NotSent/InProgress) are reset to HandoffNeeded, since the new content was never
                            // handed off; delivered states are kept.
                            if (tddta.TranslatorHandoffStatus == (byte)DocHandoffStatus.HandedOff
                                || tddta.TranslatorHandoffStatus == (byte)DocHandoffStatus.HandoffNeeded)
                            {
                                // should set status to NotSent
                                tddexist.TranslatorHandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
                            }
                            else
                            {
                                // use new status
                                tddexist.TranslatorHandoffStatus = tddta.TranslatorHandoffStatus;
                            }
                            // Reviewer 1 follows the same rule as the translator: HandedOff or
                            // HandoffNeeded becomes HandoffNeeded, and any other status is copied
                            // as is.
                            tddexist.Reviewer1Name = tddta.Reviewer1Name;
                            if (tddta.Reviewer1HandoffStatus == (byte)DocHandoffStatus.HandedOff
                                || tddta.Reviewer1HandoffStatus == (byte)DocHandoffStatus.HandoffNeeded)
                            {
                                tddexist.Reviewer1HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
                            }
                            else
                            {
                                tddexist.Reviewer1HandoffStatus = tddta.Reviewer1HandoffStatus;
                            }
                            // Reviewer 2 follows the same rule as the translator and Reviewer 1.
                            tddexist.Reviewer2Name = tddta.Reviewer2Name;
                            if (tddta.Reviewer2HandoffStatus == (byte)DocHandoffStatus.HandedOff
                               || tddta.Reviewer2HandoffStatus == (byte)DocHandoffStatus.HandoffNeeded)
                            {
                                tddexist.Reviewer2HandoffStatus = (byte)DocHandoffStatus.HandoffNeeded;
                            }
                            else
                            {
                                tddexist.Reviewer2HandoffStatus = tddta.Reviewer2HandoffStatus;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Lifts the block before raising the event, so listeners see the updates of the
                // whole import in one notification.
                projectDocument.blockTranslationDocInfoUpdate = false;
                projectDocument.OnTranslationStatusChanged();
            }
        }

        /// <summary>
        /// The project itself provides the import resources.
        /// prepareOperationInMainThreadWithProgressFormShown reads segmentation rules from here.
        /// </summary>
        protected override IImportResourceContainer ImportResourceContainer
        {
            get
            {
                return projectDocument;
            }
        }

        /// <summary>
        /// Copies the source record to another target language, keeps the given export path, and
        /// registers the copy in the project. The copy's GUID is returned so the base class can
        /// refer to the new document.
        /// </summary>
        protected override Guid AddTranslationDocInfoForTargetLang(TranslationDocInfo sourceDocInfo,
            string targetLangCode, string exportPath)
        {
            TranslationDocInfo targetDocInfo = projectDocument.CopyDocumentToLang(sourceDocInfo, targetLangCode, true);
            targetDocInfo.ExportPath = exportPath;
            projectDocument.TranslationInfos.Add(targetDocInfo);
            return targetDocInfo.DocumentGuid;
        }

        /// <summary>
        /// Runs only for the language just added. Repetitions are detected across the whole project
        /// for that one language, and the handoff info is refreshed because the document set
        /// changed.
        /// </summary>
        protected override void AfterAlternativeTargetLangsAdded(string targetLangCode)
        {
            RepetitionDetectionController.ExecuteProjectWideDetection(projectDocument, new[] { targetLangCode });
            projectDocument.HandoffInfo.OnProjectChanged();
        }

        protected override void ProcessAlternativeTargetLangs()
        {
            // The base step runs first; the copies below are added on top of it for bilingual
            // imports marked "import to all languages".
            base.ProcessAlternativeTargetLangs();

            if (importToMultipleTargetLangs
                && importResult != null
                && bilingualImportSettings.FileCount > 0)
            {
                // itemIndex grows with every result, failed or not. It selects both the import
                // item and the row of documentGuidOverrides for that result.
                int itemIndex = 0;
                foreach (DocumentImportResult idr in ImportResults)
                {
                    if (idr.Success)
                    {
                        TranslationDocInfo sourceDocInfo = (TranslationDocInfo)idr.TranslationDocInfo;

                        if (bilingualImportSettings.GetImportToAllLang(items[itemIndex]))
                        {
                            // add copies of this document for all other target languages!
                            int targetLangIndex = -1;
                            // targetLangIndex also counts the language that is skipped, so it
                            // stays equal to the language's position in targetLangCodes and to the
                            // override column. With {de, fr, it} and a document imported to fr,
                            // copies are made for de (column 0) and it (column 2).
                            foreach (string targetLangCode in targetLangCodes)
                            {
                                targetLangIndex++;
                                if (targetLangCode != idr.TranslationDocInfo.TargetLangCode)
                                {
                                    // Without overrides, Guid.Empty is passed as the GUID to use
                                    // for the copy.
                                    TranslationDocInfo targetDocInfo = projectDocument.CopyDocumentToLang(sourceDocInfo,
                                        targetLangCode, true,
                                        documentGuidOverrides == null ? Guid.Empty : documentGuidOverrides[itemIndex, targetLangIndex]);
                                    targetDocInfo.ExportPath = sourceDocInfo.ExportPath;
                                    projectDocument.TranslationInfos.Add(targetDocInfo);
                                    projectDocument.HandoffInfo.OnProjectChanged();
                                }
                            }
                        }
                    }
                    itemIndex++;
                }
            }
        }

        /// <summary>
        /// Returns true when the base returned true or when the segmentation handler could not be
        /// prepared. It returns false only when both steps succeeded.
        /// </summary>
        protected override System.Boolean prepareOperationInMainThreadWithProgressFormShown()
        {
            if (base.prepareOperationInMainThreadWithProgressFormShown()) { return true; }

            if (useTranslationEnvironment)
            {
                // The handler is prepared for the current target language with the container's
                // segmentation rules. finalizeOperationInBackgroundThread disposes it again.
                if (!projectDocument.TranslationEnvironments[currentLanguagePair.Target.LangCode].PrepareSegmentationHandlerForSourceOnly(ImportResourceContainer.SegmentationRuleResources))
                { return true; }
            }

            return false;
        }

        /// <summary>
        /// Without import results, the base summary is used; without a progress form, nothing is
        /// written.
        /// </summary>
        protected override void handleFinish()
        {
            if (importResult == null)
            {
                base.handleFinish();
                return;
            }

            if (progressForm == null) { return; }

            // The total counts the import items plus the extra documents found inside
            // multi-document bilingual files. For example, 3 items with 2 extra documents and 4
            // successes give 5 total and 1 failed, passed with the warning count to the summary
            // template.
            int successFiles = 0;
            foreach (DocumentImportResult idr in importResult)
            { if (idr.Success) { successFiles++; } }

            string message = String.Format(summaryTemplate,
                items.Count + extraDocCountInMultiFileBilingFiles, successFiles, items.Count + extraDocCountInMultiFileBilingFiles - successFiles,
                warningCount);
            appendProgressLine(message);
        }

        /// <summary>
        /// The language pair is restored first, so the handler disposed and the repetition
        /// detection below both use the original target language.
        /// </summary>
        protected override void finalizeOperationInBackgroundThread()
        {
            currentLanguagePair = originalLanguagePair;

            if (useTranslationEnvironment)
            {
                projectDocument.TranslationEnvironments[currentLanguagePair.Target.LangCode].DisposeSegmentationHandler();
            }

            base.finalizeOperationInBackgroundThread();

            // Post-processing runs only when something was imported and the documents were added
            // to the project. It detects repetitions for the original target language across the
            // project and reports the step on the progress form.
            if (successFileCount > 0 && !JustImportDontAddToProject)
            {
                appendProgressLine(String.Empty);
                appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.PostProcessing"));
                RepetitionDetectionController.ExecuteProjectWideDetection(projectDocument, new[] { currentLanguagePair.Target.LangCode });
                appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Done"));
            }
        }

        /// <summary>
        /// The name is the file name without its extension, made unique among the project's
        /// translation documents.
        /// </summary>
        protected override string uniqueDocumentName(string fileName)
        { return projectDocument.UniqueDocumentName(typeof(TranslationDocument), // every translation document's type (ProjectTranslationDocumentInfo.GetDocType)
            Path.GetFileNameWithoutExtension(fileName), true);
        }

        /// <summary>
        /// Only valid outside Bilingual mode; otherwise it throws instead of returning an
        /// environment that was never prepared.
        /// </summary>
        protected override RentaZo.TranslationEnvironment.TranslationEnvironment getTranslationEnvironment()
        {
            if (!useTranslationEnvironment)
            {
                throw new Exception("Can not use TranslationEnvironments if useTranslationEnvironment is false (TEs are not set properly in this case.)");
            }
            return projectDocument.TranslationEnvironments[currentLanguagePair.Target.LangCode];
        }

        /// <summary>
        /// Runs the base post-processing first. The document must already have a GUID before its
        /// errors are refreshed, otherwise this throws.
        /// </summary>
        protected override void RunRegularPostProcess(TranslationDocument td)
        {
            base.RunRegularPostProcess(td);

            if (td.DocumentGuid == Guid.Empty)
            {
                throw new InvalidOperationException("Document GUID has not been filled yet");
            }

            // The imported document is opened from the project (no separate registry of documents under import): its
            // rows' errors are found by the fast QA checks of the current document (the older per-segment
            // registration with SegmentInfoService over the in-memory collections).
            td.RefreshAllErrorsFast();
        }

        /// <summary>
        /// The project is auto-saved only after the base main-thread finalization has finished.
        /// </summary>
        protected override void finalizeOperationInMainThread()
        {
            base.finalizeOperationInMainThread();
            projectDocument.AutoSave();
        }

        // The project removes a document in one step: nothing to prepare or cancel, the overwritten
        // document goes at the commit.
        protected override void PrepareRemoveDocument(IDocumentInfo doci)
        {
        }

        /// <summary>
        /// Nothing to undo, since PrepareRemoveDocument does nothing.
        /// </summary>
        protected override void CancelRemoveDocument(IDocumentInfo doc)
        {
        }

        /// <summary>
        /// Removal happens only at commit. A record that is not a project document record reaches
        /// RemoveDocument as null.
        /// </summary>
        protected override void CommitRemoveDocument(IDocumentInfo doc)
        {
            projectDocument.RemoveDocument(doc as TranslationDocInfo);
        }

        /// <summary>
        /// Path matching here ignores case. The method returns true, with the list filled, when at
        /// least one project document was imported from the same file.
        /// </summary>
        protected override bool CheckExistingTranslationDocument(string fileName, out List<IDocumentInfo> docinfList)
        {
            // The documents imported from the same file (as the server project's controller does).
            docinfList = new List<IDocumentInfo>();
            foreach (TranslationDocInfo tdi in projectDocument.TranslationInfos)
            {
                if (string.Equals(tdi.SourceFilePath, fileName, StringComparison.OrdinalIgnoreCase))
                    docinfList.Add(tdi);
            }
            return docinfList.Count > 0;
        }

        /// <summary>
        /// Membership in a view is checked by the document's GUID.
        /// </summary>
        protected override bool IsTranslationDocumentInlcudedInView(IDocumentInfo docinf)
        {
            return projectDocument.IsTranslationDocumentIncludedInView(docinf.DocumentGuid);
        }

        /// <summary>
        /// Builds a new array on each read. pos starts at -1 and is incremented before use, so the
        /// first record lands at index 0 and the array is full when the loop ends.
        /// </summary>
        protected override IDocumentInfo[] TranslationInfos
        {
            get
            {
                IDocumentInfo[] arr = new IDocumentInfo[projectDocument.TranslationInfos.Count];
                int pos = -1;
                foreach (TranslationDocInfo tddi in projectDocument.TranslationInfos)
                {
                    arr[++pos] = tddi;
                }
                return arr;
            }
        }

        /// <summary>
        /// Same copy pattern as TranslationInfos, applied to the project's view records.
        /// </summary>
        protected override TranslationViewInfo[] ViewInfos
        {
            get
            {
                TranslationViewInfo[] arr = new TranslationViewInfo[projectDocument.ViewInfos.Count];
                int pos = -1;
                foreach (TranslationViewInfo tddi in projectDocument.ViewInfos)
                {
                    arr[++pos] = tddi;
                }
                return arr;
            }
        }

        delegate void CloseDocumentDelegate(RentaZo.ApplicationFramework.Document doc);

        /// <summary>
        /// Stores the opened document on the record, where GetDocument and SaveDocument later find
        /// it.
        /// </summary>
        protected override void OpenDocument(IDocumentInfo docinf)
        {
            (docinf as DocumentInfo).Document = projectDocument.OpenTranslationDocument(docinf as DocumentInfo);
            // (the record reads the statistics of the current document directly: no status events to listen to)
        }

        /// <summary>
        /// Registers the record and refreshes the handoff info. The record itself is created by
        /// StoreImportedDocument.
        /// </summary>
        protected override void AddTranslationInfo(TranslationDocInfo docinfo, string fileName)
        {
            // (the record's target language is in its static info, set when it was made: no language pair to keep)
            projectDocument.TranslationInfos.Add(docinfo);
            projectDocument.HandoffInfo.OnProjectChanged();
        }

        /// <summary>
        /// Stores the converted rows as a new document of the project, in a document folder of its own (as
        /// LocalImportController stores an imported file); the record is added to the project by AddTranslationInfo.
        /// </summary>
        protected override TranslationDocInfo StoreImportedDocument(RentaZo.DocConverterFramework.Sdk.ImportTask importTask, Guid documentGuid, string documentName, string sourceFilePath, string exportPath)
        {
            // Returns null for a missing or unsuccessful task, and nothing is written to disk.
            if (importTask == null || importTask.Status != RentaZo.DocConverterFramework.Sdk.ImportTask.ImportStatus.Successful)
                return null;
            // The project's storage database is created lazily, on the first stored import.
            if (projectDocument.StorageService == null)
                projectDocument.StorageService = RentaZo.Translation.Storage.SqlCeStorageService.CreateDatabase(projectDocument.ProjectDirectory, projectDocument.ProjectGuid, projectDocument.GetTranslationDocumentProjectContext());
            // When the caller supplies a source path that differs from the task's original path,
            // an aspect is attached so that path replaces the original.
            if (sourceFilePath != null && sourceFilePath != importTask.ImportOptions.OriginalPath)
                importTask.ImportOptions.SetAspect(new RentaZo.Project.ImportExport.SourceFilePathOverrideAspect(sourceFilePath));

            // Each document gets a randomly named folder under the project's Documents directory.
            // Only the folder's own name is kept, as a path relative to the documents directory.
            string documentsDir = Path.Combine(projectDocument.ProjectDirectory, "Documents");
            string storageDir = Path.GetFileName(RentaZo.CoreStructures.DocumentInfo.GetRandomDocumentFolder(documentsDir));
            // The record is built with the caller's GUID and the current target language. Index 0
            // is passed as the document position within the task.
            RentaZo.CoreStructures.DocumentInfo docInfo = RentaZo.Project.ImportExport.ImportTaskExtensions.CreateDocumentInfoWithGuid(importTask, 0, currentLanguagePair.Target.LangCode, storageDir, exportPath, null, documentGuid);
            var tdi = new TranslationDocInfo(docInfo, new WorkflowInfo());
            string storagePath = docInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory);
            Bridarix.Utils.IOHelper.EnsureDirExists(storagePath);
            // The converter's storage folder contents are copied into the document's own storage
            // folder before the rows are saved.
            Bridarix.Utils.IOHelper.CopyContentOfFolder(importTask.StorageFolder, storagePath, false);
            // FullSaveNeeded makes the save write the complete document, together with its
            // workflow info, tag definitions, preview info and a default empty LQA model.
            var core = new TranslationDocumentCore(docInfo, importTask.Content.RowsAsReadOnly(), null) { FullSaveNeeded = true };
            projectDocument.StorageService.SaveDocumentAndAllInfos(core, tdi.WorkflowInfo, importTask.TagDefinition, importTask.ExternalPreviewInfo, RentaZo.CoreStructures.LQAModel.GetDefaultEmptyModel(), null);
            return tdi;
        }

        /// <summary>
        /// Replaces the first project record with the same GUID by the given record. When no record
        /// matches, nothing changes.
        /// </summary>
        protected override void UpdateTranslationInfo(TranslationDocInfo docInfo)
        {
            for (int i = 0; i < projectDocument.TranslationInfos.Count; i++)
            {
                TranslationDocInfo tddi = projectDocument.TranslationInfos[i];
                if (tddi.DocumentGuid.Equals(docInfo.DocumentGuid))
                {
                    projectDocument.TranslationInfos[i] = docInfo;
                    break;
                }
            }
        }

        /// <summary>
        /// Adds the view record and refreshes the handoff info, the same way documents are added.
        /// </summary>
        protected override void AddViewInfo(TranslationViewInfo docinfo)
        {
            // (the record's target language is in its static info, set when it was made: no language pair to keep)
            projectDocument.ViewInfos.Add(docinfo);
            projectDocument.HandoffInfo.OnProjectChanged();
        }

        protected override void SaveDocument(IDocumentInfo docinfo, TranslationDocument docData)
        {
            // if the document is open, save the open instance, otherwise the imported data
            projectDocument.SaveDocument((docinfo as DocumentInfo).Document ?? docData);
        }

        /// <summary>
        /// Returns the document attached to the record by OpenDocument.
        /// </summary>
        protected override TranslationDocument GetDocument(IDocumentInfo docinfo)
        {
            return (docinfo as DocumentInfo).Document;
        }

        protected override IBilingualImporterSupportsUpdate createBilingualImporter(string filename)
        {
            // The importer is chosen by the file name and its extension, and gets this controller,
            // the progress form and the project.
            IBilingualImporterSupportsUpdate importer = BilingualImportUpdateFactory.CreateImporter(filename, GetDocExetension(filename), this, progressForm, projectDocument);
            // Only BiLingImporter instances take the preview and skeleton flags; other importers
            // are returned unchanged.
            if (importer is BiLingImporter)
            {
                ((BiLingImporter)importer).ImportPreview = this.MbdImport_ImportPreview;
                ((BiLingImporter)importer).ImportSkeleton = this.MbdImport_ImportSkeleton;
            }
            return importer;
        }
    }
}
