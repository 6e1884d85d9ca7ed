/*
 * Examiner that Prepare runs once import options are settled. All of its behavior comes from the
 * shared base examiner it wraps.
 */
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;


namespace RentaZo.Project.TranslationDocImportExport
{
    internal class ProjectImportExaminerAfterConfiguration : BasicImportExaminerAfterConfigurations<IGuiContextProgressForm>
    {
        public ProjectImportExaminerAfterConfiguration(ImportTask[] importTasks
            ) : base(importTasks)
        {
        }
    }
}
