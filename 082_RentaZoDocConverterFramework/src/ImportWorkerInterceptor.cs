/*
 * Runs an import through ImportWorkerImplementation and, when an interception folder is configured
 * and exists, saves a replay package before and after the run. Both packages share one short id so
 * they pair up. Each package is the JSON setup zipped together with, for the input package only,
 * the original source files.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Utils.Zip;
using System.Configuration;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Does the document import work
    /// </summary>
    public class ImportWorkerInterceptor
    {
        /// <summary>
        /// Segmentation matchers to do segmentation.
        /// </summary>
        private Dictionary<string, ISegmentMatcher> segmentMatchers;
        /// <summary>
        /// importtask to run import on.
        /// </summary>
        private ImportTask[] importTasks;

        /// <summary>
        /// Constructs the ImportWorkerInterceptor
        /// </summary>
        /// <param name="segmentMatchers">Dictionary of segment  matches.</param>
        /// <param name="importTasks">List of import tasks.</param>
        public ImportWorkerInterceptor(Dictionary<string, ISegmentMatcher> segmentMatchers,
            params ImportTask[] importTasks)
        {
            this.segmentMatchers = segmentMatchers;
            this.importTasks = importTasks;
        }

        /// <summary>
        /// Does the import
        /// </summary>
        public void DoImport(IProgressContext progressListener, bool autoPopulateTarget = true)
        {
            // The same setup object goes to the implementation and to both saves, so the result
            // package shows task state after DoImport.
            var setup = new ImportWorkerImplementationSetup(segmentMatchers, new List<ImportTask>(importTasks), autoPopulateTarget);
            // Five characters of a new GUID, shared by the input and result packages.
            var guid = System.Guid.NewGuid().ToString().Substring(0, 5);
            SaveImportPackageIfNeeded(setup, false, guid);
            var impl = new ImportWorkerImplementation(progressListener, setup);
            impl.DoImport();
            SaveImportPackageIfNeeded(setup, true, guid);
        }

        private static void SaveImportPackageIfNeeded(ImportWorkerImplementationSetup importWorkerSetup, bool isResult, string guid)
        {
            // Reads the first task, so at least one task is needed.
            var currentFileSystem = importWorkerSetup.ImportTasks[0].FileSystem;

            // A missing or empty setting, or a folder that does not exist, makes this a no-op.
            var interceptionFolderPath = ConfigurationManager.AppSettings["DocumentImportExportInterceptionPath"];
            if (string.IsNullOrEmpty(interceptionFolderPath) || !currentFileSystem.Directory.Exists(interceptionFolderPath))
            {
                return;
            }

            var documentName = importWorkerSetup.ImportTasks[0].ImportOptions.DocumentName;
            // The base name is cut to 50 characters. For "report.docx" and id "a1b2c" the result
            // file is "i-report.docx-a1b2c_ImportResult.json", later zipped as
            // "i-report.docx-a1b2c_ImportResult.zip".
            var fileName = Path.GetFileNameWithoutExtension(documentName).Length < 50
                ? Path.GetFileNameWithoutExtension(documentName)
                : Path.GetFileNameWithoutExtension(documentName).Substring(0, 50);
            var fileNameWithGuid = "i-" + fileName + Path.GetExtension(documentName) + "-" + guid + (isResult ? "_ImportResult" : "");

            var path = Path.Combine(interceptionFolderPath, fileNameWithGuid + ".json");
            ImportWorkerImplementationSetupSerializationHelper.SerializeSetup(importWorkerSetup, path);

            var filesToBeZipped = new List<string> { path };

            if (!isResult)
            {
                // Only the input package carries the original source files, so the import can be
                // replayed from it.
                filesToBeZipped.AddRange(importWorkerSetup.ImportTasks.Select(it => it.ImportOptions.OriginalPath));
            }

            ZipIOHelper.CompressFiles(filesToBeZipped.ToArray(), Path.ChangeExtension(path, "zip"));
            // The JSON file is deleted once it is inside the zip.
            IOHelper.DeleteFileRetry(path);
        }
    }
}
