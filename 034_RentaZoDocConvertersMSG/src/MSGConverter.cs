using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using System.IO;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using Aspose.Email.Mapi;
using Aspose.Email;
using Aspose.Email.IO;
using RentaZo.Utils.Zip;


namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// Converter for Outlook .msg files: imports header fields and body as translatable sections,
    /// treats attachments as embedded documents, and rebuilds the message on export.
    /// </summary>
    public class MSGConverter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentExaminer
    {
        public const string ExtensionDescriptionConst = "MSG Files (*.msg)";

        #region IDocumentExaminer

        /// <summary>
        /// Convert the object to an analyzable plain text form.
        /// </summary>
        /// <param name="input">The task that represents the main object.</param>
        /// <param name="progress">Progress status and cancellation.</param>
        /// <returns>A list of import tasks. Should containt at least one element, which is
        /// a copy of the input parameter (it could be null if the object could not be converted, but some of its
        /// sub-objects could have been). Embedded objects will be returned in the task.
        /// Cancellation is done by setting the IsCancelled property of the progress context.
        /// </returns>
        /// <param name="converterCreatorFactoryMethod">An object that is responsible for creating a valid instance of
        /// the DocConverter for the custom filter DLL type.</param>
        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress,
            Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            // Embedded object discovery is best effort; a failure here must not stop the message
            // itself from being imported.
            try
            {
                EmbeddedObjectsHelper.CreateImportTasksForEmbeddedObjects(input, this, false);
            }
            catch
            {
                // We allow it to fail.
            }

            // The input task is always returned, whether or not embedded tasks were created.
            return new List<ImportTask>() { input };
        }


        /// <summary>
        /// The method should decide whether a file contains an embedded object or not. If yes, the files list of
        /// the task must be filled with the list of files represented by the object. Embedded objects will later on
        /// go through the import procedure and will be translated.
        /// For non-embedded files the task must return itself in a list of tasks.
        /// </summary>
        /// <param name="input">The task that represents the original file that may contain embedded objects.</param>
        /// <param name="progress">Progress status and cancellation.</param>
        /// <param name="converterCreatorFactoryMethod">An object that is responsible for creating a valid instance of
        /// the DocConverter for the custom filter DLL type.</param>
        /// <returns>A list of import tasks. Should contain at least one element, which is a copy of the input parameter
        /// or the list of embedded objects. Embedded objects will be returned in the task.
        /// Cancellation is done by setting the IsCancelled property of the progress context.</returns>
        public List<ImportTask> ExamineAfterUserConfigurations(
            ImportTask input, IProgressContext progress,
            Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            // Drops embedded tasks the user excluded in the import options before import runs.
            EmbeddedObjectsHelper.FilterEmbeddedObjectsAccordingToImportOptions(input);
            return new List<ImportTask>() { input };
        }


        /// <summary>
        /// Gets the embedded files list.
        /// </summary>
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            AsposeLicenseInit.AssureEmailLicenseSet();
            MailMessage outlookEmail;
            using (Stream inStream = FileSystem.File.OpenRead(originalPath))
            {
                outlookEmail = MailMessage.Load(inStream, new MsgLoadOptions());
            }

            // Attachment names are the relative paths of embedded files; prepareEmbeddedDocuments
            // and changeAttachmentsBasedOnEmbeddedDocs match tasks and attachments by this same
            // name.
            return outlookEmail.Attachments.Select(x => x.Name).ToList();
        }

        // Only the multilingual delimited filter is asked this (148's IDocumentExaminer member), as by the other filters.
        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            throw new NotSupportedException();
        }
        #endregion

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        private const string DummyExportStarterKeywod = "#p_a_r_a_g#";
        private const char DummyExportEndChar = '#';

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            MSGConfiguration config = documentConverterConfigurationBase as MSGConfiguration;
            // Any configuration other than MSGConfiguration is rejected before anything is read.
            if (config == null) throw new Exception("Wrong configuration.");

            // An invalid regular expression in the configuration is logged and aborts the import,
            // so no partial result is produced.
            if (!config.ConfigIsValid)
            {
                string errorMsg = string.Format(
                    RentaZoResourceManager.Instance.GetString("MSGConverter.InvalidRegex.Error"),
                    config.RegexExpression);
                pbio.ProgressListener.LogError(errorMsg);
                throw new Exception(errorMsg);
            }

            AsposeLicenseInit.AssureEmailLicenseSet();

            var loadOptions = new MsgLoadOptions();
            // UTF-8 is used for text that carries no encoding of its own.
            loadOptions.PreferredTextEncoding = Encoding.UTF8;

            MailMessage outlookMailMessage;
            MapiMessage mapiMessage;
            try
            {
                using (Stream inStream = FileSystem.File.OpenRead(pbio.FilePath))
                {
                    outlookMailMessage = MailMessage.Load(inStream, loadOptions);
                }

                // The DOM tree, the skeleton copy and the sub-file importer all work on this
                // Unicode MAPI form, while the file maker gets the loaded MailMessage.
                mapiMessage = MapiMessage.FromMailMessage(outlookMailMessage, MapiConversionOptions.UnicodeFormat);
            }
            catch (Exception)
            {
                if (pbio.ProgressListener != null)
                {
                    pbio.ProgressListener.LogError(RentaZoResourceManager.Instance.GetString("MSGConverter.FileOpenFailed.Error"));
                }
                // Rethrowing with "throw" keeps the original stack trace.
                throw;
            }

            // Attachments must be written to their task folders before the sub-filter import
            // starts.
            prepareEmbeddedDocuments(pbio);

            // The attributer has to visit the tree, using the regex configuration, before the file
            // maker reads the tree.
            var tr = EmailDomFactory.CreateDomTree(mapiMessage);
            var attributer = AttributerFactory.GetSimpleAttributer(tr);
            attributer.Configuration = config;
            attributer.VisitEmailTree(tr);

            List<TranslatableSection> sections = null;

            // Everything written to this temp folder, including orig.msg and the sub-filter files,
            // is zipped into doc.mrd; ExportDocument extracts the same archive and expects
            // orig.msg at its root.
            using (TempPathHelper.GetTempFolderForScope(out string sketonSotrePath))
            {
                using (Stream stream = FileSystem.File.Create(Path.Combine(sketonSotrePath, "orig.msg")))
                {
                    mapiMessage.Save(stream);
                }

                IFileMaker fileMaker = FileMakerFactory.GetFileMaker(tr);
                fileMaker.Confiuguration = config;
                fileMaker.FolderPath = sketonSotrePath;
                fileMaker.OriginalMessage = outlookMailMessage;
                List<FileMakingResult> fileMakingResult = fileMaker.CreateFilesForSubFilter(tr);

                SubFileImporter importer = new SubFileImporter(pbio, sketonSotrePath, base.SegmentMatcherProvider, config, mapiMessage);
                sections = importer.ImportWithSubFilter(fileMakingResult);

                // Compression has to happen inside the using block, because the temp folder is
                // deleted when the scope ends.
                ZipIOHelper.CompressDirectory(sketonSotrePath, Path.Combine(pbio.SkeletonStorageDir, "doc.mrd"));

            }

            var tagDef = new TagDefinition(
                config.GetInlineTagsInfo(),
                config.HtmlConfiguration.SupportsBasicFormating,
                config.HtmlConfiguration.SupportsSuperSubScript,
                config.HtmlConfiguration.SupportsXmlCommands,
                config.HtmlConfiguration.ShowITagsInPreview,
                false, null,
                config.HtmlConfiguration.OutputEncodingKey,
                config.HtmlConfiguration.UseRawHTMLModeInPreview,
                false,
                config.HtmlConfiguration.EntityList as Dictionary<int, TagDefinitionEntityInformation>);

            var retval = new ParagraphBasedImportResult()
            {
                Sections = sections,
                TagDefinition = tagDef,
                ConfigAfterImport = config
            };

            // A preview failure is recorded on the result and does not fail the import.
            if (pbio.CreatePreview)
            {
                 try
                 {
                        // The marker strings must not occur in real text, because the preview
                        // creator uses them to find paragraph and inline tag boundaries.
                        var previewCreator = new ParagraphBasedPreviewCreator(
                            new ParagraphBasedPreviewCreatorConfig(true, DummyExportStarterKeywod, DummyExportEndChar,
                                              "#i_n_l_i_n_e__s_t_a_r_t_e_r", "#i_n_l_i_n_e__e_n_d_e_r#"), createHTMLDocument
                        );

                        previewCreator.CreatePreviewFile(pbio, retval);
                 }
                 catch (Exception e)
                 {
                        retval.PreviewSucceeded = PreviewState.Failed;
                        retval.PreviewCreationError = e;
                 }
            }

            return retval;
        }

        /// <summary>
        /// Builds the preview by exporting the sections to a temporary .msg and rendering that
        /// message as HTML.
        /// </summary>
        private void createHTMLDocument(ParagraphBasedImportOptions pbio, ParagraphBasedImportResult importResult,
            List<TranslatableSection> sections, string outputFilePath)
        {
            // create a temp file for stroe the .msg file
            using (TempPathHelper.GetTempFileForScope(out string msgTempFilePath))
            {
                // Create export info
                var exportAdditionalInfo = new RentaZo.DocConverterFramework.Sdk.DocumentExportInfo.ExportAdditionalInfo(
                    RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                    new RentaZo.DocConverterFramework.Sdk.DocumentExportInfo.CommentExportBehaviourInfo(true, true, true, true),
                    new DocumentComments(importResult.DocumentLevelComments),
                    DocumentExportInfo.TrackChangesExport.Accept);

                // The first target language is used; the other export fields are left empty
                // because only the file output is needed.
                var exportOptions = new ParagraphBasedDocumentExportInfo("", Guid.Empty, Guid.Empty,
                    new LanguagePair(pbio.SourceLangCode, pbio.TargetLangCodes[0]),
                    msgTempFilePath, pbio.SkeletonStorageDir, pbio.FilePath, "", "",
                    new EmptyProgressContext(), exportAdditionalInfo, false);
                
                // Export the document to the temp file
                this.ExportDocument(sections, exportOptions, importResult.ConfigAfterImport);
                
                HtmlSaveOptions htmlOption = new HtmlSaveOptions();
                // Resources are embedded so the preview is a single self-contained HTML file.
                htmlOption.ResourceRenderingMode = ResourceRenderingMode.EmbedIntoHtml;
                htmlOption.HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent;
                htmlOption.CheckBodyContentEncoding = true;
                MapiMessage mapiMessage;
                using (Stream inStream = FileSystem.File.OpenRead(msgTempFilePath))
                {
                    mapiMessage = MapiMessage.Load(inStream);
                }
                using (Stream stream = FileSystem.File.Create(outputFilePath))
                {
                    mapiMessage.Save(stream, htmlOption);
                }
            }
        }
        /// <summary>
        /// Writes only those attachments that have an embedded import task into a temp folder, then
        /// copies them to the folders of their tasks.
        /// </summary>
        private void prepareEmbeddedDocuments(ParagraphBasedImportOptions pbio)
        {
            using (TempPathHelper.GetTempFolderForScope(out string tempFolder))
            {
                AsposeLicenseInit.AssureEmailLicenseSet();
                MailMessage outlookEmail;
                using (Stream inStream = FileSystem.File.OpenRead(pbio.FilePath))
                {
                    outlookEmail = MailMessage.Load(inStream, new MsgLoadOptions());
                }

                foreach (var att in outlookEmail.Attachments)
                {
                    // the rentazo core need to read all attachment in the file, but the attachment don't need to 
                    // create its own folder, so we must discriminate.
                    if (pbio.EmbeddedObjectImportTasks.Any(x => x.ImportOptions.OriginalPath == att.Name))
                    {
                        // An attachment name can contain path parts; names that resolve outside
                        // the temp folder are skipped.
                        string attachmentPath = Path.Combine(tempFolder, att.Name);
                        if (!isInsideFolder(tempFolder, attachmentPath))
                        {
                            continue;
                        }

                        using (Stream outStream = FileSystem.File.Create(attachmentPath))
                        {
                            att.Save(outStream);
                        }                      
                    }
                }

                // Must run before the temp folder scope ends and deletes the saved attachments.
                EmbeddedObjectsHelper.CopyEmbeddedFilesToTheirOwnTempFolder(pbio.EmbeddedObjectImportTasks,
                    tempFolder, null);
            }

        }

        /// <summary>
        /// True only if the full path lies under folder. The added separator makes "C:\tmp2\x" fail
        /// for folder "C:\tmp", and the comparison ignores case.
        /// </summary>
        private static bool isInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// exports the document within the already extracted temp folder, based on the document exported with the sub-filter
        /// </summary>
        public override void ExportDocument(List<TranslatableSection> sections,
            ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            MSGConfiguration msgconfig = config as MSGConfiguration;
            if (msgconfig == null) throw new Exception("Wrong configuration.");

            // extract the skeleton into a temp folder
            using (TempPathHelper.GetTempFolderForScope(out string extractDir))
            {
                // From here on the skeleton dir points to the extracted copy, so every later
                // skeleton file is read from extractDir.
                ZipIOHelper.ExtractFile(Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd"), extractDir);
                docExportInfo = docExportInfo.CloneWithChangedSkeletonStorageDirPath(extractDir);

                AsposeLicenseInit.AssureEmailLicenseSet();

                string originalFilePath = Path.Combine(docExportInfo.SkeletonStorageDir, "orig.msg");
                // orig.msg is loaded twice, as a MapiMessage for the factories and the saver and
                // as a MailMessage for the builder; the two objects do not share a stream.
                MapiMessage originalMapiMessage;
                using (Stream stream = FileSystem.File.OpenRead(originalFilePath))
                {
                    originalMapiMessage = MapiMessage.Load(stream);
                }
                MailMessage originalMailMessage;
                using (Stream stream = FileSystem.File.OpenRead(originalFilePath))
                {
                    originalMailMessage = MailMessage.Load(stream, new MsgLoadOptions());
                }

                var aggregateSkeletonInfo = AggregateSkeletonInfo.LoadAggregateSkeletonInfo(docExportInfo.SkeletonStorageDir);
                var labelMappingInfo = 
                    LabelMappingInfo.LoadLabelMappingInfo(docExportInfo.SkeletonStorageDir);
                string mrdPath = Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd");

                ISubFilterExporter subFilterExporter =
                    SubFilterExporterFactory.GetSubFileExporter(originalMapiMessage);

                SubFilterExportResult exportResult = 
                    subFilterExporter.ExportWithSubFilter(sections,
                    labelMappingInfo.LabelMappings, aggregateSkeletonInfo, docExportInfo);

                IEmailBuilder emailBuilder = EmailBuilderFactory.GetEmailBuilder(originalMapiMessage);
                emailBuilder.Configuration = msgconfig;

                EmailBuildingResult building = emailBuilder.BuildEmailFromSections(
                    originalMailMessage,
                    exportResult,
                    labelMappingInfo.LabelMappings,
                    aggregateSkeletonInfo,
                    mrdPath);

                // Attachment content has to be replaced before the message is saved.
                changeAttachmentsBasedOnEmbeddedDocs(building.MailMessage, docExportInfo.EmbeddedDocuments);

                EmailSaver.SaveMessage(originalMapiMessage, building, docExportInfo.TargetPath);
            }
        }

        /// <summary>
        /// replaces the attachments to modified version
        /// </summary>
        private void changeAttachmentsBasedOnEmbeddedDocs(MailMessage mailMessage, List<DocumentExportInfo.EmbeddedDocument> embeddedDocuments)
        {
            foreach (var att in mailMessage.Attachments)
            {
                // SingleOrDefault throws if two embedded documents have the same name; attachments
                // without a match keep their original content.
                var modAttachment = embeddedDocuments.Where(x => x.DocumentName == att.Name).SingleOrDefault();

                if (modAttachment != null)
                {
                    // A fresh stream is used and left open, because the attachment reads it later
                    // when the message is saved.
                    MemoryStream strm = new MemoryStream();
                    var bytes = FileSystem.File.ReadAllBytes(modAttachment.FilePath);
                    strm.Write(bytes, 0, bytes.Length);
                    strm.Position = 0;
                    att.ContentStream = strm;
                }
            }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new MSGConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is MSGConfiguration;
        }

        #region ISecondaryPlugin Members

        public override string ToString()
        {
            return "MSG Filter";
        }

        #endregion
    }
}
