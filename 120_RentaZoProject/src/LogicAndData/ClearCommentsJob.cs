/*
 * Deletes comments of chosen categories across a chosen scope of a project's documents, with a
 * progress form. ExecuteClearComments shows the dialog and starts the job only when the user
 * confirms and picks at least one category. DoJob then runs removeComments, updateUI and the
 * summary log, in that order. The count of deleted comments and the set of changed document guids
 * are filled by removeComments. updateUI and the summary read them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.Project.Dialogs;
using RentaZo.Translation;
using RentaZo.Controls;
using RentaZo.Controls.Job;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// Clear comments
    /// </summary>
    public class ClearCommentsJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private readonly ProjectDocument document;
        private readonly List<CommentCategory> categoriesToClear;
        private readonly Scope scope;
        private int deletedCommentsCount;

        /// <summary>
        /// Guids of documents where at least one comment was removed. updateUI reads it to decide
        /// which open views need refreshing.
        /// </summary>
        private readonly HashSet<Guid> changedDocuments = new HashSet<Guid>();

        /// <summary>
        /// Instantiate.
        /// </summary>
        /// <param name="document">Project</param>
        /// <param name="categoriesToClear">Categories to clear</param>
        /// <param name="scope">The range of processing</param>
        public ClearCommentsJob(ProjectDocument document, List<CommentCategory> categoriesToClear, Scope scope)
        {
            this.document = document;
            this.categoriesToClear = categoriesToClear;
            this.scope = scope;

            this.changedDocuments = new HashSet<Guid>();
        }

        /// <summary>
        /// Execute the job.
        /// </summary>
        /// <param name="document">A project document</param>
        /// <param name="parentForm">The form that is opening this dialog</param>
        public static void ExecuteClearComments(ProjectDocument document, Form parentForm)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document cannot be null");
            }
            if (parentForm == null)
            {
                throw new ArgumentNullException("parentForm cannot be null");
            }

            using (ClearCommentsForm clearCommentsForm = new ClearCommentsForm())
            {
                if (clearCommentsForm.ShowDialog(parentForm) == DialogResult.Cancel)
                {
                    return;
                }

                List<CommentCategory> categoriesToClear = clearCommentsForm.GetCategoriesToClear();

                // A dialog that returns no categories ends quietly, with no job and no progress
                // form.
                if (categoriesToClear == null || !categoriesToClear.Any())
                {
                    return;
                }

                ClearCommentsJob job = new ClearCommentsJob(document, categoriesToClear, clearCommentsForm.Scope);
                job.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ClearCommentsJob.Description");
                ClientJobExecuter.ExecuteWithProgressForm(job, parentForm);
            }
        }

        public override void DoJob()
        {
            if (categoriesToClear == null || !categoriesToClear.Any())
            {
                return;
            }

            // removeComments must run first, because updateUI and the summary read the set and
            // counter it fills.
            removeComments();
            updateUI();

            string summary = string.Format(RentaZoResourceManager.Instance.GetString("Project.ClearCommentsJob.Summary"), deletedCommentsCount);

            JobInfo.LogInfo(string.Empty);
            JobInfo.LogInfo(summary);
        }

        private void removeComments()
        {
            // The two callbacks reset per-document row progress and advance the document count as
            // the scope manager opens and closes each document.
            var options = new ScopeManagerOptions(
                documentProcessStarted,
                documentBeforeClosed,
                document,
                null,
                false,
                true);

            using (ScopeManager scopeMgr = new ScopeManager(scope, options))
            {
                // Global progress counts documents. Per-document progress counts rows and is reset
                // for each document in documentProcessStarted.
                JobInfo.MaxGlobalProgress = scopeMgr.NumberOfDocuments;

                foreach (var scopeItem in scopeMgr)
                {
                    JobInfo.CurrentProgress++;

                    if (JobInfo.IsCancelled)
                    {
                        // Returning here ends only removeComments; DoJob still runs.
                        return;
                    }

                    if (scopeItem.Decoration.Comments.Any())
                    {
                        DocumentAccessor sda = scopeItem.TranslationDocument.Accessor;
 
                        var toDeleteComments = new List<Guid>();

                        foreach (var comment in scopeItem.Decoration.Comments)
                        {
                            // Cancelling inside a row stops collecting, but the comments already
                            // collected in that row are still deleted; earlier rows stay deleted,
                            // and updateUI and the summary still run.
                            if (JobInfo.IsCancelled)
                            {
                                break;
                            }

                            // A comment matches when it is not already deleted and its stored byte
                            // category equals the byte value of one of the chosen categories.
                            if (!comment.IsDeleted && categoriesToClear.Any(c => (byte)c == comment.Category))
                            {
                                // Users may delete their own comments. Anyone else's need the
                                // discussion context's permission; others are left in place and
                                // not counted.
                                if (document.GetUserNamePovider().UserName == comment.CreatorUser ||
                                    document.ProjectDiscussionContext.UserCanDeleteAnyComment())
                                {
                                    // The counter grows as IDs are collected, so the summary
                                    // counts comments handed to DeleteComments.
                                    deletedCommentsCount++;

                                    toDeleteComments.Add(comment.CommentID);
                                    changedDocuments.Add(sda.DocumentGuid);
                                }
                            }
                        }

                        // DeleteComments runs once per row that has comments, even when none of
                        // them matched and the list is empty.
                        sda.DeleteComments(scopeItem.RowIndex, toDeleteComments);
                    }
                }
            }
        }

        private void updateUI()
        {
            // The views are refreshed on the main form's thread, not the job's thread, because
            // they are Windows Forms controls.
            UIThreadInvokeService.InvokeActionInAppMainFormThread(() =>
            {
                foreach (var info in document.TranslationInfos)
                {
                    // Only documents that had deletions and are open with a control get
                    // UpdateView; closed documents have nothing to redraw.
                    if (changedDocuments.Contains(info.DocumentGuid) &&
                        info.Document != null &&
                        info.Document.DocumentControl != null)
                    {
                        info.Document.DocumentControl.UpdateView();
                    }
                }
            });
        }

        private void documentProcessStarted(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
        {
            JobInfo.CurrentProgress = 0;
            // The per-document maximum is that document's segment count, so the bar restarts for
            // each document.
            JobInfo.MaxProgress = segmCount;
            JobInfo.LogInfo(doc.DisplayName);
        }

        private void documentBeforeClosed(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
        {
            JobInfo.CurrentGlobalProgress++;
        }
    }
}
