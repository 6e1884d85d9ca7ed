using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.TranslationMemory;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common.Localizer;
using System.Threading;
using RentaZo.Activator.Common;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory;

namespace RentaZo.Networking.Client.ServerProject
{
    /// <summary>
    /// Drives one pre-translation run of an online server project: checks read rights on every
    /// project translation memory, starts the run on the server, then polls progress until the
    /// server reports completion or the user cancels.
    /// </summary>
    public class SAPreTranslateController
    {
        #region Private data
        private ServerProjectDetailedInfo projectInfo;
        private PretranslateOptions options;
        private List<ServerProjectTranslationDocInfo> documents;
        private Form ownerForm;
        private bool cancelled;
        private ProgressForm pForm;
        #endregion

        /// <summary>
        /// Asks the user for pre-translation settings, and if given the go-ahead,
        /// executes pre-translation of the specified online documents in the specified online project.
        /// </summary>
        /// <param name="projectInfo">ServerProjectDetailedInfo containing all inormation about the given server project.</param>
        /// <param name="saSelectedDocs">Online documents on which the pre-translation will be used.</param>
        /// <param name="ownerForm">The owner form of the ProgressForm.</param>
        public static void ExecuteSAPreTranslate(ServerProjectDetailedInfo projectInfo, List<ServerProjectTranslationDocInfo> saSelectedDocs, Form ownerForm)
        {
            if (projectInfo == null)
            {
                throw new ArgumentNullException("projectInfo");
            }

            if (!projectInfo.ServerProjectInfo.IsOnlineDocumentProject)
            {
                throw new InvalidOperationException("Cannot pretranslate non-online server project.");
            }

            using (SPPreTranslateForm stForm = new SPPreTranslateForm())
            if (stForm.ShowDialog() == DialogResult.OK)
            {
                PretranslateOptions ptOptions = new PretranslateOptions();
                ptOptions.Acceptance = stForm.Acceptance;
                ptOptions.Mode = stForm.Mode;
                ptOptions.OnlyUnambiguousMatches = stForm.OnlyUnambiguousMatches;

                List<ServerProjectTranslationDocInfo> documents;
                if (stForm.PreTranslateScope == SPPreTranslateForm.Scopes.SelectedDocuments)
                {
                    documents = saSelectedDocs;
                }
                else
                {
                    // Whole-project scope: no list, the server run covers the whole project
                    // (ProjectDocumentScope of the project), so later changes to the project's
                    // documents do not alter this run.
                    documents = null;
                }

                SAPreTranslateController sapc = new SAPreTranslateController(projectInfo, ownerForm, documents, ptOptions);
                sapc.Execute();
            }
        }

        /// <summary>
        /// Initializes a new instance of SAPreTranslateController.
        /// </summary>
        /// <param name="projectInfo">ServerProjectDetailedInfo containing all inormation about the given server project.</param>
        /// <param name="ownerForm">The owner form of the ProgressForm.</param>
        /// <param name="documents">Online documents on which the pre-translation will be used; null for the whole project.</param>
        /// <param name="options">Pre-translate options selected by the user to apply on the documents.</param>
        public SAPreTranslateController(ServerProjectDetailedInfo projectInfo, Form ownerForm, List<ServerProjectTranslationDocInfo> documents, PretranslateOptions options)
        {
            if (projectInfo == null)
            {
                throw new ArgumentNullException("projectInfo");
            }

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            if (!projectInfo.ServerProjectInfo.IsOnlineDocumentProject)
            {
                throw new InvalidOperationException("Cannot pretranslate non-online server project.");
            }

            // An empty list is refused here, before the server is contacted.
            if (documents != null && documents.Count == 0)
            {
                throw new ArgumentException("No document specified to use for pre-translation.");
            }

            this.projectInfo = projectInfo;
            this.ownerForm = ownerForm;
            this.options = options;
            this.documents = documents;
        }

        /// <summary>
        /// Executes the pre-translation.
        /// </summary>
        public void Execute()
        {
            List<TMGlobalInfo> problemTMs = new List<TMGlobalInfo>();

            IAuthorizationManager securityManager =
                (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(typeof(IAuthorizationManager), SAController.ServerAddress, "SecurityManager");
            // The server's memories, published or not, as TMFunctions lists them.
            TMGlobalInfoCollection allTMInfos = TMFunctions.ListRemoteTMs(SAController.ServerAddress, new HeavyResourceFilterInfo { OnlyPublished = false }).GlobalInfos;

            foreach (RentaZo.Networking.Common.HeavyResourceInfo tmInfo in projectInfo.TMs ?? new RentaZo.Networking.Common.HeavyResourceInfo[0])
            {
                // The right is checked for every translation memory of the project, not only those
                // the chosen documents use, so one unreadable memory blocks the whole run.
                if (!securityManager.HasRight(tmInfo.Guid, TranslationMemoryPCR.Permissions.Lookup))
                {
                    // Each refused memory is looked up in allTMInfos by its GUID (the listing holds
                    // only the server's memories).
                    problemTMs.Add(allTMInfos.Cast<TMGlobalInfo>().FirstOrDefault(info => info.Guid == tmInfo.Guid));
                }
            }

            // Nothing is sent to the server while any memory is refused; the user gets the list of
            // names and the run ends here.
            if (problemTMs.Count > 0)
            {
                string message = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.PreTranslateController.SA.TMRightProblems");
                string problems = "";
                foreach (TMGlobalInfo info in problemTMs)
                {
                    // Each name goes on its own tab-indented line, and the combined text fills the
                    // placeholder of the localized message.
                    problems += "\n\t" + info.Name;
                }
                MessageBox.Show(string.Format(message, problems), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            pForm = new ProgressForm();
            pForm.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.PreTranslation");
            pForm.Start();
            pForm.Owner = this.ownerForm;
            pForm.Closed += new EventHandler(pForm_Closed);
            pForm.OnCancel += new ProgressForm.CancelEventHandler(pForm_OnCancel);
            pForm.Show();
            try
            {
                IServerProjectManager serverProjectManager =
                    (IServerProjectManager)RemotingClientHelper.Instance.GetObject(typeof(IServerProjectManager), SAController.ServerAddress, "ServerProjectManager");

                Guid guid;
                // Servers at 3.2.7 or later take the chosen document list. Older servers get only
                // the project GUID, so on them the selection from the dialog is not passed on.
                if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 7), SAController.ServerAddress))
                {
                    guid = serverProjectManager.BeginPretranslation(documents == null
                        ? new ProjectDocumentScope(projectInfo.ServerProjectInfo.Guid)
                        : new ProjectDocumentScope(projectInfo.ServerProjectInfo.Guid, documents.Select(doc => doc.DocumentGuid)), options);
                }
                else
                {
                    guid = serverProjectManager.BeginPretranslation(
                        new ProjectDocumentScope(projectInfo.ServerProjectInfo.Guid), options);
                }

                // The run is a server job: its progress is read through the client's job manager.
                ClientJobManager.Instance.RegisterServerJob(SAController.ServerAddress, guid, false);
                int current = 0;
                int currentAll = 0;
                int max = 0;
                int maxAll = 0;
                do
                {
                    // Every 300 ms the last polled values are pushed to the form and DoEvents lets
                    // the progress window handle clicks, including Cancel. The first pass shows
                    // zeros because nothing has been polled yet.
                    Thread.Sleep(300);
                    pForm.SafeSetMaxProgress(max);
                    pForm.SafeSetMaxProgressForAll(maxAll);
                    pForm.SafeSetBothProgresses(current, currentAll);
                    Application.DoEvents();
                    // The cancel request goes to the server in the same pass that sets the flag,
                    // and the loop condition then stops polling, so no progress is read after a
                    // cancel.
                    if (cancelled)
                    {
                        ClientJobManager.Instance.CancelJob(guid);
                    }
                } while (!cancelled && !getPretranslateProgress(
                    guid, out max, out current, out maxAll, out currentAll));
            }
            finally
            {
                // The progress form is finished whether the run completed, was cancelled or threw,
                // and it closes itself only when its CloseOnFinish is set.
                pForm.Finish("", false);
                if (pForm.CloseOnFinish)
                {
                    pForm.Close();
                }
            }
        }

        /// <summary>
        /// Reads the server job's progress (document and overall); true once the job has finished.
        /// </summary>
        private static bool getPretranslateProgress(Guid jobId, out int max, out int current, out int maxAll, out int currentAll)
        {
            JobInfo jobInfo;
            bool finished = ClientJobManager.Instance.GetIsJobFinished(jobId, out jobInfo);
            max = jobInfo.MaxProgress;
            current = jobInfo.CurrentProgress;
            maxAll = jobInfo.MaxGlobalProgress;
            currentAll = jobInfo.CurrentGlobalProgress;
            return finished;
        }

        #region Event Handlers
        private void pForm_OnCancel()
        {
            cancelled = true;
        }

        /// <summary>
        /// Both handlers are detached once the progress form closes, so it no longer keeps a
        /// reference to this controller.
        /// </summary>
        private void pForm_Closed(object sender, EventArgs e)
        {
            pForm.Closed -= new EventHandler(pForm_Closed);
            pForm.OnCancel -= new ProgressForm.CancelEventHandler(pForm_OnCancel);
        }
        #endregion

    }

}
