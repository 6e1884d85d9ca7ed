/*
 * Keeps a process-wide list of open server project documents, keyed by project Guid, and
 * coordinates the windows that show them. OpenOnlineProject records a pending open telemetry event
 * and starts a window on its own thread. That window then calls RegisterOnlineProject, which adds
 * the document and subscribes to the window's FormClosed event. When the window closes, the
 * handler notifies the main window manager, unsubscribes, logs the pending event and removes the
 * document. Other members find windows by project Guid through ParentFormManager to activate them,
 * close them or set their notification content.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Telemetry;
using RentaZo.Security;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using Microsoft.Extensions.DependencyInjection;
using ServerProjectDocument = RentaZo.Project.ServerProjectDocument;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;

namespace RentaZo.Project
{
    /// <summary>
    /// Manager of online project windows - in the text by "project" we mean "server project".
    /// </summary>
    public class ManageOnlineProjectManager
    {
        /// <summary>
        /// Filled by OpenOnlineProject and drained in onlineProjectForm_FormClosed, so each event
        /// is logged when the window it belongs to closes. Reopening a Guid before the earlier
        /// window closes overwrites the pending event.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, ServerProjectOpenEvent> pendingServerProjectOpenEvents
            = new ConcurrentDictionary<Guid, ServerProjectOpenEvent>(); 

        /// <summary>
        /// Gets the TelemetryLogger component via the <see cref="MSDependencyContainer"/>.
        /// </summary>
        public static Common.Telemetry.AppInsights.IRentazoTelemetryLogger TelemetryLogger =>
            MSDependencyContainer.Instance.ServiceProvider.GetService<Common.Telemetry.AppInsights.IRentazoTelemetryLogger>();

        /// <summary>
        /// Opened online projects.
        /// </summary>
        private ConcurrentDictionary<Guid, ServerProjectDocument> documents;

        private static ManageOnlineProjectManager instance;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private ManageOnlineProjectManager()
        {
            documents = new ConcurrentDictionary<Guid, ServerProjectDocument>();
        }

        /// <summary>
        /// Gets the singleton instance of the <see cref="ManageOnlineProjectManager" /> class.
        /// </summary>
        public static ManageOnlineProjectManager Instance
        {
            get
            {
                // Created lazily on first access and kept for the life of the process.
                if (instance == null)
                {
                    instance = new ManageOnlineProjectManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers a new online project that has been opened
        /// </summary>
        /// <param name="projectDocument">The project document</param>
        /// <param name="onlineProjectForm">The form created for it</param>
        public void RegisterOnlineProject(ServerProjectDocument projectDocument, ManageOnlineProjectForm onlineProjectForm)
        {
            // TryAdd keeps the first document if the Guid is already registered; the form's
            // FormClosed is subscribed either way.
            documents.TryAdd(projectDocument.ServerProjectGuid, projectDocument);
            onlineProjectForm.FormClosed += this.onlineProjectForm_FormClosed;
        }

        public void OpenOnlineProject(ServerProjectDocument projectDocument, Guid? reportId)
        {
            var serverInfo = ClientSessionManager.Instance.GetServerInfo(projectDocument.ServerURLForServerProject);
            var currentUserSid = serverInfo.UserSid;
            // The current user counts as a project manager if any project user has a SID Guid
            // equal to the session's user SID and has the ProjectManager flag among its roles.
            var isPM = projectDocument.ServerProjectDetailedInfo
                .ServerProjectUsers.Any(user =>
                    (user.UserSid.GetGuid() == currentUserSid) &&
                    ((user.ProjectRoles & ServerProjectRoles.ProjectManager) == ServerProjectRoles.ProjectManager));
            // The project is identified in telemetry only by a hash of the server URL, a slash and
            // the project Guid. The PM flag is stored as the text "True" or "False".
            pendingServerProjectOpenEvents[projectDocument.ServerProjectGuid] = new ServerProjectOpenEvent
            {
                ProjectIdHash = HashHelper.ComputeHash(projectDocument.ServerURLForServerProject + "/" + projectDocument.ServerProjectGuid),
                IsPMInProject = $"{isPM}",
                ProjectOpenStartTime = DateTime.UtcNow
            };
            // The global reserved login registry serves as the window's server reference counter.
            ManageOnlineProjectForm.CreateAndShowOnOwnThread(projectDocument, reportId, ReservedLoginRegistry.Instance);
        }

        public void SetNotificationBar(Guid projectGuid, Control content)
        {
            // If no window is open for the Guid, the lookup gives null, the cast lets null
            // through, and the content is ignored.
            var form = (ManageOnlineProjectForm)ParentFormManager.GetOpenedForm(projectGuid);
            if (form == null)
            {
                return;
            }
            form.NotificationBarContainer.Content = content;
        }

        public ServerProjectDocument OpenedOnlineProject
        {
            get
            {
                // Returns a document only when the last activated parent form is an online project
                // window whose ID is still registered; otherwise it returns null.
                ManageOnlineProjectForm onlineProjectForm = ParentFormManager.LastActivatedForm as ManageOnlineProjectForm;
                ServerProjectDocument res = null;
                if (onlineProjectForm != null)
                {
                    documents.TryGetValue(onlineProjectForm.ID, out res);
                }
                return res;
            }
        }

        public ServerProjectDocument GetOnlineProjectWithGuid(Guid serverProjectGuid)
        {
            ServerProjectDocument res;

            if (documents.TryGetValue(serverProjectGuid, out res))
            {
                return res;
            }

            return null;
        }

        public void ShowOpenedOnlineProject(Guid projectGuid, Guid? reportId)
        {
            ParentFormManager.ActivateForm(projectGuid);
            if (reportId != null)
            {
                // Opening the report is posted asynchronously to the window's own thread, because
                // the window runs on a thread of its own.
                var spForm = (ManageOnlineProjectForm)(ParentFormManager.GetOpenedForm(projectGuid)?.AsForm());
                if (spForm == null)
                    return;
                InvokeHelper.AsyncInvoke(spForm, () => spForm.OpenReport(reportId.Value));
            }
        }

        public bool CloseAllOpenedOnlineProjects()
        {
            bool result = true;
            // The keys are copied first because closing a window removes its entry from documents.
            // The &= does not short-circuit, so every project is still tried after one of them is
            // cancelled.
            foreach (var wfKey in new List<Guid>(documents.Keys))
            {
                result &= CloseOnlineProjectIfOpen(wfKey);
            }
            return result;
        }

        /// <summary>
        /// Closes the online project if it is open.
        /// </summary>
        /// <param name="projectGuid">The project Guid.</param>
        /// <returns>True if the document has been closed or was no longer open, false if the operation was canceled.</returns>
        public bool CloseOnlineProjectIfOpen(Guid projectGuid)
        {
            ServerProjectDocument serverProjectDocument;
            if (!documents.TryGetValue(projectGuid, out serverProjectDocument))
            {
                return true;
            }

            // Stays Yes when the document has no changes, so unchanged projects close without a
            // prompt.
            DialogResult result = DialogResult.Yes;

            if (serverProjectDocument.Changed)
            {
                string message = string.Format(RentaZoResourceManager.Instance.GetString("ServerDocument.OnlineDocument.ApplyAllBeforeClose"), serverProjectDocument.Name);
                result = MessageBox.Show(
                    ThreadParentFormHelper.ApplicationMainForm, message,
                    string.Empty,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
            }

            if (result == DialogResult.Yes)
            {
                // SkipApply is set before the close, so the document is marked not to apply its
                // changes while closing.
                serverProjectDocument.ApplyMode = ServerProjectDocument.ApplyModeEnum.SkipApply;
                IParentForm openedForm = ParentFormManager.GetOpenedForm(serverProjectDocument.ServerProjectGuid);
                if (openedForm == null)
                {
                    return true;
                }
                // Close runs synchronously on the window's own thread; its FormClosed handler then
                // removes the document from the list.
                openedForm.SyncInvoke(() =>
                {
                    openedForm.Close();
                });
            }
            else if (result == DialogResult.No)
            {
                // On No, the window is brought to the front and the close is reported as
                // cancelled.
                ParentFormManager.ActivateForm(serverProjectDocument.ServerProjectGuid);
                return false;
            }

            return true;
        }

        public bool OnlineProjectIsOpened(Guid projectGuid)
        {
            return documents.ContainsKey(projectGuid);
        }

        public void RefreshOnlineProjectWindowCheckoutButton(Guid projectGuid)
        {
            // The indexer throws KeyNotFoundException when the Guid is not registered.
            documents[projectGuid].DocumentControl.UpdateCheckoutButtonState();
        }

        /// <summary>
        /// Unregisters the online project if it has been opened
        /// It is usefull for cancelling open documents when RollBack fails after DB disconnect error
        /// </summary>
        /// <param name="projectGuid"></param>
        /// <returns></returns>
        public bool TryRemoveProjectFromOpenedOnlineProjects(Guid projectGuid)
        {
            bool result;
            ServerProjectDocument removedDocument;
            // The document is detached from the project registry only if this call actually
            // removed it.
            if (result = documents.TryRemove(projectGuid, out removedDocument))
            {
                removedDocument?.DetachServerProjectFromProjectRegisty();
            }
            return result;
        }


        /// <summary>
        /// Called after an onlineProjectForm is closed
        /// </summary>
        /// <param name="projectGuid"></param>
        private void onlineProjectForm_FormClosed(Guid projectGuid)
        {
            // Reads the entry before it is removed below; the close notification is sent only if
            // the Guid is still registered. Its form must still be findable.
            ServerProjectDocument closedDocument;
            if (documents.TryGetValue(projectGuid, out closedDocument))
            {
                MainWindowManager.Instance.OnCloseDocumentInSeparateWindow(closedDocument);
            }
            // Requires that a window is still registered for this Guid; the window is cast back to
            // unsubscribe this handler.
            ManageOnlineProjectForm spForm = (ManageOnlineProjectForm)(ParentFormManager.GetOpenedForm(projectGuid).AsForm());
            spForm.FormClosed -= this.onlineProjectForm_FormClosed;
            
            // The pending open event is logged only once, and only if OpenOnlineProject recorded
            // one for this Guid.
            if (pendingServerProjectOpenEvents.TryRemove(projectGuid, out var openEvent))
            {
                TelemetryLogger?.TrackEvent(openEvent);
            }

            ServerProjectDocument projectDocument;
            // Throws only when the document was found at the start of this handler but could not
            // be removed afterwards.
            if (!documents.TryRemove(projectGuid, out projectDocument) && closedDocument != null)
            {
                throw new ApplicationException("rentaZo was not able to remove a ServerProjectDocument.");
            }
        }
    }
}
