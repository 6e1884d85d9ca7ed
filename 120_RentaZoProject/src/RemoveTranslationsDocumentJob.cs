/*
 * Removes project documents as a progress job. It gathers the requested documents, plus their
 * children when asked, into one set keyed by document GUID. It optionally runs the
 * document-removed automated actions, removes each document from the project, and then reruns
 * project-wide repetition detection for the target languages that lost translations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>
    /// Job to remove a translation document (calls AutomatedActionManager & ProjectDocument)
    /// </summary>
    internal class RemoveTranslationsDocumentJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        #region Private variables
        private readonly ProjectDocument projectDocument;
        /// <summary>
        /// Documents named by the caller; when deleteChildDocuments is set, their child documents
        /// are removed too.
        /// </summary>
        private readonly ProjectTranslationDocumentInfo[] documentsToRemove;
        private readonly bool runAutomatedActions;
        private readonly bool deleteChildDocuments;
        #endregion

        #region Creation
        public RemoveTranslationsDocumentJob(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] documentsToRemove,
            bool runAutomatedActions, bool deleteChildDocuments)
        {
            this.projectDocument = projectDocument;
            this.documentsToRemove = documentsToRemove;
            this.runAutomatedActions = runAutomatedActions;
            this.deleteChildDocuments = deleteChildDocuments;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.RemoveDocument");
        }
        #endregion

        #region Overrides
        public override void DoJob()
        {
            // The GUID comparer keeps a child that is also listed directly, or shared by two
            // parents, from being removed twice.
            HashSet<ProjectTranslationDocumentInfo> docsToAdd = new HashSet<ProjectTranslationDocumentInfo>(ProjectTranslationDocumentInfo.EqualityComparerByGuid.Value);
            foreach (var doc in documentsToRemove)
            {
                docsToAdd.Add(doc);
                if (deleteChildDocuments)
                {
                    foreach (var childDocInfo in projectDocument.TranslationInfos.GetChildDocuments(doc))
                    {
                        docsToAdd.Add(childDocInfo);
                    }
                }
            }
            // Actions run only when requested, when there is something to remove, and when an
            // action is registered for the removal trigger.
            if (runAutomatedActions && docsToAdd.Count > 0 && projectDocument.AutomatedActionManager.IsAnyActionToRunOfTrigger(AutomatedActionTriggers.DocumentRemoved))
            {
                // Only the GUIDs of non-view documents reach the actions, and the job itself is
                // passed as the progress context.
                List<Guid> documentGuids = (from d in docsToAdd
                                            where !d.IsView
                                            select d.DocumentGuid).ToList();

                // run automated actions before removing translation documents
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("RunAutomatedActionBeforeRemovingTranslationDocuments.ProgressMessage"));
                JobInfo.LogInfo(CommonProgressTexts.Begin);
                projectDocument.AutomatedActionManager.RunActions(AutomatedActionTriggers.DocumentRemoved, documentGuids, this);
                JobInfo.LogInfo(CommonProgressTexts.Finished);
            }

            foreach (ProjectTranslationDocumentInfo doc in docsToAdd)
            {
                projectDocument.RemoveDocument(doc);
            }

            // Computed after removal: the target languages of removed translation documents that
            // the project no longer reports as included in a view; a language can appear more than
            // once.
            string[] langsWithTranslationsToRemove = (from tdi in docsToAdd
                                                      where !tdi.IsView && !projectDocument.IsTranslationDocumentIncludedInView(tdi.DocumentGuid)
                                                      select tdi.TargetLangCode).ToArray();

            // Detection is skipped when only views, or translations still included in views, were
            // removed.
            if (langsWithTranslationsToRemove.Length > 0)
            {
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Import.RepetitionDetection"));
                RepetitionDetectionController.ExecuteProjectWideDetection(projectDocument, langsWithTranslationsToRemove, null);
            }
        }
        #endregion
    }
}
