/*
 * Extension methods on ImportTask that turn an import task's options into an export path and a
 * DocumentInfo, and add helpers for walking embedded tasks, writing image-document images,
 * checking the content's minimum version and disposing tasks. Most decisions depend on aspects
 * read from ImportOptions through GetAspect. GetExportPath picks a path from the suggested export
 * path, an override aspect or the export path rule. createDocumentInfo takes such a path but uses
 * the XLIFF import aspect's values first for most static and dynamic fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ExportPath;
using CommonTranslation = RentaZo.Translation;
using RentaZo.Translation.Data;
using Bridarix.Utils.Security;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Project.ImportExport
{
    using ExportPathRule = RentaZo.Project.ExportPath.ExportPathRule;

    public static class ImportTaskExtensions
    {
        /// <summary>
        /// Chooses the path in order of precedence: a non-empty SuggestedExportPath, then an
        /// ExportPathOverrideAspect, then the supplied rule. When the rule is used, it is evaluated
        /// on the import path with its version suffix removed. That path comes from
        /// SourceFilePathOverrideAspect when present, otherwise from the original path.
        /// </summary>
        public static string GetExportPath(this ImportTask importTask, ExportPathRule rule, IProjectInfo projectMeta, string targetLangCode, string filePathBaseDirectory)
        {
            string exportPath;

            // This branch returns at once, so a suggested path is neither trimmed nor changed by
            // an ExportExtensionChangeAspect below.
            if (!string.IsNullOrEmpty(importTask.Content.SuggestedExportPath))
            {
                ExportPathRule suggested = new ExportPathRule(importTask.Content.SuggestedExportPath);
                suggested.Evaluate(importTask.ImportOptions.OriginalPath, null, filePathBaseDirectory,
                    out exportPath, projectMeta, false, new LanguagePair(importTask.SourceLangCode, targetLangCode));
                return exportPath;
            }

            ExportPathOverrideAspect aspect = importTask.ImportOptions.GetAspect<ExportPathOverrideAspect>();
            if (aspect != null)
            {
                // Only the file name of the override is kept, so any directory part is dropped.
                // For example, "out/report.docx" with target "de" becomes "report_de.docx".
                if (aspect.AddLanguageCode)
                {
                    string fileName = Path.GetFileName(aspect.ExportPath);
                    exportPath = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(fileName), targetLangCode, Path.GetExtension(fileName));
                }
                else
                {
                    exportPath = aspect.ExportPath;
                }
            }
            else
            {
                SourceFilePathOverrideAspect aspect_source_path = importTask.ImportOptions.GetAspect<SourceFilePathOverrideAspect>();
                // Both branches strip the version suffix. They differ only in which import path
                // feeds the rule.
                if (aspect_source_path == null)
                {
                    // (Note: before the following fix to TR-10991, we invoked rule.Evaluate with the
                    // original source path of the imported file, without removing the version suffix. This is wrong,
                    // we should only take the version suffix into account if the export path is a macro, and probably
                    // it should be evaluated in LanguagePair.CreateTargetDocument; however, this would be a lot of reconstruction,
                    // as we create the target document in lots of places, so for now we just simply remove the suffix).
                    rule.Evaluate(RentaZo.CoreStructures.CpPathHelper.GetImportPathWithoutVersion(importTask.ImportOptions.OriginalPath), null, filePathBaseDirectory,
                        out exportPath, projectMeta, false, new LanguagePair(importTask.SourceLangCode, targetLangCode));
                }
                else
                {
                    rule.Evaluate(RentaZo.CoreStructures.CpPathHelper.GetImportPathWithoutVersion(aspect_source_path.ImportPath), null, filePathBaseDirectory,
                        out exportPath, projectMeta, false, new LanguagePair(importTask.SourceLangCode, targetLangCode));
                }
            }
            exportPath = exportPath.Trim();

            ExportExtensionChangeAspect exportExtensionChange = importTask.ImportOptions != null ?
                importTask.ImportOptions.GetAspect<ExportExtensionChangeAspect>() : null;
            if (exportExtensionChange != null)
            {
                // Path.ChangeExtension replaces whatever extension the path has. For example,
                // "docs/a.docx" with "pdf" becomes "docs/a.pdf".
                exportPath = Path.ChangeExtension(exportPath, exportExtensionChange.ExportExtension);
            }

            return exportPath;
        }
        
        /// <summary>
        /// Keeps a caller-supplied document GUID instead of creating a new one. The existing
        /// comment further down explains why filtered child XLIFFs need their GUID preserved.
        /// </summary>
        public static DocumentInfo CreateDocumentInfoWithGuid(this ImportTask importTask, byte documentType, string targetLang, string storageDir, string exportPath, DocumentInfo parentDocInfo, Guid oldGuid)
        {
            return createDocumentInfo(importTask, documentType, targetLang, storageDir, exportPath, parentDocInfo, oldGuid);
        }

        /// <summary>
        /// Same as CreateDocumentInfoWithGuid but always with a fresh GUID, and parentDocInfo may
        /// be left out.
        /// </summary>
        public static DocumentInfo CreateDocumentInfo(this ImportTask importTask, byte documentType, string targetLang, string storageDir, string exportPath, DocumentInfo parentDocInfo = null)
        {
            return createDocumentInfo(importTask, documentType, targetLang, storageDir, exportPath, parentDocInfo, Guid.NewGuid());
        }

        /// <summary>
        /// Builds the static info, dynamic info, comments and image data for one document. Where an
        /// XLIFF import aspect is present, its filter name, filter config, parent ids, change
        /// tracking, comments and image data replace the task's own values.
        /// </summary>
        private static DocumentInfo createDocumentInfo(this ImportTask importTask, byte documentType, string targetLang, string storageDir, 
            string exportPath, DocumentInfo parentDocInfo, Guid newDocumentGuid)
        {
            SourceFilePathOverrideAspect sourceFilePathOverrideAspect = importTask.ImportOptions.GetAspect<SourceFilePathOverrideAspect>();
            CommonTranslation.XliffImportAspect xliffImportAspect = importTask.ImportOptions.GetAspect<CommonTranslation.XliffImportAspect>();
            bool hasExportPathInOptions = importTask.ImportOptions.GetAspect<ExportExtensionChangeAspect>() != null ||
                importTask.ImportOptions.GetAspect<ExportPathOverrideAspect>() != null;

            ExternalDocumentIdAspect externalDocumentIdAspect = importTask.ImportOptions.GetAspect<ExternalDocumentIdAspect>();

            string realOriginalFile;
            bool xLIFF_has_no_source_file = xliffImportAspect == null || string.IsNullOrEmpty(xliffImportAspect.SourceFilePath);

            // Source override wins if it is marked as preferred or if the XLIFF carries no source
            // path. For example, an override with PreferOverBilingualFileImportPath false and an
            // XLIFF source "a.docx" yields "a.docx".
            if (sourceFilePathOverrideAspect != null && (sourceFilePathOverrideAspect.PreferOverBilingualFileImportPath ||
                xLIFF_has_no_source_file))
                realOriginalFile = sourceFilePathOverrideAspect.ImportPath;
            else if (!xLIFF_has_no_source_file) //most of the cases, only for translations
                realOriginalFile = xliffImportAspect.SourceFilePath;
            else //in this case the original file is the doc.xml
                realOriginalFile = importTask.ImportOptions.OriginalPath;

            ImageDocumentInfo imageDocInfo;
            // Image data comes from the XLIFF aspect when present, even if that value is null.
            // Otherwise it is computed only for the images converter, and every other filter gets
            // null.
            if(xliffImportAspect != null)
                imageDocInfo = xliffImportAspect.ImageData;
            else if (importTask.FilterName == "RentaZo.DocConverters.Images.ImagesConverter")
            {
                // Hashes the stored copy named "doc" plus the original extension. For example,
                // original "pics/logo.png" hashes StorageFolder/doc.png.
                imageDocInfo = new ImageDocumentInfo(
                    MD5Helper.GetMD5HashOfFile(Path.Combine(importTask.StorageFolder, "doc" + Path.GetExtension(importTask.ImportOptions.OriginalPath)))
                    );
            }
            else
                imageDocInfo = null;

            Guid parentDocumentBirthId = Guid.Empty;
            string parentDocumentImportPath = null;

            // The XLIFF aspect takes priority over parentDocInfo. With neither, the parent birth
            // id stays Guid.Empty and the import path stays null.
            if (xliffImportAspect != null)
            {
                parentDocumentBirthId = xliffImportAspect.ParentDocumentBirthId;
                parentDocumentImportPath = xliffImportAspect.ParentDocumentImportPath;
            }
            else if (parentDocInfo != null)
            {
                parentDocumentBirthId = parentDocInfo.StaticInfo.BirthId;
                parentDocumentImportPath = parentDocInfo.StaticInfo.OriginalFile;
            }

            // For XLIFFs that are for a filtered child document, we need to preserve the document GUID, because
            // path tables are currently based on the document GUID (not the birth GUID).
            Guid documentGuid = newDocumentGuid;

            // Birth id and multi-doc group id get new GUIDs when the task leaves them null. The
            // timestamp falls back to the current UTC time.
            DocumentStaticInfo staticInfo = new DocumentStaticInfo(
                documentGuid,
                targetLang,
                documentType,
                storageDir,
                importTask.LangIndependentGroupId,
                importTask.ImportOptions.ParsedDocumentBirthId ?? Guid.NewGuid(),
                realOriginalFile,
                xliffImportAspect == null ? importTask.FilterName : xliffImportAspect.FilterName,
                importTask.HasSkeleton,
                importTask.MultiDocGroupId ?? Guid.NewGuid(),
                parentDocumentBirthId,
                parentDocumentImportPath,
                xliffImportAspect == null ? importTask.ImportOptions.FilterConfigName : xliffImportAspect.FilterConfigName,
                importTask.ImportOptions.ImportTimeStampToStore ?? TimeStamp.UtcNow,
                externalDocumentIdAspect != null ? externalDocumentIdAspect.ExternalDocumentId : null,
                importTask.PackageId);

            // A missing aspect or a null setting on the aspect both fall back to
            // ChangeTrackingDocumentSettings.Default.
            ChangeTrackingDocumentSettings currentChangeTrackingEnabledState = xliffImportAspect != null ? xliffImportAspect.ChangeTrackingEnabledStates : null;
            if (currentChangeTrackingEnabledState == null)
            {
                currentChangeTrackingEnabledState = ChangeTrackingDocumentSettings.Default;
            }

            // The exportPath argument is used unless an XLIFF aspect exists and neither an
            // extension-change nor a path-override aspect is set. In that case the XLIFF aspect's
            // own export path is taken.
            DocumentDynamicInfo dynInfo = new DocumentDynamicInfo(importTask.ImportOptions.DocumentName, currentChangeTrackingEnabledState)
            {
                NoSplitJoin = importTask.NoSplitJoinForWholeDocument,
                ExportPath = xliffImportAspect == null || hasExportPathInOptions ? exportPath : xliffImportAspect.ExportPath
            };

            // Comments must come from only one source. Below, the XLIFF aspect's comments are used
            // when the aspect exists, otherwise the task's comments.
            if (xliffImportAspect != null && xliffImportAspect.DocumentComments.Count > 0 && importTask.DocumentLevelComments.Count > 0)
            {
                throw new Exception("Document level comments should not be present in the import task.");
            }

            DocumentInfo docInfo = new DocumentInfo(staticInfo, dynInfo, new SegmentCounts(),
                xliffImportAspect == null ? new DocumentComments(importTask.DocumentLevelComments) : new DocumentComments(xliffImportAspect.DocumentComments),
                imageDocInfo, DocumentAnalyzedSize.CreateNotAvailable());
            return docInfo;
        }

        public static TranslationDocImportOptions GetTranslationDocAspect(this ImportTask importTask)
        {
            return importTask.ImportOptions.GetAspect<TranslationDocImportOptions>();
        }

        /// <summary>
        /// Enumerator for the current document and its embedded objects
        /// </summary>
        public static IEnumerable<ImportTask> SelfAndEmbeddedDocs(this ImportTask importTask)
        {
            // Yields only the direct EmbeddedObjects. Objects embedded inside those are not
            // visited.
            yield return importTask;

            foreach (var item in importTask.EmbeddedObjects)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Enumerator iterator for all the tasks and the embedded objects too
        /// </summary>
        public static IEnumerable<ImportTask> ForEachIncludingEmbedded(this IList<ImportTask> importTasks)
        {
            // Enumeration is lazy and ordered as each task followed by its embedded objects, then
            // the next task.
            foreach (ImportTask importTask in importTasks)
            {
                foreach (var item in importTask.SelfAndEmbeddedDocs())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Returns true if at least one image was written and false when no XLIFF aspect exists. A
        /// source image is written only when the task has no skeleton. Each image gets its own
        /// ImageDocumentImageWriter built with an empty first argument.
        /// </summary>
        public static bool PutImageDocumentImages(this ImportTask importTask, DocumentInfo docInfo, string skeleton)
        {
            CommonTranslation.XliffImportAspect xliffAspect = importTask.ImportOptions.GetAspect<CommonTranslation.XliffImportAspect>();

            if (xliffAspect != null)
            {
                bool ret = false;

                if (xliffAspect.ImageTranslatedFile != null)
                {
                    ImageDocumentImageWriter idiw = new ImageDocumentImageWriter(string.Empty, docInfo, skeleton);
                    idiw.PutLocalizedImage(xliffAspect.ImageTranslatedFile);
                    ret = true;
                }
                if (xliffAspect.ImageSourceFile != null && !importTask.HasSkeleton)
                {
                    ImageDocumentImageWriter idiw = new ImageDocumentImageWriter(string.Empty, docInfo, skeleton);
                    idiw.PutSourceImage(xliffAspect.ImageSourceFile);
                    ret = true;
                }

                return ret;
            }

            return false;
        }

        /// <summary>
        /// Ensures that the imported content fulfills the min rentazo version requirements. If not met, throws an exception.
        /// </summary>
        public static void AssertImportedContentMinimumRequiredVersion(this ImportTask importTask)
        {
            CommonTranslation.XliffImportAspect xliffAspect = importTask.ImportOptions.GetAspect<CommonTranslation.XliffImportAspect>();

            // The check runs only when the XLIFF aspect declares a version requirement. Imports
            // without one pass silently.
            if (xliffAspect != null && xliffAspect.MinRequiredContentVersion != null && xliffAspect.MinRequiredContentVersion.IsAnySpecified)
            {
                xliffAspect.MinRequiredContentVersion.AssertIsMinimumRequirementMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion, MinRequiredVersion.CheckReason.Document);
            }
        }

        /// <summary>
        /// Disposes tasks in enumeration order. An exception from one task's Dispose ends the loop,
        /// so later tasks are not disposed.
        /// </summary>
        public static void Dispose(this IEnumerable<ImportTask> importTasks)
        {
            foreach (ImportTask task in importTasks)
            {
                task.Dispose();
            }
        }

    }
}
