/*
 * Builds one import task per file, with the user picking files when none are passed in. It then
 * runs an examination job under a progress form and applies the examiner's recommended action. It
 * returns null when no files are picked or the job does not complete, and otherwise returns the
 * examiner's task array.
 */
using System.IO;
using System.Windows.Forms;


using RentaZo.Common.Utils;

using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Import;
using RentaZo.Termbase.Common;

using Bridarix.Utils;

using RentaZo.Controls.WPF.Common;
using RentaZo.ReferenceDocuments.GUI.Import.CorpusImportReferenceFileDialog;
using System.Linq;

namespace RentaZo.ReferenceDocuments.GUI.Import
{
    internal class LiveDocsImportControllerHelper
    {
        public static ImportTask[] ImportFiles(
            Form ownerForm,
            bool createPreview,
            string[] sourceFiles = null,
            string basePath = null)
        {
            // When files come from the picker, basePath is replaced by the first file's folder,
            // and each task's relative path is computed against it. Caller-supplied files keep the
            // caller's basePath.
            if (sourceFiles == null || sourceFiles.Length == 0)
            {
                sourceFiles = GetImportableFileNames.ShowOpenFileDialogAndGetFileNames(ownerForm, true);

                if (sourceFiles == null || sourceFiles.Length == 0)
                {
                    return null;
                }

                basePath = Path.GetDirectoryName(sourceFiles[0]);
            }

            if (sourceFiles == null || sourceFiles.Length == 0)
            {
                return null;
            }

            // Each task starts with no source language and no target languages; the same null
            // target array is passed for both target-language parameters.
            string srcLang = null;
            string[] trgLangs = null;

            var importTasks = sourceFiles
                .Select(sourceFile => new ImportTask(srcLang,
                    new ImportOptions(sourceFile,
                                      Bridarix.Utils.IOHelper.GetRelativePath(sourceFile, basePath),
                        trgLangs,
                        trgLangs, null)
                    {
                        CreatePreview = createPreview
                    },
                    new RentaZo.ReferenceDocuments.Import.LiveDocsImportOptions()))
                .ToArray();

            ImportExaminer examiner = new ImportExaminer(importTasks);

            // Blocks until the progress form closes; a false result returns null before any
            // recommended action is chosen.
            if (!ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(
                    examiner, ownerForm))
                return null;

            examiner.AutoChooseRecommendedAction();

            return examiner.ImportTasks;
        }
    }
}
