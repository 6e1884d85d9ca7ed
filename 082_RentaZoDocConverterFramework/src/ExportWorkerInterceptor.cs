/*
 * Runs an export and, when the "DocumentImportExportInterceptionPath" app setting names an
 * existing directory, first saves a zip there. The zip holds the serialized export setup and a
 * copy of the skeleton folder. Export always calls SaveExportPackageIfNeeded before handing the
 * task to ExportWorkerImplementation, so the package shows the setup exactly as it was before
 * export.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using System.Configuration;
using System.IO;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverterFramework
{
    public class ExportWorkerInterceptor
    {
        private readonly ExportTask exportTask;
        private readonly IProgressContext progressListener;
        /// <summary>
        /// Appended to the package file name. It defaults to null, which adds nothing to the
        /// string.
        /// </summary>
        private readonly string guid;

        public ExportWorkerInterceptor(ExportTask exportTask, IProgressContext progressListener, string guid = null)
        {
            this.exportTask = exportTask;
            this.progressListener = progressListener;
            this.guid = guid;
        }

        public void Export()
        {
            SaveExportPackageIfNeeded();
            ExportWorkerImplementation exportWorker = new ExportWorkerImplementation(this.progressListener, this.exportTask);
            exportWorker.Export();
        }


        private void SaveExportPackageIfNeeded()
        {
            string interceptionPath = ConfigurationManager.AppSettings["DocumentImportExportInterceptionPath"];
            // Interception is skipped when the setting is empty or its directory is missing, and
            // the export then runs normally.
            if (string.IsNullOrEmpty(interceptionPath) || !exportTask.FileSystem.Directory.Exists(interceptionPath))
            {
                return;
            }

            string documentExtension = Path.GetExtension(exportTask.DocumentExportInfo.DocumentName);
            string documentFileNameWithoutPath = Path.GetFileName(exportTask.DocumentExportInfo.DocumentName);

            // The file-name stem is cut to at most 50 characters. For example, "report.docx" stays
            // "report", and a 60-character stem keeps only its first 50.
            var truncatedFileName = Path.GetFileNameWithoutExtension(documentFileNameWithoutPath).Length < 50 ? Path.GetFileNameWithoutExtension(documentFileNameWithoutPath) : Path.GetFileNameWithoutExtension(documentFileNameWithoutPath).Substring(0, 50);

            string exportPackageWithGuid = truncatedFileName + guid + documentExtension;
            // For example, stem "report", guid "x1" and ".docx" give
            // "e-reportx1.docxBeforeExport".
            string exportPackageName = "e-" + exportPackageWithGuid + "BeforeExport";

            string targetSetupFile = Path.Combine(interceptionPath, exportPackageName + ".json");

            ExportWorkerImplementationSetupSerializationHelper.SerializeSetup(this.exportTask, targetSetupFile);

            string tempFolder;

            // The temporary folder lives only for this using block, so the zip must be written
            // inside it.
            using (TempPathHelper.GetTempFolderForScope(out tempFolder))
            {
                IOHelper.CopyContentOfFolder(exportTask.SkeletonDir, Path.Combine(tempFolder, "skeleton"));

                exportTask.FileSystem.File.Copy(targetSetupFile, Path.Combine(tempFolder, Path.GetFileName(targetSetupFile)));

                // ChangeExtension replaces ".json" with ".zip", so the archive sits next to the
                // JSON in the interception directory.
                RentaZo.Utils.Zip.ZipIOHelper.CompressDirectory(tempFolder, Path.ChangeExtension(targetSetupFile, "zip"));
            }
            // The standalone JSON is removed once it is inside the zip, so only the archive
            // remains.
            IOHelper.DeleteFileRetry(targetSetupFile);
        }
    }
}
