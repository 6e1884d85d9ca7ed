/*
 * Prepares the client side of importing a server project's template documents. It drops files with
 * no usable name, builds one import task per file and runs a first examination as a job embedded
 * in the calling template job. If that examination leaves choices open, an options dialog on the
 * main window lets the user settle them, and the dialog's settings are folded back into each task.
 * A second examination then checks the configured tasks. Finally it refreshes the remote
 * segmentation rules and prepares segmentation for every target language the tasks use; any failed
 * stage makes Prepare return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.Delegates;

using RentaZo.Application;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;

using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;

using RentaZo.CoreStructures;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

using RentaZo.Project.ImportExport;
using RentaZo.Project.TranslationDocImportExport;

using RentaZo.Security;

using RentaZo.Networking.Client;
using RentaZo.Networking.Common;

namespace RentaZo.Project.ServerProject
{
    // The import run on this client, on the current server import controller's client half.
    class ServerTemplateDocumentImportController : ServerImportController.InClient
    {
        public ServerTemplateDocumentImportController(ServerProjectDocument serverProjectDocument, List<string> files)
            : base(serverProjectDocument)
        {
            // The list is copied into an array, so later changes to the caller's list do not reach
            // SourceFiles; a null list throws here.
            SourceFiles = files.ToArray();
        }

        /// <summary>
        /// Returns true only when every stage succeeds, and on success importTasks holds the
        /// checked tasks. A false result may come with a warning on the embedding job or with none.
        /// </summary>
        internal bool Prepare(CreateServerProjectFromTemplateJob embeddingJob, LocalProjectTemplateFilterConfigHelper templateFilterConfigHelper)
        {
            // A path like C:\t\.docx has an empty name without extension, so it is reported in one
            // warning listing all such paths and then removed from SourceFiles.
            if (SourceFiles.Any(sf => Path.GetFileNameWithoutExtension(sf) == ""))
            {
                embeddingJob.JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ServerTemplateDocumentImportController.InvalidFileNames"),
                    string.Join(Environment.NewLine, SourceFiles.Where(sf => Path.GetFileNameWithoutExtension(sf) == string.Empty).ToArray())));
                SourceFiles = SourceFiles.Where(sf => Path.GetFileNameWithoutExtension(sf) != string.Empty).ToArray();
            }

            // This covers both an empty input list and a list where every file was removed above;
            // no warning is logged in this case.
            if (SourceFiles.Length == 0)
                return false;
            // Only the first remaining file decides the base path for the whole import.
            BasePath = getBasePath(SourceFiles[0]);

            // normally we use the project's target languages as examination target languages, but
            // if there's a currently active target language, it gets the priority to be recommended.
            List<string> possibleTargetLangs = new List<string>(projectDocument.TargetLangCodes);
            // For example, with targets de and fr and fr current, fr alone is suggested while both
            // stay possible.
            List<string> targetLangsSuggested = new List<string>();
            if (projectDocument.CurrentTargetLangCode == null)
                targetLangsSuggested.AddRange(projectDocument.TargetLangCodes);
            else
                targetLangsSuggested.Add(projectDocument.CurrentTargetLangCode);

            ImportTask[] initialImportTasks = SourceFiles.Select(sourceFile =>
            {
                var result = new ImportTask(
                    projectDocument.SourceLangCode,
                    new ImportOptions(
                        sourceFile,
                        IOHelper.GetRelativePath(sourceFile, Path.GetDirectoryName(sourceFile) + @"\"),
                        targetLangsSuggested,
                        possibleTargetLangs)
                    {
                        CreatePreview = createPreview,
                        ImportEmbeddedObjects = importEmbeddedObjects,
                        ImportEmbeddedImages = importEmbeddedImages,
                    },
                    new TranslationDocImportOptions(null, targetLangsSuggested));
                // Every initial task carries the same local-import flag.
                result.IsLocalProjectTranslationDocImport = isLocalProjectImport;
                return result;
            }).ToArray();

            // The examiner weighs the new tasks against the documents already in the project,
            // using the matcher for embedded reimport and the template's filter settings.
            LocalProjectImportExaminer ie = new LocalProjectImportExaminer(
                initialImportTasks,
                listDocumentsInProject(),
                projectDocument,
                getDocumentMatchForEmbeddedReimport,
                templateFilterConfigHelper);

            // This blocks until the examiner job ends, running it inside the template job.
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, ie, false, false, false, false, false);

            if (!ie.JobInfo.IsFinishedsuccessfully)
            {
                // A cancelled examination returns false quietly; only a real failure logs a
                // warning.
                if (!ie.JobInfo.IsCancelled)
                    embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("ServerTemplateDocumentImportController.ExaminationError"));
                return false;
            }

            // The recommended action is chosen for each task, limited to updates when
            // RestrictedToUpdate is set.
            ie.AutoChooseRecommendedAction(RestrictedToUpdate);

            if (ie.RequiresConfiguration)
            {
                bool success = true;

                // Control.Invoke runs the dialog on the main window's UI thread and waits for it
                // to finish, so success is settled before the check below.
                RentaZoApp.Instance.MainWindow.Invoke(new SimpleDelegate(delegate
                {
                    using (DocImportOptionsForm optionsForm = new DocImportOptionsForm(projectDocument.ServerURLForServerProject))
                    {
                        optionsForm.RecordVersionHistory = recordVersionHistory;
                        optionsForm.CreatePreview = createPreview;
                        optionsForm.ImportEmbeddedObjects = importEmbeddedObjects;
                        optionsForm.ImportEmbeddedImages = importEmbeddedImages;

                        optionsForm.WaitForRemoteResourcesLoadedAndSetImportTasks(ie.ImportTasks);

                        // Even after a cancel, the dialog's tasks and flags below are still copied
                        // back, but success stays false.
                        if (optionsForm.ShowDialog(RentaZoApp.Instance.MainWindow) != DialogResult.OK)
                        {
                            embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("ServerTemplateDocumentImportController.ImportCancelled"));
                            success = false;
                        }

                        // An empty task list also ends the import, without a warning.
                        if (optionsForm.ImportTasks.Count() == 0)
                            success = false;

                        importTasks = optionsForm.ImportTasks.ToArray();
                        createPreview = optionsForm.CreatePreview;
                        importEmbeddedObjects = optionsForm.ImportEmbeddedObjects;
                        importEmbeddedImages = optionsForm.ImportEmbeddedImages;
                        recordVersionHistory = optionsForm.RecordVersionHistory;

                        foreach (ImportTask importTask in importTasks)
                        {
                            // A document imported as translatable only never gets a preview,
                            // whatever the user chose in the dialog.
                            importTask.ImportOptions.CreatePreview = createPreview &&
                                importTask.GetTranslationDocAspect().ImportAction != TranslationDocImportOptions.ImportActions.STANDALONE_TRANSLATABLE;

                            // Embedded objects are imported only for tasks whose action is Update.
                            // For example, a checked box on a STANDALONE_TRANSLATABLE task still
                            // gives false.
                            importTask.ImportOptions.ImportEmbeddedObjects = importEmbeddedObjects &&
                                importTask.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.Update;

                            importTask.ImportOptions.ImportEmbeddedImages = importEmbeddedImages &&
                                importTask.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.Update;
                        }
                    }
                }));

                if (!success)
                    return false;

            }
            else
                importTasks = ie.ImportTasks;

            // The second examination checks the tasks as configured, and its result replaces
            // importTasks.
            ProjectImportExaminerAfterConfiguration ie2 = new ProjectImportExaminerAfterConfiguration(importTasks);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, ie2, false, false, false, false, false);

            if (!ie2.JobInfo.IsFinishedsuccessfully)
            {
                if (!ie2.JobInfo.IsCancelled)
                    embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("ServerTemplateDocumentImportController.ExaminationErrorAfterConfiguration"));
                return false;
            }

            importTasks = ie2.ImportTasks;

            // Segmentation rule resources on this computer are skipped; the others are refreshed
            // synchronously, so the rules are current before segmentation is prepared.
            var segRules = projectDocument.SegmentationRuleResources.EasyIterator().Where(rr => !Defines.IsMyComputerUrl(rr.Url));
            RemoteResourceUpdater.UpdateResourcesSync(segRules.ToList(), "SegRules", false, false);

            // Target languages are merged across tasks without duplicates. For example, [de] and
            // [de, fr] give de, fr.
            IEnumerable<string> allTargetLangCodes = importTasks.SelectMany(i => i.ImportOptions.TargetLangCodes).Distinct();
            if (!prepareSegmentation(allTargetLangCodes))
            {
                embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("ServerTemplateDocumentImportController.FailedToPrepareSegmentationRules"));
                return false;
            }

            // Reaching this line means both examinations passed and segmentation is ready for
            // every target language in use.
            return true;
        }

        /// <summary>
        /// The base path of a file: its own directory, which matches the relative paths built for
        /// the import options. The current base holds one base path for the import, the first
        /// file's (the template's files come from one folder).
        /// </summary>
        protected string getBasePath(string originalPath)
        {
            return Path.GetDirectoryName(originalPath);
        }
    }
}
