/*
 * Creates the remote LT project for a local project document on a background task and then handles
 * the outcome. CreateLTProjectAsync runs createLTProject under the cancellation token, and
 * projectCreated runs as its continuation. On success the result goes to the callback, or, when
 * there is no callback, is stored in the document's project info and auto-saved. When there is a
 * callback, a duplicate-name fault shows a rename dialog and restarts the whole chain, replacing
 * the projectName and projectDirectory fields that createLTProject reads. Every other fault is
 * reported and the callback receives null; cancellation ends everything silently.
 */
namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    #region Imports and Using Directives

    using System;
    using System.IO;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Bridarix.Utils;
    using Bridarix.Utils.Application;
    using RentaZo.Common;
    using RentaZo.Common.LanguageTerminal.Proxies;
    using AuthenticatedRentazoProjectService = RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
    using RentaZo.Project.Dialogs.LanguageTerminal;
    using RentaZo.TranslationEnvironment;

    #endregion Imports and Using Directives

    public class LTProjectCreateHandler
    {
        private ProjectDocument pdoc;
        /// <summary>
        /// Copied from the document at construction and overwritten after a rename, so a retry
        /// sends the new name while the document itself keeps its own values.
        /// </summary>
        private string projectName;
        private string projectDirectory;
        private Action<LTConnectedProjectInfo> projectCreatedCallback;
        /// <summary>
        /// Passed to StartNew and checked again inside createLTProject before and after the service
        /// call; a task cancelled at either point makes projectCreated return without calling back.
        /// </summary>
        private CancellationToken ltCommCancellationToken;
        private Form parentForm;

        public LTProjectCreateHandler(ProjectDocument pdoc, Action<LTConnectedProjectInfo> callback, CancellationToken ct, Form parent)
        {
            this.pdoc = pdoc;
            projectName = pdoc.ProjectName;
            projectDirectory = pdoc.ProjectDirectory;
            projectCreatedCallback = callback;
            ltCommCancellationToken = ct;
            parentForm = parent;
        }

        public void CreateLTProjectAsync()
        {
            // If the token is already cancelled, the task never runs and goes straight to the
            // cancelled state, which the continuation still receives.
            var task = Task<LTConnectedProjectInfo>.Factory.StartNew(createLTProject, ltCommCancellationToken);
            // The continuation runs on the caller's synchronization context when there is one,
            // since it shows dialogs.
            task.ContinueWith(projectCreated, SynchronizationContext.Current != null
                ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);
        }

        private void projectCreated(Task<LTConnectedProjectInfo> task)
        {
            // On cancellation the callback is not invoked at all, so the caller gets neither a
            // result nor null.
            if (task.IsCanceled) return;

            if (!task.IsFaulted)
            {
                if (projectCreatedCallback != null)
                {
                    // The result can be null when the service returned nothing, and the callback
                    // then receives that null.
                    projectCreatedCallback(task.Result);
                }
                else
                {
                    // Without a callback the result, null included, overwrites the stored link and
                    // is persisted at once.
                    pdoc.ProjectInfo.LTConnectedProjectInfo = task.Result;
                    pdoc.AutoSave();
                }
            }
            else
            {
                // A duplicate-name fault and invalid credentials are handled apart; any other
                // fault is reported and the callback receives null.
                if (task.Exception.InnerException as FaultException<AuthenticatedRentazoProjectService.DuplicateProjectNameException>
                    != null)
                {
                    if (projectCreatedCallback != null)
                    {
                        using (var form = new LTProjectNameForm(projectName, projectDirectory, false))
                        {
                            if (form.ShowDialog(parentForm) == DialogResult.OK)
                            {
                                // The new directory is a sibling of the old one, for example
                                // "C:\Projects\Old" renamed to "New" becomes "C:\Projects\New".
                                string projectsDirectory = Directory.GetParent(projectDirectory).FullName;
                                projectDirectory = Path.Combine(projectsDirectory, form.ProjectName);
                                projectName = form.ProjectName;
                                // Starts a fresh task and continuation with the same token and
                                // callback, so the callback is eventually invoked by the retry's
                                // outcome instead of this one.
                                this.CreateLTProjectAsync();
                            }
                            else
                            {
                                projectCreatedCallback(null);
                            }
                        } 
                    }
                    else
                    {
                        MessageBox.Show(
                            String.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.DuplicatedProjectName"), projectName),
                            RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectNameExists.Caption"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Without a callback the user is only warned and the document's stored
                        // link is left unchanged.
                        return;
                    }
                }
                else if (task.Exception.InnerException as RentaZo.Common.LanguageTerminal.Cas.InvalidCredentialCasException != null)
                {                  
                    ExceptionHandler.Instance.ProcessException(task.Exception.InnerException, true);

                    // do not continue as project could not be created in LT
                    if (projectCreatedCallback != null)
                    {
                        projectCreatedCallback(null);
                    }
                }
                else
                {
                    ExceptionHandler.Instance.ProcessException(task.Exception.InnerException, true);

                    if (projectCreatedCallback != null)
                    {
                        projectCreatedCallback(null);
                    }
                }
            }
        }              

        /// <summary>
        /// Runs on the worker thread and reads the name and directory fields, which a rename may
        /// have replaced; the service client is disposed on every path by the using block.
        /// </summary>
        private LTConnectedProjectInfo createLTProject()
        {
            using (var client =
                new AuthenticatedRentazoProjectService.AuthenticatedRentazoProjectServiceClient(RentaZo.Common.LanguageTerminal.CasSessionType.Application))
            {
                // Null or empty document values are sent as an empty string, for example a null
                // ClientID becomes "".
                var client_ = String.IsNullOrEmpty(pdoc.ClientID) ? "" : pdoc.ClientID;
                var subject = String.IsNullOrEmpty(pdoc.Subject) ? "" : pdoc.Subject;
                var description = String.IsNullOrEmpty(pdoc.Description) ? "" : pdoc.Description;

                ltCommCancellationToken.ThrowIfCancellationRequested();

                var res = client.createProject(new AuthenticatedRentazoProjectService.projectCreateInfo()
                {
                    client = client_,
                    subject = subject,
                    projectName = projectName,
                    description = description,
                    srcLang = pdoc.SourceLangCode,
                    targetLanguages = pdoc.TargetLangCodes.ToArray(),
                    deadline = pdoc.Deadline ?? new DateTime(),
                    deadlineSpecified = pdoc.Deadline != null
                });

                ltCommCancellationToken.ThrowIfCancellationRequested();

                if (res != null)
                {
                    // The returned guid string is parsed by the Guid constructor; a malformed
                    // value throws here, faults the task and ends in the generic error branch.
                    var projInfo = new LTConnectedProjectInfo()
                    {
                        ProjectId = new Guid(res.guid),
                        ProjectName = res.projectName,
                        Origin = LTConnectedProjectOrigin.RentaZo,
                        Status = LTConnectedProjectInfo.GetStatusFromLT(res.status),
                        LastSyncSucceeded = true,
                        LastSyncTime = DateTime.UtcNow
                    };
                    return projInfo;
                }
                // A null response yields a null result without a fault.
                return null;
            }
        }
    }
}
