/*
 * Static helpers that push local project data to the LT project service. createLTProject creates a
 * remote project synchronously and, on a duplicate name, can ask for a new name and call itself
 * again; it handles its own failures and returns null for them. CreateLTProjectAsync hands the
 * work to LTProjectCreateHandler instead. The set-client, set-subject and set-deadline helpers
 * each make their service calls away from the calling thread and report any failure with a log
 * warning and a mailbox message instead of throwing. SyncWithLT and UpdateLTProject skip documents
 * with no linked LT project and otherwise delegate to LTProjectUpdateHandler.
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
    using RentaZo.Common.LanguageTerminal;
    using RentaZo.Common.LanguageTerminal.Proxies;
    using AuthenticatedRentazoProjectService = RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
    using RentaZo.Controls.MailBox;
    using RentaZo.Project.Dialogs.LanguageTerminal;
    using RentaZo.TranslationEnvironment;

    #endregion Imports and Using Directives

    // helper static functions to make a project created in rentaZo visible in Language Terminal
    public class LanguageTerminalProjectManager
    {
        /// <summary>
        /// Returns null when the rename dialog is cancelled, when a duplicate name is met with
        /// handleDuplName false, on invalid credentials and on any other exception. Each recursive
        /// attempt opens its own client. The directory is used only to build the directory passed
        /// to each retry.
        /// </summary>
        public static LTConnectedProjectInfo createLTProject(
            string client, string subject, string projectName, string projectDirectory, string description, string srcLang,
            string targetLang, bool handleDuplName, DateTime? deadline)
        {

            using (var proxy_client = new AuthenticatedRentazoProjectService.AuthenticatedRentazoProjectServiceClient(RentaZo.Common.LanguageTerminal.CasSessionType.Application))
            {
                try
                {
                    // Null or empty texts are sent as "", so the request never carries null for
                    // these three fields.
                    var client_ = String.IsNullOrEmpty(client) ? "" : client;
                    var subject_ = String.IsNullOrEmpty(subject) ? "" : subject;
                    var description_ = String.IsNullOrEmpty(description) ? "" : description;

                    var res = proxy_client.createProject(new AuthenticatedRentazoProjectService.projectCreateInfo()
                    {
                        client = client_,
                        subject = subject_,
                        projectName = projectName,
                        description = description_,
                        srcLang = srcLang,
                        targetLang = targetLang,
                        deadline = deadline ?? new DateTime(),
                        deadlineSpecified = deadline != null
                    });

                
                    // A null response or a malformed guid throws here and is caught by the general
                    // handler below, so the caller sees the communication error message and a null
                    // result.
                    var projInfo = new LTConnectedProjectInfo()
                    {
                        ProjectId = new Guid(res.guid),
                        ProjectName = res.projectName,
                        Status = LTConnectedProjectInfo.GetStatusFromLT(res.status),
                        LastSyncSucceeded = true,
                        LastSyncTime = DateTime.UtcNow
                    };
                    return projInfo;
                }
                catch (FaultException<AuthenticatedRentazoProjectService.DuplicateProjectNameException> pragueException)
                {
                    // With handleDuplName true the user is asked for another name in a dialog
                    // shown without an owner window.
                    if (handleDuplName)
                    {
                        using (var form = new LTProjectNameForm(projectName, projectDirectory, true))
                        {
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                // The retry directory is the old one's sibling, for example
                                // "D:\Work\Alpha" renamed to "Beta" gives "D:\Work\Beta".
                                string projectsDirectory = Directory.GetParent(projectDirectory).FullName;
                                projectDirectory = Path.Combine(projectsDirectory, form.ProjectName);

                                // RECURSION : call the function with the new project name
                                return createLTProject(client, subject, form.ProjectName, projectDirectory,
                                    description, srcLang, targetLang, true, deadline);
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(
                            String.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.DuplicatedProjectName"), projectName),
                            RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectNameExists.Caption"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // With handleDuplName false the user is only warned and no remote project
                        // exists.
                        return null;
                    }                 
                }
                catch (RentaZo.Common.LanguageTerminal.Cas.InvalidCredentialCasException icex)
                {
                    // Credential failures go to the shared exception handler instead of the
                    // generic message.
                    ExceptionHandler.Instance.ProcessException(icex, true);
                    
                    return null;
                }
                catch (Exception ex)
                {
                    // Every other exception ends in the same generic communication error message,
                    // and the exception object itself is not passed on.
                    MessageBox.Show(
                       RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CommunicationErrorText"),
                       RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CommunicationError"),
                       MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return null;
                }
            }           
        }        

        public static void CreateLTProjectAsync(ProjectDocument pdoc, Action<LTConnectedProjectInfo> callback, CancellationToken ct, Form parent)
        {
            // The handler object stays reachable through its task's continuation, so nothing has
            // to keep a reference to it here.
            var handler = new LTProjectCreateHandler(pdoc, callback, ct, parent);
            handler.CreateLTProjectAsync();
        }

        // sets the client of the Language Terminal project asynchronously (if project is in LT)
        public static void SetProjectClientAsync(Guid projectId, string client)
        {
            // Fire-and-forget on a dedicated thread: nothing is returned, so callers cannot wait
            // for or observe the update; failures surface only through the log and mailbox.
            var t = new System.Threading.Thread(() => {
                setProjectClient(projectId, client);
            });
            t.Start();
        }

        // sets the subject of the Language Terminal project asynchronously (if project is in LT)
        public static void SetProjectSubjectAsync(Guid projectId, string subject)
        {
            var t = new System.Threading.Thread(() =>
            {
                setProjectSubject(projectId, subject);
            });
            t.Start();
        }

        // sets the deadline of the Language Terminal project asynchronously (if project is in LT)
        public static Task SetProjectDeadlineAsync(Guid projectId, DateTime? deadline)
        {
            // Unlike the client and subject setters this returns the task, but every exception is
            // caught inside, so awaiting it tells the caller only that the attempt has finished.
            return Task.Factory.StartNew(() =>
            {
                using (var proxy_client = new AuthenticatedRentazoProjectService.AuthenticatedRentazoProjectServiceClient(RentaZo.Common.LanguageTerminal.CasSessionType.Application))
                {
                        try
                        {
                            // Read-modify-write: the current remote project is fetched so all its
                            // other fields can be sent back unchanged with only the deadline
                            // replaced. A null response makes the copy throw, which is caught
                            // below.
                            var project = proxy_client.getProject(projectId.ToString());
                            var prj = new AuthenticatedRentazoProjectService.projectUpdateInfo
                            {
                                client = project.client,
                                description = project.description,
                                guid = project.guid,
                                projectName = project.projectName,
                                srcLang = project.srcLang,
                                subject = project.subject,
                                targetLanguages = project.targetLanguages,
                                deadlineSpecified = deadline != null,
                                deadline = deadline != null ? ((DateTime)deadline).ToUniversalTime() : DateTime.MinValue
                            };
                            proxy_client.updateProject(prj);
                        }
                        catch (Exception ex)
                        {
                            // Every failure is logged and the user is told through the mailbox;
                            // the returned task always completes without fault.
                            Log.WriteWarning("Synchronization with Language Terminal has failed.", ex);
                            MailBox.Instance.AddNewMessage(
                                RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
                        }
                }
            });
        }

        private static void setProjectSubject(Guid projectId, string subject)
        {
            // A null subject is sent as "", so clearing the subject locally clears it remotely
            // too.
            subject = String.IsNullOrEmpty(subject) ? "" : subject;

            using (var proxy_client = new AuthenticatedRentazoProjectService.AuthenticatedRentazoProjectServiceClient(RentaZo.Common.LanguageTerminal.CasSessionType.Application))
            {
                try
                {
                    proxy_client.setProjectSubject(projectId.ToString(), subject);
                }
                catch (Exception ex)
                {
                    Log.WriteWarning("Synchronization with LanguageTerminal has failed", ex);
                    MailBox.Instance.AddNewMessage(
                         RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
                }
            }
        }

        private static void setProjectClient(Guid projectId, string client)
        {
            // A null client is sent as "", the same mapping the subject setter uses.
            client = String.IsNullOrEmpty(client) ? "" : client;

            using (var proxy_client = new AuthenticatedRentazoProjectService.AuthenticatedRentazoProjectServiceClient(RentaZo.Common.LanguageTerminal.CasSessionType.Application))
            {
                try
                {
                    proxy_client.setProjectClient(projectId.ToString(), client);
                }
                catch (Exception ex)
                {
                    Log.WriteWarning("Synchronization with LanguageTerminal has failed", ex);
                    MailBox.Instance.AddNewMessage(
                        RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
                }
            }
        }

        public static void SyncWithLT(ProjectDocument pdoc)
        {
            // A document counts as linked only when it has connection info with a non-empty
            // project id; otherwise nothing is sent.
            if (pdoc.ProjectInfo.LTConnectedProjectInfo == null || pdoc.ProjectInfo.LTConnectedProjectInfo.ProjectId == Guid.Empty)
            {
                return;
            }

            LTProjectUpdateHandler.SyncWithLT(pdoc);
        }

        public static void UpdateLTProject(ProjectDocument pdoc)
        {
            // Same guard as SyncWithLT, so a close never contacts the service for a project that
            // was never linked.
            if (pdoc.ProjectInfo.LTConnectedProjectInfo == null || pdoc.ProjectInfo.LTConnectedProjectInfo.ProjectId == Guid.Empty)
            {
                return;
            }

            LTProjectUpdateHandler.UpdateLTProject(pdoc);
        }      
    }
}
