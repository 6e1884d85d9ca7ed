/*
 * Sets up a local import of one bilingual XLIFF file into the project, either as a new document or
 * as a reimport over existing translation documents. Prepare has to be called before the base
 * import runs. It resolves the documents to replace, builds the single import task, registers a
 * non-segmenting matcher for each project target language and turns off the import config form.
 * createImportTask makes the import take its document name and export extension from the original
 * source file. getDocumentToReimport merges the given document IDs into one reimport match and
 * refuses IDs that do not share exactly one multi-document group.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Controls;

namespace RentaZo.Project.LogicAndData.InDesign
{
    internal class InDesignDocumentImportJob : LocalImportController
    {
        /// <summary>
        /// Passes null as the base class's second argument; importTasks and segmentMatchers stay
        /// unset until Prepare fills them in.
        /// </summary>
        public InDesignDocumentImportJob(ProjectDocument projectDocument) : base(projectDocument, null) { }

        internal bool Prepare(string sourceMqxlz, string originalSourceFile, string[] targetLangs, Guid[] documentsToReimport)
        {
            // A null result means the file is imported as a new document rather than reimported.
            DocumentMatchForReimport docToReimport = this.getDocumentToReimport(documentsToReimport);

            this.importTasks = new ImportTask[] { this.createImportTask(sourceMqxlz, originalSourceFile, targetLangs, docToReimport) };
            this.segmentMatchers = new Dictionary<string, ISegmentMatcher>();

            // Matchers are keyed by every project target language, not only by the targetLangs
            // passed in.
            foreach (var targetLangCode in this.projectDocument.TargetLangCodes)
            {
                // Not sure what does it do exactly (this is in the super class: internal import job).
                // Therefore a non-segmenter is used for this plugin.
                this.segmentMatchers.Add(targetLangCode, new NonSegmentingSegmentationHandler());
            }

            // Always returns true; failures surface as exceptions from getDocumentToReimport
            // instead.
            this.ShowImportConfigForm = false;
            return true;
        }

        private ImportTask createImportTask(string sourceMqxlz, string originalSourceFile, string[] targetLangs, DocumentMatchForReimport docToReimport)
        {
            string sourceLangCode = this.projectDocument.SourceLangCode;
            // The mqxlz path is passed as both of the first two arguments, and the document is
            // named after the original source file rather than the temporary file.
            var options = new ImportOptions(sourceMqxlz, sourceMqxlz, targetLangs, this.projectDocument.TargetLangCodes)
            {
                BilingualFormat = ImportOptions.BilingualFormats.Xliff,
                DocumentName = Path.GetFileName(originalSourceFile),
                CreatePreview = true,
                ImportEmbeddedObjects = this.importEmbeddedObjects,
                ImportEmbeddedImages = this.importEmbeddedImages
            };


            // The aspects substitute the original source path and its extension for export, and
            // carry the reimport match and target languages.
            object[] importAspects = new object[] {
                new SourceFilePathOverrideAspect(originalSourceFile, true),
                new ExportExtensionChangeAspect(Path.GetExtension(originalSourceFile)),
                new TranslationDocImportOptions(new List<DocumentMatchForReimport>() { docToReimport }, targetLangs.ToList())
                {
                    // A null match selects ImportAsNew; the list built just above then holds a
                    // single null entry.
                    ImportAction = docToReimport == null
                    ? TranslationDocImportOptions.ImportActions.ImportAsNew
                    : TranslationDocImportOptions.ImportActions.Reimport
                }};

            var jobInfo = new ImportTask(sourceLangCode, options, importAspects);

            // We need to update the document import telemetry aspect every time we create,
            // because it always gets created with default values.
            DocumentImportTelemetryAspectHelper.UpdateDocumentImportTelemetryAspect(jobInfo, (aspect) =>
            {
                aspect.ImportSource = "InDesignLanguageTerminalImport";
            });

            // Marks the task as an import into a local project.
            jobInfo.IsLocalProjectTranslationDocImport = true;

            return jobInfo;
        }

        private DocumentMatchForReimport getDocumentToReimport(Guid[] documentIds)
        {
            // Null and empty arrays both mean there is nothing to reimport.
            if (documentIds == null || documentIds.Count() <= 0)
            {
                return null;
            }

            var foundDocuments = projectDocument.TranslationInfos.Where(x => documentIds.Contains(x.DocumentGuid));

            // All matched documents must share one MultiDocGroupId. If no ID matches, the distinct
            // count is 0, which also throws.
            if (foundDocuments.Select(x => x.DocumentInfo.StaticInfo.MultiDocGroupId).Distinct().Count() != 1)
            {
                throw new ApplicationException("New source file is replacing documents of different origins.");
            }

            // Name, source path and group IDs come from the first match. The target languages are
            // the distinct union over all matches, and the flag is true if any match is in the
            // current view or part of a handoff.
            return new DocumentMatchForReimport(
                foundDocuments.First().DocumentGuid,
                foundDocuments.First().Name,
                foundDocuments.First().DocumentInfo.SourceFilePath,
                foundDocuments.First().DocumentInfo.StaticInfo.MultiDocGroupId,
                foundDocuments.First().DocumentInfo.StaticInfo.LangIndependentGroupId,
                foundDocuments.Select(x=>x.TargetLangCode).Distinct().ToArray(),
                foundDocuments.Any(d=>this.projectDocument.IsTranslationDocumentIncludedInView(d.DocumentGuid) || this.projectDocument.IsDocumentPartOfHandoff(d)),
                null
                );
        }
    }
}
