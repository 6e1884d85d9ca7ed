using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.ImageLocalizationPack;

namespace RentaZo.Project.ImageLocalization
{
    /// <summary>
    /// Imports a localized image package into the editor 
    /// (not for the server).
    /// </summary>
    public class LocalImageLocalizationPackImportJob
        : ImageLocalizationPackImportJob<IGuiContextProgressForm>
    {
        private readonly ProjectDocument projectDoc;

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="exportPath">The export path.</param>
        /// <param name="projectDoc">The project document.</param>
        public LocalImageLocalizationPackImportJob(string exportPath, ProjectDocument projectDoc)
            : base(projectDoc.TranslationInfos.Select(ti => ti.DocumentInfo), exportPath, projectDoc.ProjectDirectory)
        {
            this.projectDoc = projectDoc;
        }

        /// <summary>
        /// Execute import job.
        /// </summary>
        public override void DoJob()
        {
            // Actual import
            base.DoJob();

            // The base job changes the imported documents in memory; they become persistent only
            // through this save.
            foreach (DocumentInfo imageInfo in importedDocuments)
            {
                projectDoc.StorageService.SaveDocumentProperties(imageInfo);
            }
        }
    }
}
