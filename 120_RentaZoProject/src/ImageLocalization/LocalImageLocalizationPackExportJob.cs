/*
 * Builds image localization packs from the editor. CreateLocalizationPackage collects the distinct
 * target languages, asks the user for a zip file or a folder, confirms overwriting, and then runs
 * the job with a progress form. The private constructor fills the base job's inputs from the
 * project: read-only copies of every document, font substitution, comment export settings from
 * user data, and the source language. After the base export, DoJob marks each exported document
 * OutForLocalization and saves its properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.ImageLocalizationPack;
using RentaZo.Translation;
using Bridarix.Utils;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.ImageLocalization
{
    /// <summary>
    /// Create an image localization pack for the Editor (not for the server).
    /// </summary>
    public class LocalImageLocalizationPackExportJob : ImageLocalizationPackExportJob<IGuiContextProgressForm>
    {
        private readonly ProjectDocument projectDoc;

        private LocalImageLocalizationPackExportJob(List<DocumentInfo> documents, string exportPath, ProjectDocument projectDoc,
            IEnumerable<string> langCodes)
            : base(documents, exportPath, projectDoc.ProjectDirectory, langCodes)
        {
            this.projectDoc = projectDoc;

            // projectName, readOnlyDocuments and the other fields set below are not declared here,
            // so they are inherited from the base export job.
            projectName = projectDoc.Name;

            // Load all documents
            foreach (var document in documents)
            {
                // Each document is opened only for this scope, and only its read-only copy
                // outlives the scope.
                using (var scope = new TranslationDocumentScope(projectDoc.TranslationInfos[document.DocumentGuid], projectDoc, false))
                {
                    readOnlyDocuments.Add(scope.Document.AsReadonlyDocument(true));
                }
            }

            // Font substitution
            fontSubstitutionData = projectDoc.FontSubstitutionData;

            // Comment bahaviour
            commentExportBehaviour = new DocumentExportInfo.CommentExportBehaviourInfo(
                UserApplicationData.Instance.ExportInfoLevelComments,
                UserApplicationData.Instance.ExportWarningLevelComments,
                UserApplicationData.Instance.ExportErrorLevelComments,
                UserApplicationData.Instance.ExportOtherLevelComments);

            // Source language
            sourceLangCode = projectDoc.ProjectInfo.CoreInfo.SourceLangCode;
        }

        /// <summary>
        /// Creates the localization package from the specified images and stores the created package on the disk.
        /// </summary>
        /// <param name="documents">The image documents.</param>
        /// <param name="projectDoc">The project document containing the images.</param>
        /// <param name="parentForm">The parent form (if relevant)</param>
        public static void CreateLocalizationPackage(List<DocumentInfo> documents, ProjectDocument projectDoc, System.Windows.Forms.Form parentForm)
        {
            // Duplicate target languages collapse into one entry. The count picks the dialog: one
            // language gives one zip file, more than one gives a folder with a zip per language,
            // and none leaves exportPath empty with no dialog shown.
            HashSet<string> langCodes = new HashSet<string>();
            documents.ForEach(d => langCodes.Add(d.TargetLangCode));
            string exportPath = "";

            // Show file/folder dialog                   
            if (langCodes.Count() == 1)
            {
                using (SaveFileDialog fileName = new SaveFileDialog())
                {
                    fileName.DefaultExt = ".zip";
                    fileName.Filter = @"*.zip|*.zip";
                    fileName.FileName = projectDoc.Name + ".zip";
                    // Cancelling either dialog returns before any job is created.
                    if (fileName.ShowDialog(parentForm) != DialogResult.OK)
                        return;

                    exportPath = fileName.FileName;
                }
            }
            else if (langCodes.Count() > 1)
            {
                 using (OpenFolderDialog fileName = new OpenFolderDialog())
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.FolderBrowser.Message");
                    if (fileName.ShowDialog(parentForm, message) != DialogResult.OK)
                        return;

                    exportPath = fileName.SelectedPath;
                }
            }

            // Ask owerwrite
            if (langCodes.Count() > 1 && langCodes.Any(l => File.Exists(Path.Combine(exportPath, string.Format("{0}_{1}{2}", projectDoc.Name, l, ".zip")))))
            {                    
                // Only the folder case is checked here, using per-language names; a project named
                // Demo with de and fr targets checks Demo_de.zip and Demo_fr.zip, and answering No
                // aborts. In the single-file case the SaveFileDialog itself asks before
                // overwriting, because it prompts by default.
                string message = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.FileExists.Message");
                string caption = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.FileExists.Caption");
                if (MessageBox.Show(parentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
            }

            // Launch job
            LocalImageLocalizationPackExportJob job = new LocalImageLocalizationPackExportJob(documents, exportPath, projectDoc, langCodes);
            // The job runs under a progress form owned by parentForm.
            ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, false);
        }

        /// <summary>
        /// Executes the actual image export job.
        /// </summary>
        public override void DoJob()
        {
            // exportedDocuments is read only after the base export has run, so only documents it
            // reports as exported get the new status.
            base.DoJob();

            // set state of the exported documents
            foreach (DocumentInfo imageInfo in exportedDocuments)
            {
                imageInfo.ImageInfo.Status = ImageDocumentStatus.OutForLocalization;
                // Each status change is saved right away through the project's storage service.
                projectDoc.StorageService.SaveDocumentProperties(imageInfo);
            }
        }

    }
}
