/*
 * Moves translation documents into and out of the bilingual XLIFF format. Export builds a policy
 * over a read-only view of the document and its preview and skeleton folders, then writes a
 * compressed file that includes both. Import checks the file, runs an ImportTask through the
 * bilingual importer, and wraps the task's rows, tags, LQA model and folders in a new
 * TranslationDocument whose DocumentInfo comes from GetDocInfo. ImportMqXliffs repeats the single
 * import for each file and disposes what it already imported if one fails.
 */
using System;
using System.Linq;
using System.IO;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common;
using RentaZo.Project;

namespace RentaZo.ClientService.Implementation
{
    internal static class DocumentService
    {
        internal static void ExportToMqXliff(TranslationDocument doc, string targetPath)
        {
            var policy = new RentaZo.Translation.XliffExportPolicy(doc.AsReadonly(), doc.SourceLangCode,
                                                                  doc.PreviewStorageDir, doc.SkeletonStorageDir, null, null);

            var xliffExportOptions = new BilingualXliffExportOptions()
            {
                Compressed = true,
                IncludePreview = true,
                IncludeSkeleton = true,
            };
            using (var exporter = new BilingualXliffExporter(targetPath, policy, xliffExportOptions))
                exporter.Export();
        }

        /// <summary>
        /// Returns a new document whose ExportPath is targetExportPath, or null when none is given.
        /// Throws FileNotFoundException for a missing file and ApplicationException when
        /// VerifyOrigin reports a non-zero origin.
        /// </summary>
        internal static TranslationDocument ImportMqXliff(string sourceFileName, string targetExportPath = null)
        {
            if (!File.Exists(sourceFileName))
                throw new FileNotFoundException("Specified xliff file not found.", sourceFileName);
            BilingualXliffImporter.InformationFromDocument infoFromDoc;
            // VerifyOrigin also yields what the file tells of the document; only its target
            // language is used below.
            var origin = BilingualXliffImporter.VerifyOrigin(sourceFileName, Path.GetExtension(sourceFileName), out infoFromDoc);
            string targetLang = infoFromDoc.TargetLang;
            if (origin != 0)   // Not a rentaZo bilingual
                throw new ApplicationException("Specified file is not a rentaZo bilingual xliff.");

            var opts = new RentaZo.DocConverterFramework.Sdk.ImportOptions(sourceFileName, targetLang) { BilingualFormat = RentaZo.DocConverterFramework.Sdk.ImportOptions.BilingualFormats.XLIFF };
            ImportTask importTask = new ImportTask(targetLang, opts);

            var importer = new BilingualXliffImporter(importTask, null);
            // If the import throws, the task is disposed here and the exception is passed on. On
            // success the task lives on until ReleaseData below.
            try
            {
                importer.ImportDocument();
            }
            catch
            {
                importTask.Dispose();
                throw;
            }

            // The cross-language guid is always empty for imports.
            var info = GetDocInfo(importTask, targetLang, Guid.Empty);

            var importedDocument = new TranslationDocument(
                targetLang,
                new RentaZo.Translation.TranslationDocumentCore(info, importTask.Content.RowsAsReadOnly(), null),
                importTask.TagDefinition,
                importTask.DocumentLQAModel,
                importTask.StorageFolder,
                importTask.PreviewStorageFolder,
                sourceFileName) { ExportPath = targetExportPath };
            // Called only after the document has taken the task's content, tag definition, LQA
            // model and folders.
            importTask.ReleaseData();

            return importedDocument;
        }

        /// <summary>
        /// Checks every input before importing anything, in this order: a null or empty list, then
        /// missing files, then a targetPaths array of another length. All missing paths are joined
        /// with commas in the exception's FileName. targetPaths[i] becomes the export path of
        /// document i.
        /// </summary>
        internal static TranslationDocumentList ImportMqXliffs(string[] sourceXliffPaths, string[] targetPaths = null)
        {
            if (sourceXliffPaths == null || sourceXliffPaths.Length == 0)
                throw new InvalidOperationException("No xliff files specified.");
            if (sourceXliffPaths.Any(f => !File.Exists(f)))
                throw new FileNotFoundException("Specified xliff file not found.", string.Join(",", sourceXliffPaths.Where(f => !File.Exists(f)).ToArray()));
            if (targetPaths != null && targetPaths.Length != sourceXliffPaths.Length)
                throw new ArgumentException("targetPaths does not contain the same number of elements as sourceXliffPaths");

            var result = new TranslationDocumentList();
            // If file two of three fails, the list already holding document one is disposed and
            // the exception is rethrown. The caller gets every document or none.
            try
            {
                for (int i = 0; i < sourceXliffPaths.Length; ++i)
                    result.Add(ImportMqXliff(sourceXliffPaths[i], targetPaths == null ? null : targetPaths[i]));
            }
            catch
            {
                result.Dispose();
                throw;
            }
            return result;
        }

        /// <summary>
        /// Each call makes a fresh document guid, used both as the document's own id and in a
        /// second id slot. The storage folder counts as holding data only when it exists and has a
        /// file or subfolder. A missing group id is replaced by a new guid.
        /// </summary>
        public static DocumentInfo GetDocInfo(ImportTask importTask, string targetLangCode, Guid torvaRexDocGuid)
        {
            Guid documentGuid = Guid.NewGuid();
            string path = importTask.ImportOptions.OriginalPath;
            Guid? multiDocGroupId = importTask.MultiDocGroupId;
            string filter = importTask.FilterName;
            RentaZo.Translation.XliffImportAspect xliffImportAspect;
            xliffImportAspect = importTask.ImportOptions.GetAspect<RentaZo.Translation.XliffImportAspect>(); // Does not fail even when no such aspect.
            // When the XLIFF aspect is present, its filter name, parent id, parent path and
            // comments are used. Without it, the code falls back to the task's filter, an empty
            // guid, null and empty comments.
            if (xliffImportAspect != null)
                filter = xliffImportAspect.FilterName;

            // cross language doc support
            var staticInfo = new DocumentStaticInfo(
            documentGuid,
            targetLangCode,
            0,
            importTask.StorageFolder,
            torvaRexDocGuid,
            documentGuid,
            path,
            filter,
            Directory.Exists(importTask.StorageFolder) && (Directory.GetDirectories(importTask.StorageFolder).Length > 0 || Directory.GetFiles(importTask.StorageFolder).Length > 0),
            multiDocGroupId ?? Guid.NewGuid(),
            xliffImportAspect == null ? Guid.Empty : xliffImportAspect.ParentDocumentBirthId,
            xliffImportAspect == null ? null : xliffImportAspect.ParentDocumentImportPath,
            null,
            Bridarix.Utils.TimeStamp.MinValue);

            var dynamicInfo = new DocumentDynamicInfo(importTask.ImportOptions.DocumentName);
            var docComments = xliffImportAspect == null ? new DocumentComments() : new DocumentComments(xliffImportAspect.DocumentComments);
            return new DocumentInfo(staticInfo, dynamicInfo, new SegmentCounts(), docComments, null, DocumentAnalyzedSize.CreateNotAvailable());
        }
    }
}
