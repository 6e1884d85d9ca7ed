/*
 * Imports one or more converted files, all tied to a single origin file, into the project as
 * translation documents, each with its own target language. Prepare first builds one import task
 * per SourceDocument, then one segment matcher per project target language, and then hides the
 * import configuration form. Each task uses the default XLIFF converter configuration. A task is a
 * reimport when its GUID matches an existing translation document and a new import otherwise.
 * Tasks made in the same call share one language-independent group id when there are two or more.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Common;
using RentaZo.DocConverters.XLIFF;


namespace RentaZo.Project.LogicAndData.TransPDF
{
    class TransPDFDocumentImportJob : LocalImportController
    {
        public TransPDFDocumentImportJob(ProjectDocument projectDocument) : base(projectDocument, null) { }

        /// <summary>
        /// Fills the inherited importTasks and segmentMatchers fields and always returns true; a
        /// null sourceDocuments array throws when its Length is read.
        /// </summary>
        internal bool Prepare(SourceDocument[] sourceDocuments, string originFile)
        {
            createImportTasks(sourceDocuments, originFile);
            configureSegmentMatchers();

            ShowImportConfigForm = false;

            return true;
        }

        #region Private functions

        private void createImportTasks(SourceDocument[] sourceDocuments, string originFile)
        {
            importTasks = new ImportTask[sourceDocuments.Length];
            // One Guid is generated per call and given to every task only when there are at least
            // two; for example, three source documents all get the same id, while a single one
            // keeps its default.
            var groupId = Guid.NewGuid();
            for (int i = 0; i < importTasks.Length; i++)
            {
                // An empty or unknown GUID yields null here, which turns this task into a new
                // import rather than a reimport.
                var docToReimport = getDocumentToReimport(sourceDocuments[i].DocumentToReimport);
                importTasks[i] = createImportTask(sourceDocuments[i].Path, originFile, sourceDocuments[i].TargetLangCode, docToReimport);

                // Since TWO files are imported, we need to set this flag to prevent
                // AlternativesHelper from creating a multi-lang group
                if (importTasks.Length > 1)
                {
                    importTasks[i].LangIndependentGroupId = groupId;
                }
            }
        }

        private void configureSegmentMatchers()
        {
            // Keyed by target language code, so a duplicate code in TargetLangCodes makes Add
            // throw; the cast below requires the prepared handler to implement ISegmentMatcher.
            segmentMatchers = new Dictionary<string, ISegmentMatcher>();
            foreach (string targetLangCode in projectDocument.TargetLangCodes)
            {
                LanguagePair lp = new LanguagePair(projectDocument.SourceLangCode, targetLangCode);
                var environment = new TranslationEnvironment.TranslationEnvironment(lp);
                environment.PrepareSegmentationHandlerForSourceAndTarget(projectDocument.SegmentationRuleResources);
                segmentMatchers.Add(targetLangCode, (ISegmentMatcher)environment.SegmentationHandler);
            }
        }

        private ImportTask createImportTask(string sourceFile, string originFile, string targetLangCode, DocumentMatchForReimport docToReimport)
        {
            // Starts from the converter's default settings and only switches segmentation to
            // TBAgnostic.
            XLIFFConverterConfiguration importConfig = (XLIFFConverterConfiguration)(new XLIFFConverter()).GetDefaultConfiguration(null, null);
            importConfig.SegmentationOption = DocConverters.XLIFF.SegmentationOptions.TBAgnostic;

            var sourceLang = this.projectDocument.SourceLangCode;
            // Only this task's target language is selected, while all project target languages are
            // still passed; DocumentName comes from the origin file, so "C:\docs\manual.pdf"
            // becomes "manual.pdf".
            ImportOptions importOptions = new ImportOptions(sourceFile, sourceFile,
                new[] { targetLangCode }, projectDocument.TargetLangCodes)
            {
                BilingualFormat = ImportOptions.BilingualFormats.GenericBilingualFormats,
                DocumentName = Path.GetFileName(originFile),
                CreatePreview = true,
                ImportEmbeddedObjects = importEmbeddedObjects,
                ImportEmbeddedImages = importEmbeddedImages,
                ImportConfig = importConfig
            };

            // The origin file's path replaces the source path, and its extension (e.g. ".pdf") is
            // kept for export.
            var importAspects = new object[]
            {
                new SourceFilePathOverrideAspect(originFile, true),
                new ExportExtensionChangeAspect(Path.GetExtension(originFile)),     // We need this here, otherwise the import converter will use the file extension for deciding on the export converter (which is not the Bilingual Exchange Converter)
                new TranslationDocImportOptions(new List<DocumentMatchForReimport>() { docToReimport }, new List<string>() { targetLangCode })
                {
                    // A null match, as returned for an empty or unknown GUID, selects ImportAsNew;
                    // the list above then holds that null entry.
                    ImportAction = docToReimport == null ? 
                        TranslationDocImportOptions.ImportActions.ImportAsNew : 
                        TranslationDocImportOptions.ImportActions.Reimport
                }
            };
            var importTask = new ImportTask(sourceLang, importOptions, importAspects);
            // The imported document requires at least the RentaZo81 server level.
            importTask.ImportOptions.ImportMetaData = new ImportMetaData(MetaDataType.TranslationDocument, null)
            {
                ImportFrameworkLevelVersionRequirements = new MinRequiredVersion(ServerMinVersions.RentaZo81)
            };
            importTask.UpdateDocumentImportTelemetryAspect(aspect => aspect.FromPdfTransPDFImport = true);
            importTask.IsLocalProjectTranslationDocImport = true;
            return importTask;
         }

        /// <summary>
        /// Looks up the translation info by GUID and returns null when the id is empty or absent.
        /// Otherwise it builds a match from the document's name, source path and group ids, with
        /// its single target language. The match is flagged as in view if the document is in the
        /// current view or is part of a handoff.
        /// </summary>
        private DocumentMatchForReimport getDocumentToReimport(Guid documentId)
        {
            if (documentId == Guid.Empty) {
                return null;
            }

            var trdoc = projectDocument.TranslationInfos.FirstOrDefault(t => t.DocumentGuid == documentId);
            if (trdoc == null) {
                return null;
            }

            var isInView = projectDocument.IsTranslationDocumentIncludedInView(trdoc.DocumentGuid)
                || projectDocument.IsDocumentPartOfHandoff(trdoc);
            var docToReimport = new DocumentMatchForReimport(trdoc.DocumentGuid, trdoc.Name, trdoc.DocumentInfo.SourceFilePath, 
                trdoc.DocumentInfo.StaticInfo.MultiDocGroupId, trdoc.DocumentInfo.StaticInfo.LangIndependentGroupId,
                new string[] { trdoc.TargetLangCode }, isInView, null);

            return docToReimport;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// One file to import and its target language; leaving DocumentToReimport as Guid.Empty
        /// makes it a new import.
        /// </summary>
        public class SourceDocument
        {
            public Guid DocumentToReimport { get; set; }
            public string Path { get; set; }
            public string TargetLangCode { get; set; }
        }

        #endregion
    }
}
