/*
 * Sets the reference-document import tasks to a recommended import mode before they are processed
 * further. AutoChooseRecommendedAction marks a monolingual task with no import config as a binary
 * LiveDocs import, and clears the binary flag on every other task. It then moves multilingual
 * tasks that failed with MultilingualDisabled from the error state to SkipThis.
 * ImportExaminerAfterConfiguration only passes the tasks on to its base examiner.
 */
using System.Linq;

using RentaZo.DocConverterFramework;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Controls.Job;
using RentaZo.DocConverterConfiguration;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Import;

namespace RentaZo.ReferenceDocuments.GUI.Import
{
    class ImportExaminer : BasicImportExaminer<IGuiContextProgressForm>
    {
        public ImportExaminer(ImportTask[] importTasks) : base(importTasks, null) { }

        public void AutoChooseRecommendedAction()
        {
            // For example, a monolingual task whose ImportConfig is null gets ImportAsBinary =
            // true, while a monolingual task that has a config, or a bilingual task, gets false.
            foreach (var itask in importTasks)
            {
                if (itask.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.Monolingual && itask.ImportOptions.ImportConfig == null)
                {
                    itask.ImportOptions.GetAspect<RentaZo.ReferenceDocuments.Import.LiveDocsImportOptions>().ImportAsBinary = true;
                }
                else
                {
                    itask.ImportOptions.GetAspect<RentaZo.ReferenceDocuments.Import.LiveDocsImportOptions>().ImportAsBinary = false;
                }
            }


            //set import of multilingual task as ignored for next processing step
            var multilingualProblemTasks = importTasks.Where(it => it.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.Multilingual && it.Status == ImportTask.ImportStatus.Error && it.KnownProblem == ImportTask.KnownIssues.MultilingualDisabled);
            // Where is lazy, so the filter is evaluated while this loop runs and each task is
            // changed right after it is yielded.
            foreach (var itask in multilingualProblemTasks)
            {
                // The task stops counting as an error: its status becomes SkipThis, its known
                // problem is cleared to None, and its options' Skip flag is reset to false.
                itask.Status = ImportTask.ImportStatus.SkipThis;
                itask.KnownProblem = ImportTask.KnownIssues.None;
                itask.ImportOptions.Skip = false;
            }
        }
    }

    class ImportExaminerAfterConfiguration : BasicImportExaminerAfterConfigurations<IGuiContextProgressForm>
    {
        public ImportExaminerAfterConfiguration(ImportTask[] importTasks) : base(importTasks)  { }
    }
}
