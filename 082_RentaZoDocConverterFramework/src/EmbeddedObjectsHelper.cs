/*
 * Builds and manages import tasks for files embedded in a parent document.
 * CreateImportTasksForEmbeddedObjects asks an examiner for the embedded relative paths, keeps
 * those that pass an extension filter, and puts one new task per path on the parent's
 * EmbeddedObjects, after any tasks already there. FilterEmbeddedObjectsAccordingToImportOptions
 * then drops and disposes tasks the options exclude. The two copy methods move each embedded file
 * into its own temporary folder, repoint the task's original path there and store that folder's
 * guard on the task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework;

namespace RentaZo.DocConverterFramework
{
    public static class EmbeddedObjectsHelper
    {
        public static bool CreateImportTasksForEmbeddedObjects(ImportTask origDocImportTask, IDocumentExaminer examiner,
            bool displayHierarchy, CommonStorage commonStorage = null, bool removeNonImportableForZip = false)
        {
            // A task that is itself an embedded-objects import is not expanded again, and its
            // EmbeddedObjects stay untouched.
            if (origDocImportTask.IsEmbeddedObjectsImportTask)
            {
                return false;
            }
            var embeddedFilesRelativePaths = examiner.GetEmbeddedFilesRelativePathList(origDocImportTask.ImportOptions.OriginalPath);
            var embeddedObjectsImportTasks = new List<ImportTask>();
            List<string> relativeFilePathsForEmbeddedObjects = new List<string>();
            // The two filters work in opposite ways: for zip handling every path is kept except
            // those ending in a listed extension; otherwise only paths ending in an extension the
            // factory reports for embedded documents or images are kept.
            if (removeNonImportableForZip)
            {
                var filePythonExtForEmbeddedDocuments = new List<string>()
                {
                    ".mbd", ".mqxliff", ".mqxlz", ".po", ".sdlxliff", ".tmx", ".ttx", ".txml", ".wsxz", ".xlz", ".xlf", ".xlif", ".xliff", ".xliffdoc", ".indd", ".zip",
                    ".pxf", ".ppf", ".mqout"
                };
                relativeFilePathsForEmbeddedObjects = filterUnsupportedEmbeddedObjects(embeddedFilesRelativePaths, filePythonExtForEmbeddedDocuments.ToArray());
            }
            else
            {
                var supFExt = new List<string>();
                supFExt.AddRange(DocumentConverterFactory.SupportedExtensionsForEmbeddedDocuments);
                supFExt.AddRange(DocumentConverterFactory.SupportedExtensionsForEmbeddedImages);
                relativeFilePathsForEmbeddedObjects = filterSupportedEmbeddedObjects(embeddedFilesRelativePaths, supFExt.ToArray());
            }

            var converterPool = DocumentConverterFactory.CreateConverterPool();

            foreach (var item in relativeFilePathsForEmbeddedObjects)
            {
                // The config stays null unless a converter is found for the path and it reports a
                // special config for embedded documents; a null config also leaves FilterName null
                // on the task.
                DocumentConverterConfigurationBase embDocConverterBasedConfig = null;
                var embDocConverter = DocumentConverterFactory.GetConverter(item);
                if (embDocConverter != null && embDocConverter.HasSpetialConfigForEmbeddedDocs)
                {
                    embDocConverterBasedConfig = embDocConverter.GetDefaultConfigurationForEmbeddedDocs();
                }
                var embImpOpts = new ImportOptions(item,
                    Path.GetFileName(item),
                    origDocImportTask.ImportOptions.TargetLangCodes,
                    null);

                embImpOpts.SetImportConfigAndMetaData(
                    embDocConverterBasedConfig,
                    new ImportMetaData(MetaDataType.Default, null),
                    true);
                // With displayHierarchy the full relative path is shown, e.g. "media/img1.png";
                // without it only "img1.png".
                embImpOpts.DocumentRelativePath = displayHierarchy ? item : Path.GetFileName(item);

                var embImpTask = new ImportTask(origDocImportTask.SourceLangCode, embImpOpts, true)
                {
                    FilterName = embDocConverterBasedConfig == null ? null : embDocConverterBasedConfig.ConverterName,
                    CommonStorageFolder = commonStorage
                };
                embeddedObjectsImportTasks.Add(embImpTask);
            }

            // Earlier tasks go in front, so a repeated call appends to the existing array instead
            // of replacing it.
            if (origDocImportTask.EmbeddedObjects != null && origDocImportTask.EmbeddedObjects.Length != 0)
            {
                embeddedObjectsImportTasks.InsertRange(0, origDocImportTask.EmbeddedObjects);
            }
            origDocImportTask.EmbeddedObjects = embeddedObjectsImportTasks.ToArray();
            // The result tells whether any path passed the filter, not whether the task already
            // had embedded objects.
            return relativeFilePathsForEmbeddedObjects.Count > 0;
        }

        /// <summary>
        /// Without embedded objects, only tasks whose FilterName is the images converter remain;
        /// without embedded images, those are removed, so with both options off the list ends
        /// empty. Tasks missing from the result are disposed, found by comparing against the array
        /// saved before filtering.
        /// </summary>
        public static void FilterEmbeddedObjectsAccordingToImportOptions(ImportTask input)
        {
            var emby = input.EmbeddedObjects;
            if (!input.ImportOptions.ImportEmbeddedObjects)
            {
                input.EmbeddedObjects = input.EmbeddedObjects.Where(em => em.FilterName == "RentaZo.DocConverters.Images.ImagesConverter").ToArray();
            }

            if (!input.ImportOptions.ImportEmbeddedImages)
            {
                input.EmbeddedObjects = input.EmbeddedObjects.Where(em => em.FilterName != "RentaZo.DocConverters.Images.ImagesConverter").ToArray();
            }

            foreach (var disposable in emby.Except(input.EmbeddedObjects))
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Walks the extensions in turn, so the result is grouped by extension order, not input
        /// order. Only the path is lowercased, so an extension containing capitals never matches.
        /// Distinct removes a path matched twice, e.g. "a.tar.gz" by ".gz" and ".tar.gz".
        /// </summary>
        private static List<string> filterSupportedEmbeddedObjects(List<string> embeddedFilesRelativePaths, string[] supportedExtensions)
        {
            var filteredRelatvePathList = new List<string>();

            foreach (var supFExt in supportedExtensions)
            {
                var filteredFiledsParts = embeddedFilesRelativePaths.Where(file => file.ToLower().EndsWith(supFExt)).ToArray();

                filteredRelatvePathList.AddRange(filteredFiledsParts);
            }

            filteredRelatvePathList = filteredRelatvePathList.Distinct().ToList();

            return filteredRelatvePathList;
        }

        /// <summary>
        /// Removes in place and returns the same list, so the caller's list from the examiner is
        /// changed too; only the path is lowercased.
        /// </summary>
        private static List<string> filterUnsupportedEmbeddedObjects(List<string> embeddedFilesRelativePaths, string[] unsupportedExtensions)
        {
            foreach (var unsupExt in unsupportedExtensions)
            {
                embeddedFilesRelativePaths.RemoveAll(file => file.ToLower().EndsWith(unsupExt));
            }

            return embeddedFilesRelativePaths;
        }

        /// <summary>
        /// Each task gets a fresh scoped temp folder; the source is found under parentDocTempFolder
        /// by its relative OriginalPath and copied there under its bare file name, after which the
        /// task points at the copy and keeps the folder's guard.
        /// </summary>
        public static void CopyEmbeddedFilesToTheirOwnTempFolder(IEnumerable<ImportTask> embeddedObjectsImportTasks, string parentDocTempFolder, RentaZo.Common.IProgressContext progressContext = null)
        {
            var VSDExtensions = new List<string>()
            {
                ".vsd", ".vst", ".vdx",  ".vss", ".vst",  ".vtx", ".vdw", ".vsx"
            };

            var hasVisioMedia = false;

            foreach (var embeddedImpTask in embeddedObjectsImportTasks)
            {
                // Once a Visio extension is seen the check is skipped; the match is
                // case-sensitive, so ".VSD" is not counted. One warning is logged after the loop,
                // only if a progress context was passed.
                if (hasVisioMedia == false)
                {
                    hasVisioMedia = VSDExtensions.Any(item => embeddedImpTask.ImportOptions.OriginalPath.EndsWith(item));
                }
                var srcFile = Path.Combine(parentDocTempFolder, embeddedImpTask.ImportOptions.OriginalPath);

                var tempEmbeddedObjectFolder = string.Empty;
                var embeddedTempObjFolderGuard = TempPathHelper.GetTempFolderForScope(out tempEmbeddedObjectFolder);
                tempEmbeddedObjectFolder = Path.Combine(tempEmbeddedObjectFolder, Path.GetFileName(embeddedImpTask.ImportOptions.OriginalPath));
                File.Copy(srcFile, tempEmbeddedObjectFolder);
                embeddedImpTask.ImportOptions.ResetOriginalFilePath(tempEmbeddedObjectFolder, Path.GetFileName(tempEmbeddedObjectFolder));
                embeddedImpTask.EmbeddedObjectPathGuard = embeddedTempObjFolderGuard;
            }

            if (progressContext != null && hasVisioMedia)
            {
                progressContext.LogWarning(RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocxConverter.VSDWarning"));
            }
        }

        /// <summary>
        /// Unlike the method above, the copy keeps the relative directory: OriginalPath "sub/a.png"
        /// lands at temp/sub/a.png. Tasks without a CommonStorageFolder are skipped and keep their
        /// path.
        /// </summary>
        public static void CopyEmbeddedObjectsAndKeepRelativePath(IEnumerable<ImportTask> embeddedObjectsImportTasks)
        {
            foreach (var embeddedImpTask in embeddedObjectsImportTasks)
            {
                if (embeddedImpTask.CommonStorageFolder != null)
                {
                    var srcFile = Path.Combine(embeddedImpTask.CommonStorageFolder.Folder, embeddedImpTask.ImportOptions.OriginalPath);

                    var tempEmbeddedObjectFolder = string.Empty;
                    var embeddedTempObjFolderGuard = TempPathHelper.GetTempFolderForScope(out tempEmbeddedObjectFolder);
                    tempEmbeddedObjectFolder = Path.Combine(tempEmbeddedObjectFolder, Path.GetDirectoryName(embeddedImpTask.ImportOptions.OriginalPath));
                    Directory.CreateDirectory(tempEmbeddedObjectFolder);
                    tempEmbeddedObjectFolder = Path.Combine(tempEmbeddedObjectFolder, Path.GetFileName(embeddedImpTask.ImportOptions.OriginalPath));
                    File.Copy(srcFile, tempEmbeddedObjectFolder);
                    embeddedImpTask.ImportOptions.ResetOriginalFilePath(tempEmbeddedObjectFolder, Path.GetFileName(tempEmbeddedObjectFolder));
                    embeddedImpTask.EmbeddedObjectPathGuard = embeddedTempObjFolderGuard;
                }
            }
        }
    }
}
