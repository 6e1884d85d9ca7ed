/*
 * Builds and runs document exports for a project job. A prepare method first groups the
 * controller's snapshot of documents into export units and records the export mode. A unit can
 * cover one document, one shared output file for all documents, a multilingual or multidoc group,
 * or an embedded parent with its children. determineExportModeNeedsSkeletons then reports whether
 * that mode must load skeleton files. Each per-format export method records a minor version
 * through the subclass's createMinorVersion, writes the output, and then sends a telemetry event
 * with segment, word and character counts. The units are disposed together with the job.
 */
#region Using directives

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.DocConverters;
using RentaZo.Languages;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ImportExport.TableDocx;
using RentaZo.Project.Telemetry;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using XliffExportPolicy = RentaZo.Translation.XliffExportPolicy;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using CpPathHelper = RentaZo.CoreStructures.CpPathHelper;

#endregion Using directives

namespace RentaZo.Project
{
    /// <summary>
    /// Subclasses supply the GUI context type and implement minor-version creation and the
    /// post-process executer service. They call the prepare methods and then the export methods
    /// with the units built here.
    /// </summary>
    public abstract class ExportControllerBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// A pseudo document id used for the united export (to use the same code)
        /// </summary>
        protected static readonly Guid PseudoDocumentIdForUnitedExport = new("16f77e01-7ee7-4c16-90a9-6f3a0719aaa8");

        /// <summary>
        /// Set by preparePlainText and prepareNormalExport, and read by prepareBilingualExport,
        /// determineExportModeNeedsSkeletons and fixupExportUnitsWithConfigData, so it must hold
        /// the intended mode before those run.
        /// </summary>
        protected ExportModes exportMode;
        /// <summary>
        /// Passed unchanged to every MultilingualExportUnit.AddDocument call when multidoc groups
        /// are built.
        /// </summary>
        protected bool mutlilingualExportPathChangeWarning = true;
        /// <summary>
        /// When true, multidoc detection reads each document's doc.config. When false, it relies on
        /// filter names and sibling counts, and fixupExportUnitsWithConfigData can then correct the
        /// units afterwards; that method throws if this is still true.
        /// </summary>
        protected bool useConfigInformationForPrepareExportUnits = true;
        protected readonly string projectSourceLang;
        /// <summary>
        /// Filled by the prepare methods and owned by this job: every unit is disposed in
        /// doDispose.
        /// </summary>
        protected readonly List<ExportUnitBase> exportUnits = new();
        protected readonly List<ExportResult> exportResults = new();
        public IEnumerable<ExportResult> ExportResults => exportResults;
        /// <summary>
        /// Fixed at construction from an array copy of the passed sequence, so later changes to the
        /// caller's collection do not affect the units built here.
        /// </summary>
        protected readonly System.Collections.ObjectModel.ReadOnlyCollection<DocumentInfo> _documents;
        protected readonly string projectDirectory;
        protected readonly ExportControllerOptions options;
        /// <summary>
        /// Stays null when no automated post-export actions are configured; that null is what the
        /// normal-export units receive.
        /// </summary>
        protected readonly System.Collections.ObjectModel.ReadOnlyCollection<ExportUnitBase.PostProcessAction> postProcessActions;

        /// <summary>
        /// Enumerates documents once at construction; a null documents argument throws here.
        /// </summary>
        public ExportControllerBase(
            string projectDirectory,
            string projectSourceLang,
            ExportControllerOptions options,
            IEnumerable<DocumentInfo> documents,
            List<TranslationEnvironment.ProjectTemplate.CustomCodeExecutionSettings> automatedActionsPostExport)
        {
            this.projectDirectory = projectDirectory;
            this.projectSourceLang = projectSourceLang;
            this.options = options;
            _documents = new(documents.ToArray());
            // A null or empty action list leaves postProcessActions null rather than an empty
            // collection.
            if (automatedActionsPostExport != null && automatedActionsPostExport.Any())
            {
                // Each custom code setting becomes one post-process action carrying its file name
                // filter, GUID and script name, in the original order.
                postProcessActions = automatedActionsPostExport.Select(au => new ExportUnitBase.PostProcessAction(au.FileNameFilter, au.Guid, au.ScriptName)).ToList().AsReadOnly();
            }
        }

        #region Bilingual export

        /// <summary>
        /// Picks the unit layout from the mode and options. Two-column RTF with
        /// ExportAllDocToSingleRTF, or table DOCX with ExportAllDocToSingleDocx, gives exactly one
        /// unit holding every document. Any other mode gives one unit per document. For example,
        /// three documents exported as two-column RTF with the single-file option give one unit,
        /// and without the option they give three. The return value is always true.
        /// </summary>
        protected bool prepareBilingualExport()
        {
            if (exportMode == ExportModes.TwoColumnRTF && this.options.BilingOptions.TwoColumnRtf.ExportAllDocToSingleRTF)
            {
                //only one output for everything
                TwoColumnRtfSingleFileExportUnit singleFileUnit = new();
                foreach (DocumentInfo doc in _documents)
                {
                    singleFileUnit.AddDocument(doc);
                }
                exportUnits.Add(singleFileUnit);
            }
            else if (exportMode == ExportModes.TableDocx && this.options.BilingOptions.TableDocx.ExportAllDocToSingleDocx)
            {
                // only one output, all document together in a single docx file
                exportUnits.Add(new TableDocxSingleFileExportUnit(_documents));
            }
            else
            {
                //one output / document
                foreach (var doc in _documents)
                {
                    // Bilingual per-document units get neither a target path nor post-process
                    // actions.
                    exportUnits.Add(new SimpleExportUnit(doc, this.projectDirectory, null, null));
                }
            }
            return true;
        }

        protected bool preparePlainText()
        {
            // Forcing the mode here makes determineExportModeNeedsSkeletons answer NoNeed for this
            // export.
            this.exportMode = ExportModes.PlainText;
            //Each document is a separate unit
            foreach (var doc in this._documents)
            {
                exportUnits.Add(new SimpleExportUnit(doc, projectDirectory, null, null));
            }

            return true;
        }

        /// <summary>
        /// Tells the caller whether skeleton files must be loaded, may be skipped, or are used only
        /// when present.
        /// </summary>
        protected enum ExportNeedsSkeletons
        {
            Requires,
            NoNeed,
            CanWorkWithoutSkeletons
        }

        /// <summary>
        /// Only bilingual RTF without simple formatting, normal export and any other unlisted mode
        /// return Requires. XLIFF returns CanWorkWithoutSkeletons only when IncludeSkeleton is set.
        /// </summary>
        protected ExportNeedsSkeletons determineExportModeNeedsSkeletons()
        {
            // Plain text does not need the skeletons at all.
            if (exportMode == ExportModes.PlainText)
            {
                return ExportNeedsSkeletons.NoNeed;
            }
            if (exportMode == ExportModes.TwoColumnRTF || exportMode == ExportModes.TableDocx)
            {
                // Everything that is exported here can be figured out from the CAT file.
                return ExportNeedsSkeletons.NoNeed;
            }
            if (exportMode == ExportModes.XLIFF)
            {
                // Skeleton gets exported into the xliff only if requested.
                if (options.BilingOptions.Xliff.IncludeSkeleton)
                {
                    // Then the skeleton is used when it is available.
                    return ExportNeedsSkeletons.CanWorkWithoutSkeletons;
                }
                else
                {
                    // Nothing needs to be done, other parts of the export logic will be optimized accordingly.
                    return ExportNeedsSkeletons.NoNeed;
                }

            }
            if (exportMode == ExportModes.BilingualRTF && options.BilingOptions.BilingualRtf.SimpleFormatting)
            {
                // Simple formatting does not use the skeleton.
                return ExportNeedsSkeletons.NoNeed;
            }

            // Otherwise we need to read the skeleton for this export mode.
            return ExportNeedsSkeletons.Requires;
        }

        /// <summary>
        /// Create normal export work units. The export can be one file (multi-doc), embedded or normal. Every unit is a separate file (on disk) with the export
        /// </summary>
        /// <returns></returns>
        protected bool prepareNormalExport()
        {
            exportMode = ExportModes.Normal;
            // Despite its name, this set holds document GUIDs, covering both processed documents
            // and group members or embedded children already placed in a unit.
            HashSet<Guid> multiLingualMultiDocGroups = new();

            foreach (var doc in _documents)
            {
                DocumentInfo currentDoc = doc;
                // HashSet.Add returns false for a GUID already present, so documents absorbed into
                // an earlier group or embedded unit are skipped here.
                if (!multiLingualMultiDocGroups.Add(currentDoc.DocumentGuid))
                {
                    // this doc has already been handled
                    continue;
                }

                bool isMultilingualAndOrMultidocState;  // Is multidoc / multilingual doc OR have siblings
                IMultiDocConfig multidocConfig = null;  // Multidoc config that can be read from the doc.config of the document
                if (useConfigInformationForPrepareExportUnits)
                {
                    // First try reading the doc config, if that has the multi doc node, that's multidoc.
                    isMultilingualAndOrMultidocState = IsMultiDocDocument(projectDirectory, currentDoc, out multidocConfig);
                }
                else
                {
                    // No config content, use filtername - if known multidoc or multilingual filter, and have siblings - it's multidoc
                    isMultilingualAndOrMultidocState = !string.IsNullOrEmpty(currentDoc.FilterName) &&
                        (DocumentConverterFactory.IsMultilingualFilterByName(currentDoc.FilterName) ||
                        DocumentConverterFactory.IsMultidocFilterByName(currentDoc.FilterName) || currentDoc.FilterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
                        && this._documents.Count(otherdoc => otherdoc.StaticInfo.MultiDocGroupId == currentDoc.StaticInfo.MultiDocGroupId) > 1;
                }
                if (isMultilingualAndOrMultidocState)
                {
                    List<DocumentInfo> documentChildrenOfMultilingualMultiDocGroup = new();
                    // Collects the group members in document order. With config checking on, only
                    // members whose own doc.config is multidoc are kept, which leaves out the
                    // group parent.
                    foreach (DocumentInfo docFromOriginalDocList in _documents)
                    {
                        if (docFromOriginalDocList.StaticInfo.MultiDocGroupId == currentDoc.StaticInfo.MultiDocGroupId)
                        {
                            if (!useConfigInformationForPrepareExportUnits || IsMultiDocDocument(projectDirectory, docFromOriginalDocList, out _))
                            {
                                //only add the multidoc child, not the parent!
                                documentChildrenOfMultilingualMultiDocGroup.Add(docFromOriginalDocList);
                            }
                        }
                    }
                    // The document with the ordinally smallest target language code supplies the
                    // unit's target path.
                    string targetPath = selectFirstDocFromMultiDocGroup(documentChildrenOfMultilingualMultiDocGroup).ExportPath; 
                    //export all parameters to one file can be differ from original doc
                    //Targetpath -> extension can be different, (the original target Path contains the original doc's extension - this is inconsistenct)
                    var u = useConfigInformationForPrepareExportUnits ?
                        new MultilingualExportUnit(targetPath, multidocConfig, postProcessActions)
                        : new MultilingualExportUnit(targetPath, postProcessActions);
                    // The config-based constructor gets the config read from the current document;
                    // the other constructor has no config, which fixupExportUnitsWithConfigData
                    // can fill in later.
                    exportUnits.Add(u);

                    foreach (var doc2 in documentChildrenOfMultilingualMultiDocGroup)
                    {
                        u.AddDocument(doc2, doc2.GetDocumentStorageDirectoryPath(projectDirectory), this.mutlilingualExportPathChangeWarning);
                        // Marks every member as handled so the outer loop does not build another
                        // unit for it.
                        multiLingualMultiDocGroups.Add(doc2.DocumentGuid);
                    }
                }
                else
                {
                    // Children are matched by their ParentDocumentBirthId equal to this document's
                    // BirthId. The query is deferred, so it is re-evaluated by Any and by the loop
                    // below.
                    var docsHavingEmbeddedParentDocument = _documents.Where(x => x.StaticInfo.ParentDocumentBirthId == currentDoc.StaticInfo.BirthId);
                    if (docsHavingEmbeddedParentDocument.Any())
                    {
                        //it's an embedded doc parent!
                        var eu = new EmbeddedExportUnit(currentDoc.ExportPath, postProcessActions);
                        exportUnits.Add(eu);

                        eu.AddParent(currentDoc, currentDoc.GetDocumentStorageDirectoryPath(projectDirectory));
                        foreach (var docChild in docsHavingEmbeddedParentDocument)
                        {
                            eu.AddChild(docChild, docChild.GetDocumentStorageDirectoryPath(projectDirectory));
                            //don't handle it as a different export unit!
                            multiLingualMultiDocGroups.Add(docChild.DocumentGuid);
                            //Though the exp unit of parent is already added, we need to remove it from exp units, because it's a single doc/file that contains many children as well in 1!
                            this.exportUnits.RemoveAll(eu => eu.Content.Count() == 1 && eu.Content.First().DocId == docChild.DocumentGuid);
                        }
                    }
                    else
                    {
                        //normal doc, as usual
                        exportUnits.Add(new SimpleExportUnit(currentDoc, projectDirectory, currentDoc.ExportPath, postProcessActions));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Needs a non-empty list, since index 0 is read first. Ordinal comparison means that for
        /// "fr", "de" and "en-US" it returns the "de" document, and upper-case codes sort before
        /// lower-case ones.
        /// </summary>
        private DocumentInfo selectFirstDocFromMultiDocGroup(List<DocumentInfo> docsInGroup)
        {
            DocumentInfo rv = docsInGroup[0];
            for (int i = 1; i < docsInGroup.Count; ++i)
            {
                if (string.Compare(docsInGroup[i].TargetLangCode, rv.TargetLangCode, StringComparison.Ordinal) < 0)
                {
                    rv = docsInGroup[i];
                }
            }
            return rv;
        }

        /// <summary>
        /// On a bilingual export unit level, fix any straggling multi-lingual / multi-doc docs using the available config information to make sure the export is correct
        /// </summary>
        /// <returns></returns>
        protected void fixupExportUnitsWithConfigData()
        {
            if (useConfigInformationForPrepareExportUnits)
            {
                throw new NotSupportedException();
            }
            if (exportMode != ExportModes.Normal)
            {
                return;
            }
            for (int i = 0; i < exportUnits.Count; ++i)
            {
                ExportUnitBase ec = exportUnits[i];
                if (ec is SimpleExportUnit)
                {
                    // Single requires the simple unit to hold exactly one document and throws
                    // otherwise.
                    if (IsMultiDocDocument(projectDirectory, ec.Content.Single().DocumentInfo, out var config))
                    {
                        exportUnits.RemoveAt(i);
                        // Removing and inserting at the same index keeps the unit's position in
                        // the export order.
                        exportUnits.Insert(i, new MultilingualExportUnit((SimpleExportUnit)ec, config));
                    }
                }
                else if (ec is MultilingualExportUnit)
                {
                    if (IsMultiDocDocument(projectDirectory, ec.Content.First().DocumentInfo, out var config))
                    {
                        // A config already present on the unit is kept; the one just read is used
                        // only to fill an empty slot.
                        if (((MultilingualExportUnit)ec).Config == null)
                        {
                            ((MultilingualExportUnit)ec).Config = config;
                        }
                    }
                    else
                    {
                        /*
                         * multilingual export unit contains docs that are not actually a multi doc.
                         * Add separate export units and remove this one
                         */
                        exportUnits.RemoveAt(i);
                        foreach (ExportUnitBase.Document doci in ec.Content)
                        {
                            // Each split-out document gets the group's file name with its language
                            // code appended. For example, a target of out\manual.docx and code
                            // de-DE gives out\manual_de-DE.docx.
                            string fn = Path.Combine(
                                Path.GetDirectoryName(ec.TargetFilePath),
                                string.Format(@"{0}_{1}{2}",
                                    Path.GetFileNameWithoutExtension(ec.TargetFilePath),
                                    doci.LangCode,
                                    Path.GetExtension(ec.TargetFilePath)));
                            // Each new unit is inserted at index i, so the split units sit in
                            // reverse order of the group's content and inherit the group's
                            // post-process actions.
                            exportUnits.Insert(i, new SimpleExportUnit(doci.DocumentInfo, projectDirectory, fn, ec.PostProcessActions));
                        }
                        // The n inserted units occupy i to i+n-1. Adding n-1 here and then the
                        // loop's ++i resumes at the first unit after them.
                        i += ec.Content.Count() - 1;    // - 1, because we're removing the multi/embedded doc itself.
                    }
                }
            }
        }

        /// <summary>
        /// Gets the target extensions
        /// </summary>
        /// <returns>taregt extensions with dot at the beginning, like ".docx"</returns>
        protected virtual string getTargetFileExtension(ExportModes exportMode, DocumentInfo docInfo)
        {
            // The XLIFF compressed flag is passed as null when either BilingOptions or its Xliff
            // options are null.
            return ExportFileExtensionHelper.GetExtensionForExportedFile(exportMode, docInfo, options.BilingOptions?.Xliff?.Compressed);
        }


        #region Exporting files / Bilingual export

        protected void exportBilingualRTF(ReadOnlyDocumentCore doc, string targetPath, IProgressContext progress)
        {
            // The minor version is recorded before the file is written, with details built from
            // the bilingual RTF options and target path.
            createMinorVersion(doc.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.BilingualExport, "",
                MinorVersionDetailsHelper.BilingualExportBilingRtf(options.BilingOptions.BilingualRtf, targetPath)), progress);
            // The SimpleFormatting option selects SimpleFormatting tag handling, and otherwise
            // Simple. The same flag is also passed as the last argument of the export call.
            DocConverterFramework.BilingRtfConvertController.BilingualRTFTagHandling tagHandling = options.BilingOptions.BilingualRtf.SimpleFormatting
                ? DocConverterFramework.BilingRtfConvertController.BilingualRTFTagHandling.SimpleFormatting


                : DocConverterFramework.BilingRtfConvertController.BilingualRTFTagHandling.Simple;
            DocConverterFramework.BilingRtfConvertController.Export(
                doc.DocumentInfo,
                doc.Rows,
                targetPath,
                doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory),
                projectSourceLang,
                progress,
                tagHandling,
                options.BilingOptions.BilingualRtf.SegmentedContextEmptyTranslation,
                options.BilingOptions.BilingualRtf.SuppressContext,
                options.BilingOptions.BilingualRtf.SimpleFormatting
            );
            // Telemetry takes the extension of the written path, including its dot, such as
            // ".rtf".
            SendTelemetry(ExportModes.BilingualRTF, doc, options.UnfinishedOptions, Path.GetExtension(targetPath));
        }

        protected void exportXliff(ReadOnlyDocumentCore doc, string targetPath, IProgressContext progress, Guid projectGuid)
        {
            createMinorVersion(doc.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.BilingualExport, "",
                MinorVersionDetailsHelper.BeforeBilingualExportXliff(options.BilingOptions.Xliff, targetPath)), progress);

            // The context menu config name and server URL are passed to the XLIFF policy only when
            // this metadata could be loaded from the document's storage directory; otherwise the
            // policy gets null.
            var metaData = ImportMetaData.LoadConfigMetaDataForContextMenu(doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory));
            XliffExportPolicy.ConfigMetaDataForContextMenu configMetaDataForContextMenu = null;
            if (metaData != null)
            {
                configMetaDataForContextMenu = new XliffExportPolicy.ConfigMetaDataForContextMenu()
                {
                    ConfigName = metaData.ConfigName,
                    ConfigServerUrl = metaData.ConfigServerUrl
                };
            }
            // The policy combines the document with its preview and storage directories, the
            // project GUID and the current version; the exporter reads from this policy.
            XliffExportPolicy exportPolicy = new(doc,
                    projectSourceLang,
                    doc.DocumentInfo.GetPreviewDirectoryPath(projectDirectory),
                    doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory),
                    configMetaDataForContextMenu,
                    progress,
                    projectGuid,
                    options.CurrentVersion);
            // The using block disposes the exporter once Export returns or throws.
            using (BilingualXliffExporter exporter = new(targetPath,
                exportPolicy,
                options.BilingOptions.Xliff,
                progress))
            {
                exporter.Export();
            }

            SendTelemetry(ExportModes.XLIFF, doc, options.UnfinishedOptions, Path.GetExtension(targetPath));
        }

        protected void exportTwoColumnRTF(ReadOnlyDocumentCore[] docs, string targetPath, IProgressContext progress)
        {
            foreach (ReadOnlyDocumentCore doc in docs)
            {
                // One minor version is recorded per document. The multi-document flag is true when
                // this call exports more than one document into the same file.
                createMinorVersion(doc.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.BilingualExport, "",
                    MinorVersionDetailsHelper.BilingualExportTwoColRtf(docs.Length > 1, options.BilingOptions.TwoColumnRtf, targetPath)), progress);
            }
            TwoColumnRTFExporter exp = new(progress,
                projectSourceLang,
                docs,
                options.BilingOptions.TwoColumnRtf,
                targetPath,
                options.CurrentVersion);
            // A single Execute writes every given document into the one target file, and then
            // telemetry is sent once per document.
            exp.Execute();
            foreach (ReadOnlyDocumentCore doc in docs)
            {
                SendTelemetry(ExportModes.TwoColumnRTF, doc, options.UnfinishedOptions, Path.GetExtension(targetPath));
            }
        }

        protected void ExportTableDocx(ReadOnlyDocumentCore[] docs, string targetPath, IProgressContext progress)
        {
            foreach (ReadOnlyDocumentCore doc in docs)
            {
                // Here the multi-document flag depends on the controller's whole document count
                // and the single-DOCX option, not on the length of docs.
                createMinorVersion(doc.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.BilingualExport, string.Empty,
                    MinorVersionDetailsHelper.BilingualExportTableDocx(_documents.Count > 1 && options.BilingOptions.TableDocx.ExportAllDocToSingleDocx, options.BilingOptions.TableDocx, targetPath)), progress);
            }

            TableDocxExporter exp = new(progress,
                projectSourceLang,
                targetPath,
                docs,
                options.BilingOptions.TableDocx,
                options.CurrentVersion);
            exp.Execute();
            foreach (ReadOnlyDocumentCore doc in docs)
            {
                SendTelemetry(ExportModes.TableDocx, doc, options.UnfinishedOptions, Path.GetExtension(targetPath));
            }
        }

        /// <summary>
        /// Records a minor version and builds the export description and task from the document's
        /// rows, filter, storage directory and options. It then runs the export worker
        /// synchronously and returns the task for the caller to inspect.
        /// </summary>
        protected ExportTask exportNormal(ReadOnlyDocumentCore doc, string targetPath, IProgressContext progress, ExportUnitBase exportUnit)
        {
            createMinorVersion(doc.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.Export, "",
                MinorVersionDetailsHelper.Export()), progress);
            string actualDocPackagePath = doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory);
            DocumentExportInfo edi = new(
                doc.DocumentInfo.Name,
                doc.DocumentInfo.DocumentGuid,
                doc.DocumentInfo.StaticInfo.BirthId,
                new LanguagePair(projectSourceLang, doc.DocumentInfo.TargetLangCode),
                new DocumentExportInfo.ExportAdditionalInfo(options.FontSubstitution, options.CommentExport, doc.DocumentInfo.DocumentComments, options.TrackChangesExport),
                false)
            {
                SourceFilePath = CpPathHelper.GetImportPathWithoutVersion(doc.DocumentInfo.SourceFilePath),
                UserNameInProject = options.UserName,
                TranslatedImageFileName = (doc.DocumentInfo.ImageInfo == null) ? string.Empty : doc.DocumentInfo.ImageInfo.LocalizedImageFileName,
                XMLLeverageExportOptions = options.XmlLeverage
            };
            ExportTask et = new(doc.Rows, //translation rows
                doc.DocumentInfo.StaticInfo.FilterName, //filter
                targetPath, // target file path
                actualDocPackagePath, // doc-storage directory for original doc
                edi,
                doc.TagDefinition,
                options.UnfinishedOptions,
                options.SourceExport ? ExportTask.SourceExportModes.Source : ExportTask.SourceExportModes.Target
                );

            // Only the parent document of an embedded unit gets child information; a child passed
            // here is exported without it.
            if (exportUnit is EmbeddedExportUnit && ((EmbeddedExportUnit)exportUnit).ParentDocument.DocumentGuid == doc.DocumentGuid)
            {
                // Children are under the parent. Push some data to the export context.
                var children = ((EmbeddedExportUnit)exportUnit).GetChildDocuments();
                foreach (var doci in children)
                {
                    // Each child's two export paths, filter name, image flag and source file path
                    // are recorded so the parent's export can place the child inside the parent's
                    // output.
                    edi.EmbeddedDocuments.Add(new DocumentExportInfo.EmbeddedDocument(doci.DocumentInfo.ExportPath, doci.ExportPath, doci.DocumentInfo.FilterName, doci.DocumentInfo.IsImage, doci.DocumentInfo.SourceFilePath));
                }
            }

            ExportWorker exp = new(et, progress, null);
            exp.Export();

            SendTelemetry(ExportModes.Normal, doc, options.UnfinishedOptions, Path.GetExtension(targetPath));

            return et;
        }

        #endregion Exporting files

        /// <summary>
        /// Returns false, with a null config, for views, for documents without a storage directory
        /// and for those without a doc.config file. Otherwise it reads the config with a new
        /// converter pool. It returns true if that config is multidoc, or if it is a chained config
        /// whose first filter config is multidoc, handing back that multidoc config.
        /// </summary>
        public static bool IsMultiDocDocument(string projectDir, DocumentInfo docInfo, out IMultiDocConfig readConfig)
        {
            readConfig = null;
            if (docInfo.IsView)
            {
                return false;
            }

            string docDir = docInfo.GetDocumentStorageDirectoryPath(projectDir);
            if (docDir == null)
            {
                return false;
            }

            string configFileName = Path.Combine(docDir, "doc.config");
            if (!File.Exists(configFileName))
            {
                return false;
            }
            DocumentConverterConfigurationBase config = DocumentConverterConfigurationBase.ReadConfigFile(docDir, docInfo.StaticInfo.FilterName, DocumentConverterFactory.CreateConverterPool());

            if (config is IMultiDocConfig)
            {
                readConfig = (IMultiDocConfig)config;
                return true;
            }
            else if (config is IChainedConfig && ((IChainedConfig)config).GetFirstFilterConfiguration() is IMultiDocConfig)
            {
                readConfig = (IMultiDocConfig)((IChainedConfig)config).GetFirstFilterConfiguration();
                return true;
            }
            readConfig = null;
            return false;
        }

        /// <summary>
        /// Called by each export method before it writes output, so the subclass can record the
        /// document's state for the given export reason.
        /// </summary>
        protected abstract void createMinorVersion(DocumentInfo doc, MinorVersionCreateParams createInfo, IProgressContext progress);

        protected abstract IImportExportCustomActionExecService getPostProcessExecuterService();

        #endregion Bilingual Export

        /// <summary>
        /// The logger is resolved from the global service provider on every call. The event holds
        /// the mode, target language, file extension and counts from CalculateExportEventData.
        /// </summary>
        protected static void SendTelemetry(ExportModes exportMode, ReadOnlyDocumentCore doc, ExportUnfinishedDocumentOptions exportOptions, string docExtension)
        {
            var telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>();

            ExportEvent exportEventData = CalculateExportEventData(doc.Rows, exportOptions);
            exportEventData.ExportMode = exportMode;
            exportEventData.TargetLanguageCode = doc.TargetLangCode;
            exportEventData.TargetFileExtension = docExtension;
            telemetryLogger.TrackEvent(exportEventData);
        }

        /// <summary>
        /// Each row adds to the totals. When a target is empty and CopySourceToEmptyTarget is set,
        /// the source's word and character counts are used, since the exported target gets the
        /// source; otherwise the counts are computed from the target. For example, an empty target
        /// with 5 source words plus a target of 3 words gives 8 words over 2 segments.
        /// </summary>
        internal static ExportEvent CalculateExportEventData(ReadOnlyRowCollection rows, ExportUnfinishedDocumentOptions exportOptions)
        {
            int wordCount = 0;
            int charCount = 0;

            // The foreach casts each row to TranslationRowImpl, so a row of any other type throws
            // InvalidCastException.
            foreach (TranslationRowImpl row in rows)
            {
                //if the target is empty and exportUnfinishedDocumentSettings.CopySourceToEmptyTargets is true the statistics need to be calculated with the source
                if (row.Target.IsEmpty && exportOptions.CopySourceToEmptyTarget)
                {
                    wordCount += row.Decoration.SourceWordCount;
                    charCount += row.Decoration.SourceCharCount;
                }
                else
                {
                    wordCount += row.Decoration.CalculateSegmentWordCount(row.Target);
                    charCount += row.Decoration.CalculateSegmentCharCount(row.Target, true);
                }
            }

            ExportEvent ret = new()
            {
                SegmentsCount = rows.Count,
                WordsCount = wordCount,
                CharactersCount = charCount
            };

            return ret;
        }

        /// <summary>
        /// Base cleanup runs first, and then each export unit built by the prepare methods is
        /// disposed.
        /// </summary>
        protected override void doDispose()
        {
            base.doDispose();
            foreach (ExportUnitBase eu in this.exportUnits)
            {
                eu.Dispose();
            }
        }
    }
}
