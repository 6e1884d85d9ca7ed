using RentaZo.Controls.Job;
using RentaZo.Project.ProjectOperations;
using RentaZo.Project.ProjectOperations.AGT;

namespace RentaZo.Project.LogicAndData.AGT
{
    /// <summary>
    /// Desktop implementation of the automated translation job.
    /// </summary>
    public class DesktopAGTJob : AGTJobBase<IGuiContextOwnerForm>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DesktopAGTJob"/> class.
        /// </summary>
        public DesktopAGTJob(
            AGTJobContext aGTJobContext,
            IScopeManagerFactory scopeManagerFactory,
            IAGTDocumentProcessorFactory documentProcessorFactory,
            IAGTDocumentTranslationSetterFactory documentTranslationSetterFactory)
            : base(
                aGTJobContext,
                scopeManagerFactory,
                documentProcessorFactory,
                documentTranslationSetterFactory)
        {
        }

        /// <summary>
        /// Runs the job.
        /// </summary>
        public override void DoJob()
        {
            // Blocks the calling thread until every document has been processed, so the job's
            // synchronous contract ends only after the asynchronous work completes or throws.
            ProcessDocumentsAsync().GetAwaiter().GetResult();
        }
    }
}
