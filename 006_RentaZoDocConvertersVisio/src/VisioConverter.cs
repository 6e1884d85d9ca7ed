/*
 * Converts Visio diagrams for translation. Import extracts translatable sections through
 * DocumentProcessor, then writes export data, a version record and a cleaned .vsdx into the
 * skeleton directory. It packs that directory into doc.mrd and deletes every other file there.
 * Export unpacks doc.mrd into a temporary folder, reopens the cleaned diagram from it, writes the
 * translated sections back and saves to the target path. Both entry points store the given
 * configuration in a shared field and throw for anything that is not a VisioConfiguration. The
 * examiner methods pass import tasks through unchanged, apart from flagging an extension mismatch.
 */
namespace RentaZo.DocConverters.Visio
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Bridarix.Utils;
    using RentaZo.Common;
    using RentaZo.CoreStructures;
    using RentaZo.DocConverterFramework.Sdk;
    using RentaZo.Utils.Zip;

    public class VisioConverter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentExaminer
    {
        public const string ExtensionDescriptionConst = "Native Visio Files (*.vdx, *.vsd, *.vsdx, *.vsdm, *.vss, *.vssx, *.vssm, *.vtx, *.vstm, *.vdw, *.vst, *.vstx, *.vsx)";
        /// <summary>
        /// Import saves the cleaned diagram under this name and export reopens it from the
        /// extracted package, so both sides must use the same name.
        /// </summary>
        private const string CleanedVisioName = "CleanedVisio.vsdx";
        /// <summary>
        /// After import this package is the only file left in the skeleton directory, and export
        /// reads everything back from it.
        /// </summary>
        private const string MrdName = "doc.mrd";
        /// <summary>
        /// Replaced at the start of every import and export call.
        /// </summary>
        private VisioConfiguration config;

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            // The "as" cast yields null both for a null argument and for any other configuration
            // type, and both cases throw below.
            this.config = documentConverterConfigurationBase as VisioConfiguration;
            if (this.config == null)
            {
                throw new Exception("Wrong configuration.");
            }

            ParagraphBasedImportResult result = new ParagraphBasedImportResult();
            result.ConfigAfterImport = this.config;
            IWarningSet importWarningSet = new ImportWarningSet();

            DocumentProcessor documentProcessor = new DocumentProcessor(pbio.FilePath);
            // Warnings are gathered here but shown only after every skeleton file has been
            // written.
            documentProcessor.CheckForExtensionChangeWarnings(pbio.FilePath, importWarningSet);

            result.Sections = new List<TranslatableSection>();

            result.Sections.AddRange(documentProcessor.ExtractTranslatableSections(this.config));

            // These three saves must finish before the compression below, or their files would be
            // missing from the package.
            documentProcessor.SaveExportRelatedData(pbio.SkeletonStorageDir);

            documentProcessor.SaveAsposeVersionInXML(pbio.SkeletonStorageDir);

            documentProcessor.SaveDiagram(Path.Combine(pbio.SkeletonStorageDir, CleanedVisioName), null);

            importWarningSet.DisplayWarnings(pbio.ProgressListener);

            string packageName = Path.Combine(pbio.SkeletonStorageDir, MrdName);
            // The package is written inside the directory it compresses, so the predicate singles
            // out its own file name.
            ZipIOHelper.CompressDirectory(pbio.SkeletonStorageDir, packageName, null, x => x == MrdName, true, false, null);

            // The search is recursive, so files in subfolders are deleted too. Only the package
            // survives.
            foreach (var skeletonFile in this.FileSystem.Directory.GetFiles(pbio.SkeletonStorageDir, "*.*", SearchOption.AllDirectories))
            {
                if (Path.GetFileName(skeletonFile) != MrdName)
                {
                    IOHelper.DeleteFileRetry(skeletonFile);
                }
            }

            var tagDefinitions = new List<TagDefinitionElement>();
            // The two inline tags the converter uses: "cp" carries an ID attribute, and "mq:ch"
            // carries "val" and "cp-ID" attributes.
            var tdeStartTag = new TagDefinitionElement("cp", TagDefinitionElement.RequiredType.Required, new List<TagDefinitionAttribute> { new TagDefinitionAttribute("ID", false, true, false, false) });
            var tdeEndTag = new TagDefinitionElement("mq:ch", TagDefinitionElement.RequiredType.Required, new List<TagDefinitionAttribute> { new TagDefinitionAttribute("val", false, true, false, true), new TagDefinitionAttribute("cp-ID", false, false, false, false) });
            tagDefinitions.Add(tdeStartTag);
            tagDefinitions.Add(tdeEndTag);
            // The formatting, super/subscript and XML command support flags come from the active
            // configuration.
            result.TagDefinition = new TagDefinition(tagDefinitions, this.config.SupportsBasicFormating, this.config.SupportsSuperSubScript, this.config.SupportsXmlCommands, false, false);

            return result;
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase configuration)
        {
            this.config = configuration as VisioConfiguration;
            if (this.config == null)
            {
                throw new Exception("Wrong configuration.");
            }

            string tempFilesDir;
            // Everything that reads the extracted skeleton runs inside this block.
            using (TempPathHelper.GetTempFolderForScope(out tempFilesDir))
            {
                ZipIOHelper.ExtractFile(Path.Combine(docExportInfo.SkeletonStorageDir, MrdName), tempFilesDir);

                // The temporary folder is passed as well, since the export-related data was
                // extracted there alongside the diagram.
                DocumentProcessor processor = new DocumentProcessor(Path.Combine(tempFilesDir, CleanedVisioName), tempFilesDir);
                IWarningSet warnings = new ExportWarningSet();
                processor.ProcessExport(sections, warnings as ExportWarningSet);
                // The extension check runs again against the source path recorded for this export.
                processor.CheckForExtensionChangeWarnings(docExportInfo.SourceFilePath, warnings);

                // Unlike import, saving here receives the warning set, and the warnings are
                // displayed only after the save.
                processor.SaveDiagram(docExportInfo.TargetPath, warnings);
                warnings.DisplayWarnings(docExportInfo.ProgressListener);
            }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new VisioConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is VisioConfiguration;
        }

        public override string ToString()
        {
            return "Native Visio Filter";
        }

        /// <summary>
        /// No splitting takes place: the result is a one-element list holding the input.
        /// </summary>
        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask>() { input };
        }

        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            // For example, if the matching format prints as "Vsdx", the expected extension is
            // ".vsdx". The comparison is case-sensitive, so an input of ".VSDX" also gets the
            // aspect.
            var expectedExtension = "." + DocumentProcessor.getMatchingFormat(input.ImportOptions.FileExtension).ToString().ToLowerInvariant();
            if (input.ImportOptions.FileExtension != expectedExtension)
            {
                input.ImportOptions.SetAspect(new ExportExtensionChangeAspect(expectedExtension));
            }

            return new List<ImportTask>() { input };
        }

        /// <summary>
        /// The converter reports no embedded files for any path.
        /// </summary>
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }

        /// <summary>
        /// Any call throws NotSupportedException.
        /// </summary>
        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            throw new NotSupportedException();
        }
    }
}
