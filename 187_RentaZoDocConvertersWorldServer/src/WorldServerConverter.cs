/*
 * Imports and exports bilingual packaged XLIFF documents by handing character reading, tag
 * filling, segment handling, post-processing and export to an inner XLIFFConverter, while this
 * class manages the package skeleton inside a shared CommonStorage folder. Before import, the
 * IDocumentExaminer methods read the source file, split one import task into one task per possible
 * target language and then into one task per contained file, each with its own configuration whose
 * FileInfo names that file. Files flagged IsSDLXLIFF get a WorldServerPBConverterConfiguration
 * instead, placed first in a new chain when the incoming configuration is chained. At import time
 * OpenDocument must run first, because it stores commonStorageFolder and prepares the inner
 * converter that every later import call reads from or locks on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WorldServer.Common;
using System.IO;
using RentaZo.DocConverters.WorldServerPB;
using RentaZo.DocConverters.XLIFF;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.DocConverters.WorldServer
{
    /// <summary>
    /// Most members forward straight to xliffConverter; this class mainly adds package paths,
    /// skeleton packing and task splitting around it.
    /// </summary>
    public class WorldServerConverter : CharacterBasedConverterBase, IDocumentExaminer
    {
        #region Filter info

        /// <summary>
        /// A compile-time constant behind IsBilingual, so the value can be read without an
        /// instance.
        /// </summary>
        public const bool IsBilingualConst = true;
        public override bool IsBilingual => IsBilingualConst;

        public const string ExtensionDescriptionConst = "WorldServer files (*.wsxz, *.xlz)";
        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        #endregion

        /// <summary>
        /// Holds commonConfig, whose FileInfo, Zipped, SplitDocuments and VersionRestrictionNeeded
        /// values decide how OpenDocument locates and opens the file. The Configuration setter
        /// casts with as, so assigning any other configuration type stores null here.
        /// </summary>
        private WorldServerConverterConfiguration configuration;
        private bool configured;
        /// <summary>
        /// One inner converter is reused for import and export; each phase sets its
        /// WorkingDirectory, listener and configuration again before calling it.
        /// </summary>
        private XLIFFConverter xliffConverter = new XLIFFConverter();
        /// <summary>
        /// Set only by OpenDocument; ImportFinished and PostProcessSegmentCollections lock on it,
        /// so they depend on OpenDocument having run on this instance.
        /// </summary>
        private CommonStorage commonStorageFolder;

        public WorldServerConverter()
        {
            configuration = new WorldServerConverterConfiguration();
            CanEmmitStartingAndEndingWS = true;
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is WorldServerConverterConfiguration;
        }


        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            // Kept so that later import steps lock the same storage object as this one.
            commonStorageFolder = importTask.CommonStorageFolder;
            lock (importTask.CommonStorageFolder)
            {
                // The skeleton directory is derived from the FileInfo chosen during examination
                // and sits inside the shared storage folder; the inner converter works there.
                var skeletonDir = PackageImportHandler.GetSkeletDir(configuration.commonConfig.FileInfo, commonStorageFolder.Folder);

                var actualFilePath = filePath;
                // From here on the resolved path, built from commonConfig and the storage folder,
                // is used instead of filePath.
                actualFilePath = PackageImportHandler.GetFilePath(configuration.commonConfig, filePath, commonStorageFolder.Folder);

                // VersionRestrictionNeeded is set during examination when one source yields
                // several split documents; such an import raises the minimum server version.
                if (configuration.commonConfig.VersionRestrictionNeeded)
                {
                    MinRequiredVersion = ServerMinVersions.WorldServerSplitExportRestriction;
                }

                // The inner options name the document after the resolved file and copy only the
                // target languages and the preview, embedded-object and breaking-whitespace flags
                // from the outer task.
                var importOptions = new ImportOptions(actualFilePath, Path.GetFileName(actualFilePath),
                                                      importTask.ImportOptions.TargetLangCodes, null)
                                        {
                                            CreatePreview = importTask.ImportOptions.CreatePreview,
                                            ImportEmbeddedObjects = importTask.ImportOptions.ImportEmbeddedObjects,
                                            CanEmitBreakingWS = importTask.ImportOptions.CanEmitBreakingWS
                                        };

                // Only the metadata Type is carried into a fresh ImportMetaData; when the outer
                // task has no metadata, MetaDataType.Default is used.
                importOptions.SetImportConfigAndMetaData(configuration.commonConfig.GetXliffConfiguration(), importTask.ImportOptions.ImportMetaData != null ? new ImportMetaData(importTask.ImportOptions.ImportMetaData.Type) : new ImportMetaData(MetaDataType.Default));

                // The inner task gets its own new CommonStorage, while the LQA model, the
                // embedded-object path guard and the embedded-object list are shared with the
                // outer task.
                var xliffImportTask = new ImportTask(importTask.SourceLangCode, importOptions)
                                          {
                                              CommonStorageFolder = new CommonStorage(),
                                              DocumentLQAModel = importTask.DocumentLQAModel,
                                              EmbeddedObjectPathGuard = importTask.EmbeddedObjectPathGuard,
                                              EmbeddedObjects = importTask.EmbeddedObjects,
                                          };

                // The inner task is disposed as soon as the inner OpenDocument and the progress
                // setup below have finished.
                using (xliffImportTask)
                {
                    // The inner converter reads and writes in the skeleton directory;
                    // ImportFinished later packs this same directory back into the storage folder.
                    xliffConverter.WorkingDirectory = skeletonDir;
                    xliffConverter.WorkingFileName = WorkingFileName;

                    xliffConverter.CreatePreview = CreatePreview;

                    // Progress is cleared before opening and MaxProgress is then taken from the
                    // inner converter, since only it knows the document size.
                    Progress = 0;
                    MaxProgress = 0;

                    xliffConverter.SetProgressListener(ProgressListener);
                    xliffConverter.LanguagePair = LanguagePair;
                    xliffConverter.Configuration = configuration.commonConfig.GetXliffConfiguration();
                    xliffConverter.OpenDocument(actualFilePath, xliffImportTask);

                    MaxProgress = xliffConverter.GetMaxProgress;
                    Progress = 0;
                    ProgressN = 0;

                    // For zipped packages a status phase names both the original package file and
                    // the extracted file being imported.
                    if (configuration.commonConfig.Zipped)
                    {
                        ProgressListener.StatusNewPhase(String.Format(RentaZoResourceManager.Instance.GetString("WorldServerConverter.LogFile"), Path.GetFileName(configuration.commonConfig.FileInfo.OriginalFileName), Path.GetFileName(actualFilePath)));
                    }

                }
            }
        }

        public override char GetNextChar()
        {
            // Progress is copied from the inner converter before each read, so ProgressN follows
            // the inner reading position.
            ProgressN = xliffConverter.GetProgressN;
            return xliffConverter.GetNextChar();
        }

        public override ExITag FillTag(ExITag tagtofill)
        {
            return xliffConverter.FillTag(tagtofill);
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            // The first character of the ID is dropped and the rest parsed as an integer, so an ID
            // such as "x12" becomes 12; int.Parse throws FormatException when the rest is not a
            // number.
            return xliffConverter.HandleSegmentPartCreated(int.Parse(segmentPartStringID.Substring(1)), length, offset);
        }

        public override void ImportFinished()
        {
            // The inner converter finishes first so that its skeleton files are complete before
            // the working directory is packed into this converter's WorkingDirectory under the
            // storage lock.
            xliffConverter.ImportFinished();
            lock (commonStorageFolder)
            {
                PackageImportHandler.PackSkeletonDirIntoMrd(xliffConverter.WorkingDirectory, WorkingDirectory, commonStorageFolder.Folder);
            }
        }

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
        {
            // Starts from the working directory stored for this document; the export itself runs
            // in a copy built under a temporary folder.
            string workDir = workingDirectory;
            string tempDir = null;
            // The temporary folder lives only for the using block; GetNewWorkingDir builds a
            // working directory under it from workingDirectory, and the inner ExportDocument
            // writes targetPath before the folder goes away.
            using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempDir))
            {
                FileSystem.Directory.CreateDirectory(tempDir);
                workDir = PackageExportHandler.GetNewWorkingDir(tempDir, workingDirectory);
                xliffConverter.WorkingDirectory = workDir;
                xliffConverter.WorkingFileName = WorkingFileName;
                xliffConverter.SetProgressListener(ProgressListener);
                // Export sets the inner converter's directory, file name, listener and
                // configuration itself rather than relying on values left by OpenDocument.
                xliffConverter.Configuration = configuration.commonConfig.GetXliffConfiguration();
                xliffConverter.ExportDocument(segmentedText, status, targetPath, documentExportInfo, rows);
            }
        }

        public override bool PostProcessSegmentCollections(List<TranslationRowImpl> rows, EmbeddedMatchCollection embeddedMatches,
            LabelTransformationDictionary labelTransformationDictionary, ExternalPreviewInfo externalPreviewInfo = null)
        {
            // The inner converter decides whether the document changed; its row-change detection
            // file is then packed into the storage folder under the same lock as the skeleton.
            bool documentChanged = xliffConverter.PostProcessSegmentCollections(rows, embeddedMatches, labelTransformationDictionary);

            lock (commonStorageFolder)
            {
                PackageImportHandler.PackRowChangeDetectionFileIntoMrd(xliffConverter.WorkingDirectory, WorkingDirectory, commonStorageFolder.Folder);
            }
            return documentChanged;
        }

        public override void CleanupAfterException()
        {
            // Only the inner converter holds import state to clean up here.
            xliffConverter.CleanupAfterException();
        }

        public override string ToString()
        {
            return "WorldServerXliff filter";
        }

        public override DocumentConverterConfigurationBase Configuration {
            get { return configuration; }
            // Marks the converter as configured even when the cast yields null.
            set { configuration = value as WorldServerConverterConfiguration; configured = true; }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            // The file name arguments are not used; every call returns a fresh default
            // configuration.
            return new WorldServerConverterConfiguration();
        }

        public override bool AvailableForNewFilterConfigResourceCreation => true;

        #region IDocumentExaminer Members
        public List<ImportTask> ExamineFile(ImportTask importTask, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            string sourceLang;
            string[] targetLangs;
            // The languages found in the file are passed on only to the per-language clones as
            // DetectedSourceLanguage and DetectedTargetLanguages.
            PackageImportHandler.TryGetLanguagesFromFile(importTask.ImportOptions.OriginalPath, out sourceLang, out targetLangs);

            // The aggregate skeleton info is saved before any split, so
            // examineAfterUserConfiguration can later load it from the task's storage folder to
            // look up LangIndependentGroupId.
            WorldServerAggregateSkeletonInfo.CreateAndSaveAggregateSkeletonInfo(importTask);

            // Without chosen target languages the task is returned unsplit.
            if (importTask.ImportOptions.TargetLangCodes == null)
            {
                return new List<ImportTask> { importTask };
            }

            return splitImportTaskByTargetLanguages(importTask, sourceLang, targetLangs);
        }

        /// <summary>
        /// Makes one clone for every entry in PossibleTargetLangs, not only the chosen ones; clones
        /// for languages missing from TargetLangCodes get Skip set. For possible languages de, fr
        /// and ja with only de chosen, three tasks come back and the fr and ja ones are skipped.
        /// Each clone holds its own cloned ImportConfig but shares the group IDs and the storage
        /// folder of the original.
        /// </summary>
        private List<ImportTask> splitImportTaskByTargetLanguages(ImportTask importTask, string sourceLang, string[] targetLangs)
        {
            var result = new List<ImportTask>();
            foreach (var langCode in importTask.ImportOptions.PossibleTargetLangs)
            {
                ImportTask clone = importTask.CloneForTaskReproduction();
                clone.ImportOptions.SetTargetLanguages(new List<string>(){langCode}, new List<string>(){langCode});
                clone.ImportOptions.Skip = !importTask.ImportOptions.TargetLangCodes.Contains(langCode);
                clone.ImportOptions.SetImportConfigAndMetaData(importTask.ImportOptions.ImportConfig.Clone(), importTask.ImportOptions.ImportMetaData);
                clone.MultiDocGroupId = importTask.MultiDocGroupId;
                clone.LangIndependentGroupId = importTask.LangIndependentGroupId;
                clone.DetectedSourceLanguage = sourceLang;
                clone.DetectedTargetLanguages = targetLangs;
                clone.CommonStorageFolder = importTask.CommonStorageFolder;
                result.Add(clone);
            }
            return result;
        }

        /// <summary>
        /// Zero target languages throws; more than one splits the task per language and examines
        /// each clone; exactly one examines the task itself.
        /// </summary>
        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            if (input.ImportOptions.TargetLangCodes.Count == 0)
            {
                throw new ApplicationException("Import task not configured in a suitable way.");
            }
            if (input.ImportOptions.TargetLangCodes.Count > 1)
            {
                return splitImportTaskByTargetLanguages(input, progress);
            }

            // The aggregate skeleton info is created when the task has no storage folder or the
            // folder was not created yet.
            if (input.CommonStorageFolder == null || !input.CommonStorageFolder.Created)
            {
                WorldServerAggregateSkeletonInfo.CreateAndSaveAggregateSkeletonInfo(input);
            }

            return examineAfterUserConfiguration(input, progress);
        }

        /// <summary>
        /// This overload takes the languages stored on the task by ExamineFile instead of reading
        /// the file again.
        /// </summary>
        private List<ImportTask> splitImportTaskByTargetLanguages(ImportTask importTask, IProgressContext progress)
        {
            WorldServerAggregateSkeletonInfo.CreateAndSaveAggregateSkeletonInfo(importTask);

            var sourceLang = importTask.DetectedSourceLanguage == null ? null : importTask.DetectedSourceLanguage;
            var targetLangs = importTask.DetectedTargetLanguages == null ? null : importTask.DetectedTargetLanguages;

            var result = new List<ImportTask>();
            foreach (var newImportTask in splitImportTaskByTargetLanguages(importTask, sourceLang, targetLangs))
            {
                // Each per-language clone is examined and the results are flattened, so two target
                // languages with three files each give six tasks.
                result.AddRange(examineAfterUserConfiguration(newImportTask, progress));
            }
            return result;
        }

        private List<ImportTask> examineAfterUserConfiguration(ImportTask input, IProgressContext progress)
        {
            // Besides collecting file information, getExamineInfo writes the Zipped flag into the
            // task's configuration.
            var examineInfo = getExamineInfo(input);

            // Reimport checks may throw before any storage folder is created.
            checkReimportInfos(input, examineInfo);

            // This local storage object is shared by every task produced in this call and is
            // separate from the commonStorageFolder field.
            CommonStorage commonStorageFolder = new CommonStorage();

            commonStorageFolder.CreateFolder();

            // Filled from the input configuration only when a file is flagged IsSDLXLIFF;
            // otherwise it stays unused.
            WorldServerPBConverterConfiguration worldServerPbConfig = new WorldServerPBConverterConfiguration();

            if (examineInfo.FileInformation != null && examineInfo.FileInformation.Count > 0)
            {
                // When splitting, the restriction is needed if one source yields more than one
                // document: for zipped input, a source whose first entry is IsSDLXLIFF and which
                // maps to two or more entries; for unzipped input, any count above one.
                if (examineInfo.SplitDocuments == DocumentSplitMode.Split)
                {
                    if (examineInfo.IsZipped)
                    {
                        var groupingOfFiles = examineInfo.FileInformation.GroupBy(x => x.SourceFileName);
                        foreach (var fileToSingleSource in groupingOfFiles)
                        {
                            if (fileToSingleSource.First().IsSDLXLIFF && fileToSingleSource.Count() > 1)
                            {
                                versionRestrictionNeeded(input.ImportOptions.ImportConfig);
                                // One match sets the flag on the shared configuration, so the rest
                                // need not be checked.
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (examineInfo.FileInformation.Count > 1)
                        {
                            versionRestrictionNeeded(input.ImportOptions.ImportConfig);
                        }
                    }
                }

                // Every task produced from this input shares one new MultiDocGroupId.
                var multiDocGroupId = Guid.NewGuid();
                // Requires input.CommonStorageFolder to be set, as the aggregate info is read from
                // its folder.
                var aggregateSkeletonInfo = WorldServerAggregateSkeletonInfo.LoadAggregateSkeletonInfo(input.CommonStorageFolder.Folder);
                var result = new List<ImportTask>();

                // The WorldServerPB configuration is filled once here and cloned for each
                // IsSDLXLIFF file below.
                if (examineInfo.FileInformation.Any((fi) => fi.IsSDLXLIFF))
                {
                    setWorldServerPbConfig(worldServerPbConfig, input);
                }               
                
                foreach (var fileInfo in examineInfo.FileInformation)
                {
                    ImportTask newImportTask = input.CloneForTaskReproduction();

                    // Other files get a clone of the input configuration with FileInfo set on its
                    // WorldServer configuration, which is the first link when the configuration is
                    // chained.
                    if (!fileInfo.IsSDLXLIFF)
                    {
                        newImportTask.ImportOptions.SetImportConfigAndMetaData(input.ImportOptions.ImportConfig.Clone(), input.ImportOptions.ImportMetaData);
                        if (input.ImportOptions.ImportConfig is IChainedConfig)
                        {
                            ((WorldServerConverterConfiguration)(((IChainedConfig)newImportTask.ImportOptions.ImportConfig).GetFirstFilterConfiguration())).commonConfig.FileInfo = fileInfo;
                        }
                        else
                        {
                            ((WorldServerConverterConfiguration)newImportTask.ImportOptions.ImportConfig).commonConfig.FileInfo = fileInfo;
                        }
                        newImportTask.ImportOptions.DocumentName = Path.GetFileName(fileInfo.OriginalFileName);
                    }
                    else
                    {
                        // IsSDLXLIFF files get a new chain whose first link is a clone of the
                        // WorldServerPB configuration, or that clone alone when the input is not
                        // chained.
                        if (input.ImportOptions.ImportConfig is IChainedConfig)
                        {
                            newImportTask.ImportOptions.SetImportConfigAndMetaData(createNewChaninedConfigWithWorldServerPbConfig((WorldServerPBConverterConfiguration)worldServerPbConfig.Clone(), (IChainedConfig)input.ImportOptions.ImportConfig),
                                input.ImportOptions.ImportMetaData);

                            ((WorldServerPBConverterConfiguration)((IChainedConfig)newImportTask.ImportOptions.ImportConfig).GetFirstFilterConfiguration()).commonConfig.FileInfo = fileInfo;
                        }
                        else
                        {
                            newImportTask.ImportOptions.SetImportConfigAndMetaData(worldServerPbConfig.Clone(), input.ImportOptions.ImportMetaData);
                            ((WorldServerPBConverterConfiguration)newImportTask.ImportOptions.ImportConfig).commonConfig.FileInfo = fileInfo;
                        }
                        newImportTask.ImportOptions.DocumentName = Path.GetFileName(fileInfo.OriginalFileName);
                    }


                    newImportTask.MultiDocGroupId = multiDocGroupId;
                    // First throws InvalidOperationException if no aggregate entry has a
                    // DocumentName equal to this file's OriginalFileName.
                    newImportTask.LangIndependentGroupId = aggregateSkeletonInfo.LangIndependentFileInfos.First((f) => f.DocumentName == fileInfo.OriginalFileName).LangIndependentGroupId;
                    newImportTask.CommonStorageFolder = commonStorageFolder;
                    result.Add(newImportTask);
                }
                return result;
            }

            // Without file information the whole file becomes one document, and it must pass the
            // examiner's validity check or an exception is thrown.
            var examiner = new WorldServerFileExaminer(input.ImportOptions.OriginalPath);
            if (!examiner.IsValidWorldServerFile)
            {
                throw new Exception(RentaZoResourceManager.Instance.GetString("WorldServerConverter.IndvalidFileType"));
            }

            // FileInfo built from the file name and the examiner's flag is written straight into
            // the input's own configuration, with no clone.
            WorldServerFileInformation fileInformation = new WorldServerFileInformation(Path.GetFileName(input.ImportOptions.OriginalPath), examiner.IsSDLXLIFF);

            if (input.ImportOptions.ImportConfig is IChainedConfig)
            {
                ((WorldServerConverterConfiguration)((IChainedConfig)input.ImportOptions.ImportConfig).GetFirstFilterConfiguration()).commonConfig.FileInfo = fileInformation;
            }
            else
            {
                ((WorldServerConverterConfiguration)input.ImportOptions.ImportConfig).commonConfig.FileInfo = fileInformation;
            }

            // For an IsSDLXLIFF file the input's configuration is replaced by the WorldServerPB
            // configuration, inside a new chain when the input is chained.
            if (examiner.IsSDLXLIFF)
            {
                setWorldServerPbConfig(worldServerPbConfig, input);

                if (input.ImportOptions.ImportConfig is IChainedConfig)
                {
                    input.ImportOptions.SetImportConfigAndMetaData(createNewChaninedConfigWithWorldServerPbConfig(worldServerPbConfig, (IChainedConfig)input.ImportOptions.ImportConfig), input.ImportOptions.ImportMetaData);
                }
                else
                {
                    input.ImportOptions.SetImportConfigAndMetaData(worldServerPbConfig, input.ImportOptions.ImportMetaData);
                }


            }
            // The input task itself is returned, with a new group ID.
            input.MultiDocGroupId = Guid.NewGuid();
            return new List<ImportTask> { input };
        }

        private static WorldServerExamineInfo getExamineInfo(ImportTask input)
        {
            // Zipped is decided by the extension alone, ignoring case, so both "pkg.XLZ" and
            // "pkg.wsxz" count as zipped.
            bool isZipped = (Path.GetExtension(input.ImportOptions.OriginalPath).ToUpperInvariant() == ".XLZ" ||
                                       Path.GetExtension(input.ImportOptions.OriginalPath).ToUpperInvariant() == ".WSXZ");
            DocumentSplitMode splitMode = DocumentSplitMode.NotSet;
            List<WorldServerFileInformation> fileInformation = new List<WorldServerFileInformation>();


            // Reads the split mode from the first chained link or the plain configuration and
            // writes Zipped back into that same configuration.
            if (input.ImportOptions.ImportConfig is IChainedConfig)
            {
                splitMode = ((WorldServerConverterConfiguration)((IChainedConfig)input.ImportOptions.ImportConfig).GetFirstFilterConfiguration()).commonConfig.SplitDocuments;
                ((WorldServerConverterConfiguration)((IChainedConfig)input.ImportOptions.ImportConfig).GetFirstFilterConfiguration()).commonConfig.Zipped = isZipped;
            }
            else
            {
                splitMode = ((WorldServerConverterConfiguration)input.ImportOptions.ImportConfig).commonConfig.SplitDocuments;
                ((WorldServerConverterConfiguration)input.ImportOptions.ImportConfig).commonConfig.Zipped = isZipped;
            }
           
            // The package handler lists the contained files according to the zipped flag and the
            // split mode.
            fileInformation = WorldServerPackageImportHandler.GetInformationFromSourceFile(input.ImportOptions.OriginalPath, isZipped, splitMode);

            return new WorldServerExamineInfo(isZipped, splitMode, fileInformation);
        }

        /// <summary>
        /// For each reimport entry whose target language is possible, loads the skeleton's import
        /// metadata and skips entries without metadata or without a WorldServer configuration. The
        /// original file is re-read with the original Zipped and SplitDocuments settings; documents
        /// not found are collected and reported together at the end, while switching from a split
        /// original import to DoNotSplit throws at once.
        /// </summary>
        private static void checkReimportInfos(ImportTask input, WorldServerExamineInfo examineInfo)
        {
            if (input.ImportOptions.ReimportOptions == null || input.ImportOptions.ReimportOptions.DocumentReimportInfo == null)
            {
                return;
            }

            List<string> skeletonLESS = new List<string>();
            foreach (DocumentReimportInfo dri in input.ImportOptions.ReimportOptions.DocumentReimportInfo)
            {

                if (input.ImportOptions.PossibleTargetLangs.Contains(dri.TargetLang))
                {
                    ImportMetaData importMetaData = ImportMetaData.LoadImportMetaData(dri.SkeletonPath, true);

                    if (importMetaData != null)
                    {
                        WorldServerConverterConfiguration reimportWsConfig = null;

                        if (importMetaData.CorrespondingConfiguration is IChainedConfig)
                        {
                            var firstFilterConfig = ((IChainedConfig)importMetaData.CorrespondingConfiguration).GetFirstFilterConfiguration();
                            if (!(firstFilterConfig is WorldServerConverterConfiguration))
                            {
                                continue;
                            }
                            reimportWsConfig = firstFilterConfig as WorldServerConverterConfiguration;
                        }
                        else if (importMetaData.CorrespondingConfiguration is WorldServerConverterConfiguration)
                        {
                            reimportWsConfig = importMetaData.CorrespondingConfiguration as WorldServerConverterConfiguration;
                        }
                        else
                        {
                            continue;
                        }

                        List<WorldServerFileInformation> fileInformation = WorldServerPackageImportHandler.GetInformationFromSourceFile(dri.OrigFilePath,
                                                                                                                              reimportWsConfig.commonConfig.Zipped,
                                                                                                                              reimportWsConfig.commonConfig.SplitDocuments);
                        // A null list skips the name check and goes on to the split-mode check.
                        if (fileInformation != null && !fileInformation.Any((n) => Path.GetFileName(n.OriginalFileName) == dri.DocumentName))
                        {
                            skeletonLESS.Add(dri.DocumentName);
                        }                        
                        else if (reimportWsConfig.commonConfig.SplitDocuments == DocumentSplitMode.Split)
                        {
                            
                            DocumentSplitMode currentReimportSplitDocumentsOption = DocumentSplitMode.NotSet;
                            if (input.ImportOptions.ImportConfig is IChainedConfig)
                            {
                                currentReimportSplitDocumentsOption = ((WorldServerConverterConfiguration)((IChainedConfig)input.ImportOptions.ImportConfig).GetFirstFilterConfiguration()).commonConfig.SplitDocuments;
                            }
                            else
                            {
                                currentReimportSplitDocumentsOption = ((WorldServerConverterConfiguration)input.ImportOptions.ImportConfig).commonConfig.SplitDocuments;
                            }
                            if (currentReimportSplitDocumentsOption == DocumentSplitMode.DoNotSplit)
                            {
                                throw new Exception(RentaZoResourceManager.Instance.GetString("WorldServer.Reimport.NonSplitReimporFromSplitOrigImport"));
                            }
                        }
                    }
                }
            }

            if (skeletonLESS.Count > 0)
            {
                throw new Exception(string.Format(RentaZoResourceManager.Instance.GetString("Project.Reimport.NoMatchForDocumentInFile"), string.Join(", ", skeletonLESS)));
            }
        }

        /// <summary>
        /// Sets the flag on the first chained link or on the plain configuration; OpenDocument
        /// reads it later to raise MinRequiredVersion.
        /// </summary>
        private void versionRestrictionNeeded(DocumentConverterConfigurationBase importConfig)
        {
            if (importConfig is IChainedConfig)
            {
                ((WorldServerConverterConfiguration)((IChainedConfig)importConfig).GetFirstFilterConfiguration()).commonConfig.VersionRestrictionNeeded = true;
            }
            else
            {
                ((WorldServerConverterConfiguration)importConfig).commonConfig.VersionRestrictionNeeded = true;
            }
        }


        /// <summary>
        /// The WorldServerPB configuration receives a copy of the common settings and a reference
        /// to the original WorldServer configuration, taken from the first link when chained.
        /// </summary>
        private void setWorldServerPbConfig(WorldServerPBConverterConfiguration worldServerPbConfig, ImportTask input)
        {
            if (input.ImportOptions.ImportConfig is IChainedConfig)
            {
                worldServerPbConfig.CopyCommonConfig(((WorldServerConverterConfiguration)((IChainedConfig)input.ImportOptions.ImportConfig).GetFirstFilterConfiguration()).commonConfig);
                worldServerPbConfig.SetOrigConfig(((IChainedConfig)input.ImportOptions.ImportConfig).GetFirstFilterConfiguration());
            }
            else
            {
                worldServerPbConfig.CopyCommonConfig(((WorldServerConverterConfiguration)input.ImportOptions.ImportConfig).commonConfig);
                worldServerPbConfig.SetOrigConfig(input.ImportOptions.ImportConfig);
            }
        }


        /// <summary>
        /// Builds a fresh chain from the chained converter's default configuration: the
        /// WorldServerPB configuration becomes the first link and the incoming links from index 1
        /// on keep their order, so a chain A, B, C becomes PB, B, C.
        /// </summary>
        private DocumentConverterConfigurationBase createNewChaninedConfigWithWorldServerPbConfig(WorldServerPBConverterConfiguration worldServerPbConfig, IChainedConfig importConfig)
        {
            DocumentConverterConfigurationBase newConfig =
                DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.ChainedConverter.ChainedConverter", null).GetDefaultConfiguration(null);

            List<DocumentConverterConfigurationBase> filterConfigs = importConfig.GetFilterConfigurations();
            ((IChainedConfig)newConfig).AddFilterConfiguration(worldServerPbConfig.ConverterName, worldServerPbConfig);
            for (int i = 1; i < filterConfigs.Count; i++)
            {
                ((IChainedConfig)newConfig).AddFilterConfiguration(filterConfigs[i].ConverterName, filterConfigs[i]);
            }
            return newConfig;
        }

        /// <summary>
        /// No embedded files are reported for these packages.
        /// </summary>
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }

        // Only the multilingual delimited filter is asked this (148's IDocumentExaminer member), as by the other filters.
        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion
    }
}
