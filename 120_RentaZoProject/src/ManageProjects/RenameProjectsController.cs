using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Project.Dialogs;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Controls.Async;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Project.ProjectList;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project.ManageProjects
{
    /// <summary>
    /// Renaming local and remote projects.
    /// </summary>
    internal class RenameProjectsController
    {
        #region Public

        /// <summary>
        /// Renames a local project.
        /// </summary>
        /// <param name="parentForm">Parent form.</param>
        /// <param name="projectAdminInfoBlock">The information of the project that will be renamed.</param>
        /// <param name="newName">The new name of the project. If null (default) a rename window will be shown for the user to select a new name.</param>
        public static bool RenameLocalProject(Form parentForm, ProjectAdminInfoBlock projectAdminInfoBlock, string newName = null)
        {
            // An open project is refused before any dialog appears, so the user is never asked for
            // a name that cannot be applied.
            if (checkIfProjectIsOpened(projectAdminInfoBlock.CoreInfo.ID))
            {
                var caption = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.Rename.Failed.Caption");
                var text = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.Rename.ProjectIsOpened.Text");
                MessageBox.Show(parentForm, string.Format(text, projectAdminInfoBlock.CoreInfo.Name), caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A null name means the caller wants the user to pick one; cancelling the dialog
            // returns false without any message.
            if (newName == null)
            {
                using (var renameProjectDialog = new RenameProjectDialog())
                {
                    renameProjectDialog.ProjectName = projectAdminInfoBlock.CoreInfo.Name;
                    renameProjectDialog.IsLocal = true;
                    DialogResult groupResult = renameProjectDialog.ShowDialog();
                    if (groupResult == DialogResult.OK)
                        newName = renameProjectDialog.ProjectName;
                    else
                        return false;
                }
            }

            // Keeping the same name is not an error, but it returns false so callers do not treat
            // it as a completed rename.
            if (newName == projectAdminInfoBlock.CoreInfo.Name)
                return false;

            // The name is validated after the dialog, so names passed in by callers go through the
            // same check as typed ones.
            if (TextTools.HasInvalidCharsOrReservedNames(newName))
            {
                MessageBox.Show(
                    parentForm, RentaZoResourceManager.Instance.GetString("Project.InvalidName"),
                    RentaZoResourceManager.Instance.GetString("Project.InvalidName.Caption"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            return renameLocalProject(projectAdminInfoBlock, newName, parentForm);
        }


        /// <summary>
        /// Renames a remote project.
        /// </summary>
        /// <param name="parentForm">Parent form.</param>
        /// <param name="projectInfo">The information of the project that will be renamed.</param>
        /// <param name="newName">The new name of the project. If null (default) a rename window will be shown for the user to select a new name.</param>
        public static bool RenameRemoteProject(Form parentForm, ProjectAdminInfoBlock projectInfo, string newName = null)
        {
            if (newName == null)
            {
                using (var renameProjectDialog = new RenameProjectDialog())
                {
                    renameProjectDialog.ProjectName = projectInfo.CoreInfo.Name;
                    renameProjectDialog.IsLocal = false;
                    renameProjectDialog.ServerUrl = projectInfo.CoreInfo.ServerURL;

                    DialogResult groupResult = renameProjectDialog.ShowDialog();
                    if (groupResult == DialogResult.OK)
                        newName = renameProjectDialog.ProjectName;
                    else
                        return false;
                }
            }

            // Unlike the local path, validation runs before the unchanged-name check and there is
            // no open-project check.
            if (TextTools.HasInvalidCharsOrReservedNames(newName))
            {
                MessageBox.Show(
                    parentForm, RentaZoResourceManager.Instance.GetString("Project.InvalidName"),
                    RentaZoResourceManager.Instance.GetString("Project.InvalidName.Caption"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            if (newName == projectInfo.CoreInfo.Name)
                return false;

            // Captured by the closure below, because exceptions raised inside the progress form
            // never reach this thread.
            string exceptionMessage = null;
            // Saved before the rename, because renameRemoteProject overwrites CoreInfo.Name on
            // success.
            string oldName = projectInfo.CoreInfo.Name;
            AsyncHelper.ExecuteAsyncWithDelayedProgressForm(
                () =>
                {
                    try
                    {
                        renameRemoteProject(parentForm, projectInfo, newName);
                    }
                    catch (ApplicationException e)
                    {
                        // ApplicationException messages are shown to the user below; any other
                        // exception also goes to the global handler, and the method returns false.
                        exceptionMessage = e.Message;
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.Instance.ProcessException(e);
                        exceptionMessage = e.Message;
                    }
                },
                parentForm, null
            );

            // The recent-projects list is updated only after the server rename succeeds, so a
            // server failure leaves the list unchanged.
            if (string.IsNullOrEmpty(exceptionMessage))
            {
                try
                {
                    // A failure here is reported as a rename failure even though the server
                    // already holds the new name.
                    RecentProjectManager.Instance.RenameRecentProject(projectInfo, newName, oldName);
                }
                catch (Exception e)
                {
                    exceptionMessage = e.Message;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                // CoreInfo.Name already holds the new name at this point if the server step
                // succeeded, so the message shows that name.
                var text = string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.Rename.Failed.Text"),
                    projectInfo.CoreInfo.Name)
                    + "\r\n" + exceptionMessage;

                MessageBox.Show(parentForm,
                    text,
                    RentaZoResourceManager.Instance.GetString("Project.Rename.Failed.Caption"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }
            return true;
        }

        #endregion

        #region Non public

        /// <summary>
        /// Only the project in the current document counts as opened; other open windows are not
        /// checked.
        /// </summary>
        private static bool checkIfProjectIsOpened(Guid projectId)
        {
            if (ClientApplication.Instance.CurrentProjectDocument != null)
            {
                var currentProject = ClientApplication.Instance.CurrentProjectDocument;
                if (projectId.Equals(currentProject.ProjectInfo.CoreInfo.ID))
                    return true;
            }
            return false;
        }

        private static bool renameLocalProject(ProjectAdminInfoBlock projectAdminInfoBlock, string newName, Form parentForm)
        {
            // The operation is executed with a delayed progress form. Exceptions will not be thrown on the caller's thread, and also a boolean flag that the operation was cancelled will not be returned either from the method above.
            // It is also not known whether the exception was thrown because the operation was cancelled or because some other exception has occurred.
            // To solve this, the exceptions are stored inside closures, then processed below, outside the method call.
            // (A background worker may be better suited at this point, but I didn't want to rewrite the progress form and take the risk of introducing regression bugs in other places which use it.
            // Since it involves a lot of potentially unrelated functions in the inner workings of the framework code.)

            ProjectRenameException projectRenameException = null;
            AsyncHelper.ExecuteAsyncWithDelayedProgressForm(
                delegate
                {
                    try
                    {
                        RenameLocalProjectsController renameController = new RenameLocalProjectsController(projectAdminInfoBlock, newName);
                        renameController.Rename();
                    }
                    catch (ProjectRenameException e)
                    {
                        projectRenameException = e;
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.Instance.ProcessException(e);
                    }
                }, parentForm, null
            );

            // Fatal and non-fatal rename exceptions both return false and differ only in the
            // caption and icon shown.
            if (projectRenameException != null)
            {
                // If the exception has occurred, inform the user about it.
                if (projectRenameException.IsFatal)
                {
                    MessageBox.Show(parentForm,
                        projectRenameException.Message,
                        RentaZoResourceManager.Instance.GetString("Project.Rename.Failed.Caption"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return false;
                }
                else
                {
                    MessageBox.Show(parentForm,
                        projectRenameException.Message,
                        RentaZoResourceManager.Instance.GetString("Project.Rename.Warning.Caption"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return false;
                }
            }
            return true;
        }


        private static void renameRemoteProject(Form parentForm, ProjectAdminInfoBlock projectInfo, string newName)
        {
            IServerProjectManager serverProjectProxy = RemotingObjectFactory.GetServerProjectManager(projectInfo.CoreInfo.ServerURL);
            ServerProjectInfo oldServerProjectInfo = serverProjectProxy.GetServerProjectInfo(projectInfo.RemoteProjectInfo.Guid);

            // Guid, creation time and state are copied unchanged, so the server sees this as a
            // modification of the same project rather than a new one.
            ServerProjectInfo newServerProjectInfo = oldServerProjectInfo.CloneWithGuidAndNameAndCreationTimeAndProjectState(
                oldServerProjectInfo.Guid,
                newName,
                oldServerProjectInfo.CreationTime,
                oldServerProjectInfo.ProjectState);

            // Marks the copy as changed so the modification job sends it.
            newServerProjectInfo.SetUpdated();

            var serverProjectModificationJob = new ServerProjectModificationJob(parentForm, newServerProjectInfo, projectInfo.CoreInfo.ServerURL, ProjectCreationType.ExistingProject);
            // No progress form is used here because the caller already shows one around this call.
            serverProjectModificationJob.ExecuteNoProgressForm();

            // The local info is updated only after the job returns without throwing.
            projectInfo.CoreInfo.Name = newName;

            // search for opened main form for this project
            var openedProjectForm = (ManageOnlineProjectForm)ParentFormManager.GetOpenedForm(projectInfo.RemoteProjectInfo.Guid)?.AsForm();
            if (openedProjectForm == null)
                return;

            // Called through AsyncInvoke because this method runs on the progress form's worker
            // thread and the form's controls belong to the UI thread.
            InvokeHelper.AsyncInvoke(openedProjectForm, () => openedProjectForm.RefreshProjectDiaplayedName(newName));
        }

        #endregion
    }
}
